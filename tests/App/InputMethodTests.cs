using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.App
{
	public class InputMethodTests : AppTest
	{
		[Fact]
		public void TheLastDeviceUsedSetsTheInputMethodOncePerChangeAndTheMenuFollowsIt()
		{
			var cursor = new Texture2D(8, 8);
			EngineHost.RegisterScene(GameConstants.MenuScene, () =>
			{
				BuildMenu();
				var manager = new GameObject("GameMenuManager").AddComponent<GameMenuManager>();
				manager.mainMenu = true;
				manager.regularCursor = cursor;
			});
			EngineHost.LoadFirstScene(GameConstants.MenuScene);
			EngineHost.RunFrames(2);
			var switcher = Find<InputMethodSwitcher>();
			var messages = new Messages(MessageTypes.InputMethodChanged);

			EngineHost.MousePosition = new Vector3(640, 360, 0);
			EngineHost.RunFrames(2);
			Assert.Equal(InputMethod.MouseAndKeyboard, switcher.CurrentInputMethod);
			Assert.Equal(new object[] { cursor }, EngineHost.DrawnTextures.ToArray());

			Find<Menu>().DeselectSelectedButton();
			EngineHost.SetKey(KeyCode.JoystickButton0, true);
			EngineHost.RunFrames(2);
			Assert.Equal(InputMethod.Gamepad, switcher.CurrentInputMethod);
			Assert.Same(GameObject.Find("playButton"), EventSystem.current.currentSelectedGameObject);
			Assert.Empty(EngineHost.DrawnTextures);
			EngineHost.SetKey(KeyCode.JoystickButton0, false);

			EngineHost.SetKey(KeyCode.D, true);
			EngineHost.RunFrame();
			Assert.Equal(InputMethod.MouseAndKeyboard, switcher.CurrentInputMethod);
			EngineHost.SetKey(KeyCode.D, false);

			EngineHost.SetAxis("Horizontal", 0.8f);
			EngineHost.RunFrames(2);
			Assert.Equal(InputMethod.Gamepad, switcher.CurrentInputMethod);
			Assert.Equal(new object[] { InputMethod.Gamepad, InputMethod.MouseAndKeyboard, InputMethod.Gamepad }, messages.Data);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
