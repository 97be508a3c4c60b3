using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.App
{
	public class ModalDialogueTests : AppTest
	{
		[Fact]
		public void QuitFromThePauseMenuAsksAndConfirmingQuitsToTheMenu()
		{
			var pause = PauseTheLevel();
			var messages = new Messages(MessageTypes.GamePaused, MessageTypes.GameQuit);
			pause.OnQuitClicked();
			EngineHost.RunFrame();

			var dialogue = Find<ModalDialogue>();
			Assert.True(dialogue.IsActive);
			Assert.Equal("You will lose any unsaved progress. Are you sure?", GameObject.Find("Message").GetComponent<Text>().text);
			Assert.Equal("Yes", GameObject.Find("OkButton").GetComponentInChildren<Text>().text);
			Assert.Equal(new int[] { MessageTypes.GamePaused }, messages.Types.ToArray());
			Assert.False(GameObject.Find("quitButton").GetComponent<Button>().interactable);

			dialogue.OnOkPressed();
			EngineHost.RunFrames(2);
			Assert.Equal(ModalDialogueResult.Ok, dialogue.Result);
			Assert.Equal(new int[] { MessageTypes.GamePaused, MessageTypes.GameQuit }, messages.Types.ToArray());
			Assert.Equal(GameConstants.MenuScene, SceneManager.GetActiveScene().name);
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void CancelLeavesTheSceneAsItWas()
		{
			var pause = PauseTheLevel();
			var messages = new Messages(MessageTypes.GameQuit);
			pause.OnQuitClicked();
			EngineHost.RunFrame();
			var dialogue = Find<ModalDialogue>();

			// The gamepad's A is its submit button: it does not cancel.
			EngineHost.SetKey(KeyCode.Joystick1Button0, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.Joystick1Button0, false);
			Assert.NotEqual(ModalDialogueResult.Cancel, dialogue.Result);

			dialogue.OnCancelPressed();
			EngineHost.RunFrames(2);
			Assert.True(dialogue == null);
			Assert.Equal(ModalDialogueResult.Cancel, dialogue.Result);
			Assert.Empty(messages.Types);
			Assert.Equal("Lab", SceneManager.GetActiveScene().name);
			Assert.True(pause != null);
			Assert.True(GameObject.Find("quitButton").GetComponent<Button>().interactable);
			Assert.Equal(0f, Time.timeScale);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
