using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using Pewter.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Flow
{
	public class InGameMenuTests : FlowTest
	{
		private static void Click(string button)
		{
			GameObject.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		[Fact]
		public void SaveWritesTheSaveAndShowsTheSavingIconSettingsOpensTheOptionsAndTheThumbnailIsTheLevels()
		{
			var thumbnail = Sprite.Create(new Texture2D(4, 3), new Rect(0, 0, 4, 3), Vector2.zero);
			EngineHost.RegisterResource("LevelThumbnails/House", thumbnail);
			RegisterOptions();
			Enter("House");
			Assert.Same(thumbnail, GameObject.Find("LevelThumbnail").GetComponent<Image>().sprite);

			GameProgress.current.hasMask = true;
			Click("saveGameButton");
			Assert.True(Saved().hasMask);
			Assert.True(GameObject.Find("SavingIcon").activeSelf);

			var opened = new Listener(MessageTypes.InGameMenuOpened);
			GameSettingsContainer.Settings.MusicVolume = 0.75f;
			Click("settingsButton");
			EngineHost.RunFrame();
			var options = Object.FindObjectOfType<GameSettingsUI>();
			Assert.Equal(0.75f, options.MusicVolumeSlider.value);
			Assert.Equal(new[] { (int)MessageTypes.InGameMenuOpened }, opened.Received);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void LoadAndExitWarnOfLostProgressThenLoadTheSaveOrGoToTheMenu()
		{
			RegisterModalDialogue();
			EngineHost.RegisterScene(GameConstants.MenuScene, BuildMenu);
			Enter("House");
			var unsaved = GameProgress.current;
			unsaved.hasMask = true;

			Click("loadGameButton");
			EngineHost.RunFrame();
			Assert.Equal("You will lose any unsaved progress. Are you sure?", GameObject.Find("Message").GetComponent<Text>().text);
			Object.FindObjectOfType<ModalDialogue>().OnOkPressed();
			EngineHost.RunFrames(4);
			Assert.Equal("House", Scene);
			Assert.NotSame(unsaved, GameProgress.current);
			Assert.False(GameProgress.current.hasMask);

			var quit = new Listener(MessageTypes.GameQuit);
			Click("exitButton");
			EngineHost.RunFrame();
			Object.FindObjectOfType<ModalDialogue>().OnOkPressed();
			EngineHost.RunFrames(2);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.Equal(new[] { (int)MessageTypes.GameQuit }, quit.Received);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
