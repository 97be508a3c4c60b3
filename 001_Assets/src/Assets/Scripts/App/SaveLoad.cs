/*
 * Static helpers that persist GameProgress.current. The main path goes through the platform layer
 * with promises. The iOS path stores the progress as JSON in PlayerPrefs under "SaveGame". A
 * successful load replaces the current progress and opens the loading scene.
 */
using Assets.Scripts;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Platform.Interfaces;
using RSG;
using UnityEngine;

public class SaveLoad 
{
	public static IPromise<bool> Save(string saveGameName)
	{
		if (!SaveGameHelper.IsSavingEnabled())
		{
			// Resolves false at once without touching the platform.
			return Promise<bool>.Resolved(false);
		}
		
		return Hub.Platform.SaveGame(saveGameName, GameProgress.current);
	}

	public static void IOSSave()
	{
		// Records the active scene so that IOSLoad resumes there.
		GameProgress.current.LevelToLoad = Application.loadedLevelName;
		string gameState = JsonUtility.ToJson(GameProgress.current);
		PlayerPrefs.SetString("SaveGame", gameState);
		PlayerPrefs.Save();
	}

	public static void IOSLoad()
	{
		// A missing or empty entry makes the load do nothing.
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("SaveGame")))
		{
			string gameState = PlayerPrefs.GetString("SaveGame");
			
			GameProgress.current = JsonUtility.FromJson<GameProgress>(gameState);
			Application.LoadLevel(GameConstants.LoadingScene);
		}
	}
	
	public static IPromise<PlatformLoadResult<GameProgress>> Load(string saveGameName)
	{
		var promise = Hub.Platform.LoadGame<GameProgress>(saveGameName);
		
		promise.Then(result =>
		{
			if (result.Result != LoadResult.Success)
			{
				Debug.LogWarning(string.Format("Couldn't load the save game called {0}", saveGameName));
			}
			else
			{
				Debug.Log("Successfully loaded saved state");

				var newProgress = result.Data;

				GameProgress.current = newProgress;					
				// Resumes at the saved currentLevel, whereas the iOS path relies on the stored
				// LevelToLoad.
				GameProgress.current.LevelToLoad = newProgress.currentLevel;
					
				Application.LoadLevel(GameConstants.LoadingScene);
			}
		});

		// Returns the original promise rather than the Then chain, so callers receive the raw load
		// result; the scene switch runs as a side handler.
		return promise;
	}
	
	public static void DeleteSaveFile(string saveName)
	{
		Hub.Platform.DeleteSaveGame(saveName);
	}

	public static IPromise<bool> CheckIfFileExists()
	{
		return Hub.Platform.AnySavedGames();
	}
}
