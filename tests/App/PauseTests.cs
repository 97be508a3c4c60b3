using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.App
{
	public class PauseTests : AppTest
	{
		[Fact]
		public void EscapeInALevelPausesOptionsOpenOverThePauseMenuAndContinueResumes()
		{
			EngineHost.LoadFirstScene("Lab");
			EngineHost.RunFrames(2);
			var messages = new Messages(MessageTypes.GamePaused, MessageTypes.InGameMenuOpened, MessageTypes.GameResumed, MessageTypes.InGameMenuClosed);
			Press(KeyCode.Escape);
			EngineHost.RunFrame();

			var pause = Find<PauseMenuUI>();
			Assert.Equal("Continue", GameObject.Find("ContinueText").GetComponent<Text>().text);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);
			Assert.Equal(new int[] { MessageTypes.InGameMenuOpened, MessageTypes.GamePaused }, messages.Types.ToArray());

			pause.OnOptionsClicked();
			EngineHost.RunFrame();
			var options = Find<GameSettingsUI>();
			Assert.Equal(0.5f, options.MusicVolumeSlider.value);
			Assert.False(GameObject.Find("continueButton").GetComponent<Button>().interactable);
			options.OnBackClicked();
			EngineHost.RunFrame();
			Assert.True(options == null);
			Assert.True(GameObject.Find("continueButton").GetComponent<Button>().interactable);
			Assert.Equal(0f, Time.timeScale);

			messages.Types.Clear();
			pause.OnContinueClicked();
			EngineHost.RunFrame();
			Assert.True(pause == null);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			Assert.Equal(new int[] { MessageTypes.InGameMenuClosed, MessageTypes.GameResumed }, messages.Types.ToArray());
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ThePauseKeyIsIgnoredInTheMenuAndWhileADialogueIsOpen()
		{
			EngineHost.LoadFirstScene(GameConstants.MenuScene);
			EngineHost.RunFrames(2);
			Press(KeyCode.Escape);
			Assert.Null(Find<PauseMenuUI>());

			SceneManager.LoadScene("Lab");
			EngineHost.RunFrames(2);
			Find<SceneContext>().Container.Resolve<ModalDialogue.Factory>().Create().Show("Saved.", "OK");
			Assert.True(AudioListener.pause);
			Press(KeyCode.Escape);
			Assert.Null(Find<PauseMenuUI>());
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ThePadsStartOrEscapePausesASceneWithoutACursorManagerOrAMainCameraAndContinueResumesIt()
		{
			Camera camera = null;
			EngineHost.RegisterScene("Cellar", () => camera = BuildLevel(false));
			EngineHost.LoadFirstScene("Cellar");
			EngineHost.RunFrame();
			PauseWithEscapeAndContinue();
			EngineHost.SetKey(KeyCode.JoystickButton7, true);
			EngineHost.SetButton("Start", true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.JoystickButton7, false);
			EngineHost.SetButton("Start", false);
			EngineHost.RunFrames(2);

			var pause = Find<PauseMenuUI>();
			Assert.Equal(0f, Time.timeScale);
			Assert.Same(GameObject.Find("continueButton"), EventSystem.current.currentSelectedGameObject);

			pause.OnContinueClicked();
			EngineHost.RunFrame();
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);

			camera.enabled = false;
			PauseWithEscapeAndContinue();
			Assert.Empty(EngineHost.Exceptions);
		}

		private static void PauseWithEscapeAndContinue()
		{
			Press(KeyCode.Escape);
			EngineHost.RunFrame();
			Assert.Equal(0f, Time.timeScale);
			Find<PauseMenuUI>().OnContinueClicked();
			EngineHost.RunFrame();
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
