using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Flow
{
	/// <summary>
	/// Each test builds its own scenes and then starts at the menu scene.
	/// </summary>
	public class MenuTests : FlowTest
	{
		/// <summary>
		/// Runs one frame after the first load so the menu's start-up code has run before any
		/// assertion.
		/// </summary>
		private void OpenMenu()
		{
			EngineHost.RegisterScene(GameConstants.MenuScene, BuildMenu);
			RegisterLoadingScene();
			EngineHost.LoadFirstScene(GameConstants.MenuScene);
			EngineHost.RunFrame();
		}

		[Fact]
		public void MenuLoadsTheSettingsShowsContinueForASaveAndContinueGoesThroughTheLoadingSceneToTheSavedLevel()
		{
			// Settings and a save are written before the menu opens, so the menu has to read both
			// from disk when it loads.
			Platform.SaveSettings(new GameSettings { CurrentLanguage = Language.German, MusicVolume = 0.25f });
			Platform.SaveGame(GameConstants.SaveGameName, new GameProgress { currentLevel = "DamInterior", hasMask = true });

			OpenMenu();

			Assert.Equal(Language.German, GameSettingsContainer.Settings.CurrentLanguage);
			Assert.Equal(0.25f, GameSettingsContainer.Settings.MusicVolume);
			var mainCanvas = GameObject.Find("MainMenuCanvas");
			Assert.Equal(1f, mainCanvas.GetComponent<CanvasGroup>().alpha);
			Assert.Null(GameObject.Find("PlayerEngagementCanvas"));
			var continueButton = GameObject.Find("continueGameButton");
			Assert.NotNull(continueButton);

			// Continue goes to the loading scene first and passes the target in
			// GameProgress.current.LevelToLoad. Two more frames reach the saved level.
			Object.FindObjectOfType<Menu>().OnContinueClicked();
			EngineHost.RunFrame();
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.True(GameProgress.current.hasMask);
			Assert.Equal("DamInterior", GameProgress.current.LevelToLoad);

			EngineHost.RunFrames(2);
			Assert.Equal("DamInterior", Scene);
		}

		/// <summary>
		/// Covers two cases: no save file at all, and a file that exists but cannot be read.
		/// </summary>
		[Fact]
		public void ContinueWithNoSaveOrADamagedSaveStartsNoGame()
		{
			OpenMenu();
			Assert.Null(GameObject.Find("continueGameButton"));
			Object.FindObjectOfType<Menu>().OnContinueClicked();
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.Null(GameProgress.current);

			// The file exists, so the continue button is shown. Its content is not a save, so
			// continuing must still leave the menu in place and no progress loaded.
			File.WriteAllText(SavePath, "%%% not a save");
			SceneManager.LoadScene(GameConstants.MenuScene);
			EngineHost.RunFrames(2);
			Assert.NotNull(GameObject.Find("continueGameButton"));
			Object.FindObjectOfType<Menu>().OnContinueClicked();
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.Null(GameProgress.current);
		}

		[Fact]
		public void NewGameOverASaveAsksFirstAndConfirmingStartsAFreshGameThroughTheLoadingScene()
		{
			Platform.SaveGame(GameConstants.SaveGameName, new GameProgress { currentLevel = "DamInterior", hasMask = true });
			RegisterModalDialogue();
			OpenMenu();
			var listener = new Listener(MessageTypes.NewGameStarted);

			Object.FindObjectOfType<GameMenuManager>().NewGame();
			// Three frames let the overwrite dialogue open. While it is up, time is paused and no
			// new game has started.
			EngineHost.RunFrames(3);
			var dialogue = Object.FindObjectOfType<ModalDialogue>();
			Assert.True(dialogue.IsActive);
			Assert.Equal("Do you want to overwrite the saved data?", GameObject.Find("Message").GetComponent<Text>().text);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.Empty(listener.Received);

			dialogue.OnOkPressed();
			EngineHost.RunFrame();
			Assert.Equal(GameConstants.LoadingScene, Scene);
			EngineHost.RunFrames(2);

			Assert.Equal("Bedroom", Scene);
			Assert.Equal(1f, Time.timeScale);
			// The fresh game replaces the DamInterior save with a Bedroom save that has no mask.
			Assert.Equal(new[] { (int)MessageTypes.NewGameStarted }, listener.Received);
			Assert.False(GameProgress.current.hasMask);
			Assert.NotEqual(System.Guid.Empty, GameProgress.current.SessionID);
			Assert.Equal("Bedroom", Saved().currentLevel);
			Assert.False(Saved().hasMask);
		}

		[Fact]
		public void NewGameWithoutASaveAsksNothing()
		{
			RegisterModalDialogue();
			OpenMenu();

			Object.FindObjectOfType<GameMenuManager>().NewGame();
			EngineHost.RunFrame();

			Assert.Null(Object.FindObjectOfType<ModalDialogue>());
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.Equal("Bedroom", GameProgress.current.LevelToLoad);
		}

		[Fact]
		public void MenuManagerContinuesReloadsLoadsALevelAndGoesToTheCreditsThroughTheLoadingScene()
		{
			Platform.SaveGame(GameConstants.SaveGameName, new GameProgress { currentLevel = "DamInterior" });
			// Counts how many times DamInterior is built. The reload must build it a second time,
			// which gives 2.
			int builds = 0;
			EngineHost.RegisterScene("DamInterior", () =>
			{
				builds++;
				BuildLevel();
			});
			EngineHost.RegisterScene("House", BuildLevel);
			OpenMenu();
			var continued = new Listener(MessageTypes.PreviousGameContinued);

			Object.FindObjectOfType<GameMenuManager>().LoadGame();
			EngineHost.RunFrames(3);
			Assert.Equal("DamInterior", Scene);
			Assert.Equal(new[] { (int)MessageTypes.PreviousGameContinued }, continued.Received);

			// Pausing time first shows that ReLoadLevel sets the time scale back to 1.
			Time.timeScale = 0f;
			Object.FindObjectOfType<GameMenuManager>().ReLoadLevel();
			EngineHost.RunFrame();
			Assert.Equal(2, builds);
			Assert.Equal(1f, Time.timeScale);

			Object.FindObjectOfType<GameMenuManager>().LoadALevel("House");
			EngineHost.RunFrames(3);
			Assert.Equal("House", Scene);

			Object.FindObjectOfType<GameMenuManager>().GoToCredits();
			EngineHost.RunFrame();
			Assert.Equal(GameConstants.LoadingScene, Scene);
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.Credits, Scene);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
