/*
 * Initialize must run first: it starts the Steam API and sets _folder, and every save, load and
 * settings call builds its path from that folder. Saves go in a Saves subfolder and settings in
 * one file beside it. Each is written or read at once through the saveable's own Save or Load and
 * returned as an already settled promise. Achievements must be registered through
 * InitializeAchievements before UnlockAchievement can find them by id. Update pumps Steam's
 * callbacks and Dispose shuts the API down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pewter.Platform.Interfaces;
using Pewter.Platform.Standalone;
using RSG;
using Steamworks;
using UnityEngine;

namespace Pewter.Platform.Steam
{
    /// <summary>
    /// The Steam platform: saves and settings are files in a folder named after the game,
    /// under the folder that the path helper for the running platform gives; achievements go to Steam.
    /// </summary>
    public class SteamPlatform : IPlatform
    {
        const string SettingsFileName = "settings.dat";
        const string SavesFolderName = "Saves";

        /// <summary>
        /// Keyed by SteamAchievement.Id; registering the same id again replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<int, SteamAchievement> _achievements = new Dictionary<int, SteamAchievement>();
        /// <summary>
        /// Null until Initialize gets past Steam's start, so a save, load or settings call before
        /// then throws from Path.Combine instead of returning a rejected promise.
        /// </summary>
        private string _folder;

        public event EventHandler Initialized;
        public event Action<string> LoggedError;
        public event Action<string> LoggedMessage;

        public IPromise<string> Initialize(IPlatformConfiguration platformConfiguration)
        {
            var steamConfiguration = platformConfiguration as SteamConfiguration;
            // A configuration of another type skips the restart check, but its GameName is still
            // used below. When Steam asks for a restart, the promise resolves with "Restart" and
            // nothing else is set up.
            if (steamConfiguration != null && SteamAPI.RestartAppIfNecessary(new AppId_t((uint)steamConfiguration.AppId)))
            {
                return Promise<string>.Resolved("Restart");
            }
            if (!SteamAPI.Init())
            {
                return Promise<string>.Rejected(new InvalidOperationException("SteamAPI.Init() failed: is Steam running?"));
            }

            // For example, a persistent folder P and the game name G give saves in P/G/Saves and
            // settings in P/G/settings.dat; CreateDirectory also makes the missing parents.
            _folder = Path.Combine(GetPathHelper().GetPersistentDataFolder(), platformConfiguration.GameName);
            Directory.CreateDirectory(Path.Combine(_folder, SavesFolderName));
            Log(LoggedMessage, "Steam initialised; saves in " + _folder);
            // Raised before the promise is returned, so handlers already see the folder set.
            if (Initialized != null)
            {
                Initialized(this, EventArgs.Empty);
            }
            return Promise<string>.Resolved("Initialized");
        }

        public void Update()
        {
            SteamAPI.RunCallbacks();
        }

        public IPromise<bool> SaveGame<T>(string saveName, ISaveable<T> saveable)
        {
            return Write(SavePath(saveName), saveable);
        }

        public IPromise<PlatformLoadResult<T>> LoadGame<T>(string saveName) where T : class, ISaveable<T>, new()
        {
            return Read<T>(SavePath(saveName));
        }

        public IPromise<bool> AnySavedGames()
        {
            // Counts every file in the folder, even one that is not a save.
            return Promise<bool>.Resolved(Directory.EnumerateFiles(Path.Combine(_folder, SavesFolderName)).Any());
        }

        public IPromise<bool> SaveSettings<T>(ISaveable<T> settings)
        {
            return Write(Path.Combine(_folder, SettingsFileName), settings);
        }

        public IPromise<PlatformLoadResult<T>> LoadSettings<T>() where T : class, ISaveable<T>, new()
        {
            return Read<T>(Path.Combine(_folder, SettingsFileName));
        }

        public void Dispose()
        {
            SteamAPI.Shutdown();
        }

        public IPromise<bool> DeleteSaveGame(string saveName)
        {
            var path = SavePath(saveName);
            // File.Delete does not throw for a missing file, so the result only reports whether a
            // save was there.
            var existed = File.Exists(path);
            File.Delete(path);
            return Promise<bool>.Resolved(existed);
        }

        public void UnlockAchievement(int achievementIndex, Func<bool> predicate = null)
        {
            // A predicate that returns false cancels the unlock without logging.
            if (predicate != null && !predicate())
            {
                return;
            }

            SteamAchievement achievement;
            if (!_achievements.TryGetValue(achievementIndex, out achievement))
            {
                Log(LoggedError, "No achievement is registered with the id " + achievementIndex);
                return;
            }
            // StoreStats runs only after SetAchievement succeeds; if either fails, nothing is
            // logged.
            if (SteamUserStats.SetAchievement(achievement.Name) && SteamUserStats.StoreStats())
            {
                Log(LoggedMessage, "Unlocked achievement " + achievement.Name);
            }
        }

        public void InitializeAchievements(List<IPlatformAchievement> achievements)
        {
            // Entries of any other type are skipped, and the logged count includes ids registered
            // by earlier calls.
            foreach (var achievement in achievements.OfType<SteamAchievement>())
            {
                _achievements[achievement.Id] = achievement;
            }
            Log(LoggedMessage, "Registered " + _achievements.Count + " achievements");
        }

        private static IUnityPathHelper GetPathHelper()
        {
            // Any platform other than Windows or macOS, Linux among them, gets the native helper.
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                    return new WindowsPathHelper();
                case RuntimePlatform.OSXPlayer:
                    return new MacPathHelper();
                default:
                    return new NativePathHelper();
            }
        }

        private string SavePath(string saveName)
        {
            // The name is used as given: "slot1" becomes _folder/Saves/slot1.
            return Path.Combine(_folder, SavesFolderName, saveName);
        }

        private IPromise<bool> Write<T>(string path, ISaveable<T> saveable)
        {
            try
            {
                // File.Create replaces any existing file; an exception from opening or from Save
                // is logged and returned as a rejected promise, never thrown.
                using (var stream = File.Create(path))
                {
                    saveable.Save(stream);
                }
                return Promise<bool>.Resolved(true);
            }
            catch (Exception e)
            {
                Log(LoggedError, "Couldn't write " + path + ": " + e.Message);
                return Promise<bool>.Rejected(e);
            }
        }

        private IPromise<PlatformLoadResult<T>> Read<T>(string path) where T : class, ISaveable<T>, new()
        {
            // A missing file is not an error: it resolves with DataNotFound.
            if (!File.Exists(path))
            {
                return Promise<PlatformLoadResult<T>>.Resolved(new PlatformLoadResult<T>(LoadResult.DataNotFound));
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    // Load runs on a fresh T and its result is cast back to T. A null result is
                    // turned into an exception, so it reaches the catch like a read or cast
                    // failure and resolves as DataCorrupted; reading never rejects.
                    var data = (T)new T().Load(stream);
                    if (data == null)
                    {
                        throw new InvalidDataException(path + " holds no data");
                    }
                    return Promise<PlatformLoadResult<T>>.Resolved(new PlatformLoadResult<T>(LoadResult.Success, data));
                }
            }
            catch (Exception e)
            {
                Log(LoggedError, "Couldn't read " + path + ": " + e.Message);
                return Promise<PlatformLoadResult<T>>.Resolved(new PlatformLoadResult<T>(LoadResult.DataCorrupted));
            }
        }

        /// <summary>
        /// With no subscriber on the event, the message is dropped.
        /// </summary>
        private static void Log(Action<string> log, string message)
        {
            if (log != null)
            {
                log(message);
            }
        }
    }
}
