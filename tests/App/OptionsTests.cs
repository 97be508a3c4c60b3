using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.App
{
	public class OptionsTests : AppTest
	{
		private AudioSource _music, _sfx, _ambience;
		private DialogueAudio _voice;

		public OptionsTests()
		{
			// The menu scene with the listeners the options act on.
			EngineHost.RegisterScene(GameConstants.MenuScene, () =>
			{
				BuildMenu();
				_music = new GameObject("Music").AddComponent<AudioSource>();
				Set(_music.gameObject.AddComponent<SettingsBasedVolumeAdjuster>(), "music", true);
				_sfx = new GameObject("SFX").AddComponent<AudioSource>();
				_sfx.gameObject.AddComponent<SFXManager>();
				_ambience = new GameObject("Ambience").AddComponent<AudioSource>();
				_ambience.gameObject.AddComponent<AmbienceNoise>();
				_voice = new GameObject("Voice").AddComponent<DialogueAudio>();
				_voice.talk = _voice.gameObject.AddComponent<AudioSource>();
				var back = new GameObject("BackLabel");
				back.AddComponent<LocalisedText>().text = "Back";
				var fonts = back.AddComponent<FontAdjuster>();
				Set(fonts, "frank", Frank);
				Set(fonts, "bitter", Bitter);
			});
		}

		private static GameSettingsUI OpenOptions()
		{
			Find<Menu>().ShowOptions();
			EngineHost.RunFrame();
			return Find<GameSettingsUI>();
		}

		private static Toggle LanguageToggle(GameSettingsUI options, string language)
		{
			return options.transform.Find("InputBlockingPanel/Panel/Language/" + language).GetComponent<Toggle>();
		}

		private static void NextStart()
		{
			GameSettingsContainer.Settings = null;
			StartPlatform();
			SceneManager.LoadScene(GameConstants.MenuScene);
			EngineHost.RunFrames(2);
		}

		[Fact]
		public void TheOptionsChangeTheSettingsTheListenersActAndTheNextStartLoadsThem()
		{
			EngineHost.LoadFirstScene(GameConstants.MenuScene);
			EngineHost.RunFrame();
			var messages = new Messages(MessageTypes.SubtitleSettingChanged);
			var options = OpenOptions();

			Assert.Equal(0.5f, options.MusicVolumeSlider.value);
			Assert.True(options.SubtitlesOnToggle.isOn);
			Assert.True(LanguageToggle(options, "English").isOn);
			Assert.False(GameObject.Find("optionsButton").GetComponent<Button>().interactable);

			options.MusicVolumeSlider.value = 0.2f;
			options.SfxVolumeSlider.value = 0.3f;
			options.DialogueVolumeSlider.value = 0.4f;
			options.SubtitlesOnToggle.isOn = false;
			options.RussianLanguageSelected(LanguageToggle(options, "Russian").gameObject);

			var settings = GameSettingsContainer.Settings;
			Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, new[] { settings.MusicVolume, settings.SfxVolume, settings.DialogueVolume });
			Assert.Equal(new[] { 0.2f, 0.3f, 0.3f, 0.4f }, new[] { _music.volume, _sfx.volume, _ambience.volume, _voice.talk.volume });
			Assert.Equal(new object[] { false }, messages.Data);
			Assert.Equal("Вернуться", GameObject.Find("BackLabel").GetComponent<LocalisedText>().text);
			Assert.Same(Bitter, GameObject.Find("BackLabel").GetComponent<LocalisedText>().font);
			Assert.Same(Bitter, GameObject.Find("backWord").GetComponent<Text>().font);

			options.OnBackClicked();
			EngineHost.RunFrame();
			Assert.True(options == null);
			Assert.True(GameObject.Find("optionsButton").GetComponent<Button>().interactable);

			NextStart();
			settings = GameSettingsContainer.Settings;
			Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, new[] { settings.MusicVolume, settings.SfxVolume, settings.DialogueVolume });
			Assert.False(settings.SubtitlesOn);
			Assert.Equal(Language.Russian, settings.CurrentLanguage);
			Assert.Equal(0.2f, _music.volume);
			Assert.Equal("Вернуться", GameObject.Find("BackLabel").GetComponent<LocalisedText>().text);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ALanguageChangeWithSubtitlesOffKeepsThemOff()
		{
			Pewter.Core.Hub.Platform.SaveSettings(new GameSettings { SubtitlesOn = false });
			EngineHost.LoadFirstScene(GameConstants.MenuScene);
			EngineHost.RunFrame();
			var messages = new Messages(MessageTypes.SubtitleSettingChanged, MessageTypes.LanguageChanged);
			var options = OpenOptions();
			Assert.False(options.SubtitlesOnToggle.isOn);

			options.FrenchLanguageSelected(LanguageToggle(options, "French").gameObject);
			options.OnBackClicked();
			EngineHost.RunFrame();

			Assert.Equal(new object[] { Language.French }, messages.Data);
			Assert.Equal("Retour", GameObject.Find("BackLabel").GetComponent<LocalisedText>().text);
			Assert.Same(Frank, GameObject.Find("BackLabel").GetComponent<LocalisedText>().font);
			NextStart();
			Assert.False(GameSettingsContainer.Settings.SubtitlesOn);
			Assert.Equal(Language.French, GameSettingsContainer.Settings.CurrentLanguage);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
