/*
 * Declares the platform contract: initialization reported by a promise and the Initialized event,
 * an Update call, promise-based saving, loading and deleting of games and settings, and
 * achievement setup and unlocking.
 */
using System;
using System.Collections.Generic;

using RSG;

using Pewter.Platform.Interfaces;

namespace Pewter.Platform
{
	public interface IPlatform
	{
		event EventHandler Initialized;

		IPromise<string> Initialize(IPlatformConfiguration platformConfiguration);

		void Update();

		IPromise<bool> SaveGame<T>(string saveName, ISaveable<T> saveable);
		/// <summary>
		/// The class and new() constraints let an implementation create an empty T and call the
		/// instance method ISaveable.Load on it.
		/// </summary>
		IPromise<PlatformLoadResult<T>> LoadGame<T>(string saveName) where T : class, ISaveable<T>, new();
		IPromise<bool> AnySavedGames();
		IPromise<bool> SaveSettings<T>(ISaveable<T> settings);
		IPromise<PlatformLoadResult<T>> LoadSettings<T>() where T : class, ISaveable<T>, new();
		void Dispose();

		IPromise<bool> DeleteSaveGame(string saveName);

		void UnlockAchievement(int achievementIndex, Func<bool> predicate = null);
		void InitializeAchievements(List<IPlatformAchievement> achievements);

	}
}
