using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.App
{
	public class ServicesTests : AppTest
	{
		[Fact]
		public void MainInstallerBindsTheServicesAndInjectsEachSceneBeforeItsStart()
		{
			GameSettingsContainer.Settings = new GameSettings { SfxVolume = 0.3f, DialogueVolume = 0.7f, CurrentLanguage = Language.Russian };
			EngineHost.RegisterScene("Workshop", () =>
			{
				Services();
				new GameObject("SFX").AddComponent<AudioSource>().gameObject.AddComponent<SFXManager>();
				var voice = new GameObject("Voice").AddComponent<DialogueAudio>();
				voice.talk = voice.gameObject.AddComponent<AudioSource>();
				var label = new GameObject("Label");
				label.AddComponent<Text>();
				Set(label.AddComponent<FontAdjuster>(), "bitter", Bitter);
			});
			EngineHost.LoadFirstScene("Workshop");
			EngineHost.RunFrames(2);

			var services = Find<SceneContext>().Container;
			Assert.Same(GameSettingsContainer.Settings, services.Resolve<GameSettings>());
			Assert.Equal(0.3f, Find<SFXManager>().GetComponent<AudioSource>().volume);
			Assert.Equal(0.7f, Find<DialogueAudio>().talk.volume);
			Assert.Same(Bitter, GameObject.Find("Label").GetComponent<Text>().font);
			var switcher = services.Resolve<InputMethodSwitcher>();
			Assert.Equal("InputMethodSwitcher", switcher.name);

			SceneManager.LoadScene("Workshop");
			EngineHost.RunFrames(2);
			var messages = new Messages(MessageTypes.InputMethodChanged);
			EngineHost.SetKey(KeyCode.JoystickButton0, true);
			EngineHost.RunFrame();

			services = Find<SceneContext>().Container;
			Assert.Same(switcher, services.Resolve<InputMethodSwitcher>());
			Assert.Same(GameSettingsContainer.Settings, services.Resolve<GameSettings>());
			Assert.Equal(new object[] { InputMethod.Gamepad }, messages.Data);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
