using System.Linq;
using Assets.Scripts;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Flow
{
	public class LoadingSceneTests : FlowTest
	{
		private static string Scene
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		private static string[] Items()
		{
			return Object.FindObjectOfType<InventoryManager>().currentSlots.Select(s => s.GetComponent<Slot>().currentItem).ToArray();
		}

		[Fact]
		public void GameDataSurvivesTheLoadsKeepsTheLevelsAndRebuildsTheInventoryOnEachLevel()
		{
			EngineHost.RegisterScene("House", BuildLevel);
			EngineHost.RegisterScene("BackGarden", BuildLevel);
			RegisterLoadingScene();
			GameProgress.current = new GameProgress { lastLevel = "Bedroom", LevelToLoad = "House", hasPoker = true, hasMask = true };
			EngineHost.LoadFirstScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(3);

			Assert.Equal("House", Scene);
			var gameData = GameData.Instance;
			Assert.Equal("Bedroom", gameData.lastLevel);
			Assert.Equal("House", gameData.currentLevel);
			Assert.Equal(new[] { "Poker", "Mask", "", "" }, Items());

			GameProgress.current.usedPoker = true;
			GameProgress.current.lastLevel = "House";
			GameProgress.current.LevelToLoad = "BackGarden";
			SceneManager.LoadScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(4);

			Assert.Equal("BackGarden", Scene);
			Assert.Same(gameData, GameData.Instance);
			Assert.Single(GameObject.FindGameObjectsWithTag("GameData"));
			Assert.Equal("House", gameData.lastLevel);
			Assert.Equal("BackGarden", gameData.currentLevel);
			Assert.Equal(new[] { "Mask", "", "", "" }, Items());
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
