using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Flow
{
	public class LoadingAndGameDataTests : FlowTest
	{
		private static string[] Items()
		{
			return Object.FindObjectOfType<InventoryManager>().currentSlots.Select(s => s.GetComponent<Slot>().currentItem).ToArray();
		}

		private static bool Subscribed(int message, object subscriber)
		{
			var subscribers = (Dictionary<int, List<IMessageSubscriber>>)typeof(MessageBus).GetField("_subscribers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Hub.MessageBus);
			return subscribers.ContainsKey(message) && subscribers[message].Any(s => ReferenceEquals(s, subscriber));
		}

		[Fact]
		public void LoadingSceneSaysLoadingInTheLanguageSavesThenLoadsTheLevelOnceNoDialogueIsOpen()
		{
			GameSettingsContainer.Settings = new GameSettings { CurrentLanguage = Language.German };
			GameProgress.current = new GameProgress { LevelToLoad = "Shed", hasPoker = true };
			RegisterLoadingScene();
			EngineHost.LoadFirstScene(GameConstants.LoadingScene);
			EngineHost.RunFrame();

			Assert.Equal(new[] { "Lädt", "Lädt.", "Lädt..", "Lädt..." }, Enumerable.Range(1, 4).Select(i => GameObject.Find("Loading" + i).GetComponent<Text>().text));
			Assert.Equal("Shed", GameProgress.current.currentLevel);
			Assert.Equal("Shed", Saved().currentLevel);
			Assert.True(Saved().hasPoker);

			var loader = Object.FindObjectOfType<FindLevelToLoad>();
			Hub.MessageBus.BroadcastMessage(MessageTypes.ModalDialogueOpened);
			EngineHost.RunFrames(5);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Hub.MessageBus.BroadcastMessage(MessageTypes.ModalDialogueClosed);
			EngineHost.RunFrame();
			Assert.Equal("Shed", Scene);
			Assert.False(Subscribed(MessageTypes.ModalDialogueOpened, loader));
			Assert.False(Subscribed(MessageTypes.ModalDialogueClosed, loader));
		}

		[Fact]
		public void LoadingSceneWithNoLevelGoesToTheMenuAndNeitherTheMenuNorTheCreditsAreSaved()
		{
			RegisterLoadingScene();
			EngineHost.LoadFirstScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.Null(GameProgress.current.currentLevel);

			GameProgress.current.LevelToLoad = GameConstants.Credits;
			SceneManager.LoadScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(3);
			Assert.Equal(GameConstants.Credits, Scene);
			Assert.False(File.Exists(SavePath));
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
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.Equal("Bedroom", gameData.lastLevel);
			EngineHost.RunFrames(2);

			Assert.Equal("BackGarden", Scene);
			Assert.Same(gameData, GameData.Instance);
			Assert.Single(GameObject.FindGameObjectsWithTag("GameData"));
			Assert.Equal("House", gameData.lastLevel);
			Assert.Equal("BackGarden", gameData.currentLevel);
			Assert.Equal(new[] { "Mask", "", "", "" }, Items());
			Assert.Empty(EngineHost.Exceptions);
		}
	
		[Fact]
		public void NothingIsSavedWhileSavesAreDisabled()
		{
			EngineHost.RegisterScene("BackGarden", BuildLevel);
			Enter("House");
			var saveButton = GameObject.Find("saveGameButton").GetComponent<UnityEngine.UI.Button>();
			GameProgress.current.hasMask = true;

			Hub.MessageBus.BroadcastMessage(MessageTypes.SavesDisabled);
			Assert.False(saveButton.interactable);
			Object.FindObjectOfType<GameMenuManager>().SaveGame();
			GameProgress.current.LevelToLoad = "BackGarden";
			SceneManager.LoadScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(4);
			Assert.Equal("BackGarden", Scene);
			Assert.Equal("House", Saved().currentLevel);
			Assert.False(Saved().hasMask);

			Hub.MessageBus.BroadcastMessage(MessageTypes.SavesEnabled);
			Assert.True(GameObject.Find("saveGameButton").GetComponent<UnityEngine.UI.Button>().interactable);
			Object.FindObjectOfType<GameMenuManager>().SaveGame();
			Assert.Equal("BackGarden", Saved().currentLevel);
			Assert.True(Saved().hasMask);
		}

		[Fact]
		public void GameDataHandsThePlayerToThePadOrTheMouseAsTheInputMethodChanges()
		{
			Enter("House");
			var synovo = GameObject.FindGameObjectWithTag("Player");
			var cursor = Camera.main.GetComponent<CursorManager>();

			EngineHost.SetKey(KeyCode.JoystickButton0, true);
			EngineHost.RunFrame();
			Assert.True(synovo.GetComponent<ControllerMovement>().enabled);
			Assert.False(synovo.GetComponent<SynovoBigWorldMovement>().enabled);
			Assert.True(cursor.UsingXboxController);

			EngineHost.SetKey(KeyCode.JoystickButton0, false);
			EngineHost.MousePosition = new Vector3(200, 100, 0);
			EngineHost.RunFrame();
			Assert.False(synovo.GetComponent<ControllerMovement>().enabled);
			Assert.True(synovo.GetComponent<SynovoBigWorldMovement>().enabled);
			Assert.False(cursor.UsingXboxController);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
