using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class GamepadTests : GameTest
	{
		private static readonly string[] XboxPad = { "Controller (Xbox One For Windows)" };

		[Fact]
		public void WithAPadTheStickWalksThePlayerAndAPromptsButtonClicksItsObject()
		{
			Sentence sign = null;
			GameObject prompt = null;
			Sprite xboxA = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
			var level = LevelScene.Load("FrontGarden", s =>
			{
				var go = LevelScene.Thing("Sign", "Sentence", new Vector3(160f, 0f, -5f), new Vector3(20f, 40f, 10f));
				sign = go.AddComponent<Sentence>();
				sign.englishLine1 = "Keep out.";
				sign.line1Timer = 2f;
				sign.textDisplayBox = s.Subtitle.gameObject;
				var zone = LevelScene.Thing("SignInputPopUp", "Untagged", new Vector3(110f, 0f, -5f), new Vector3(40f, 200f, 40f));
				zone.GetComponent<Collider>().isTrigger = true;
				var popUp = zone.AddComponent<InputPopUp>();
				popUp.interactObject = go;
				popUp.typeOfObject = "Sentence";
				popUp.buttonPress = "A";
				prompt = new GameObject("APrompt");
				prompt.SetActive(false);
				prompt.AddComponent<SpriteRenderer>();
				prompt.AddComponent<ButtonPop>().xboxButton = xboxA;
				popUp.myPopUp = prompt;
			});

			EngineHost.JoystickNames = XboxPad;
			level.Stick(1f, 0f);
			EngineHost.RunFrames(2);
			Assert.True(level.Pad.enabled);
			Assert.False(level.Walker.enabled);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => prompt.activeSelf));
			Assert.Equal("Walk_Right", level.Clip);
			Assert.Same(xboxA, prompt.GetComponent<SpriteRenderer>().sprite);
			level.Stick(0f, 0f);
			EngineHost.RunFor(0.5f);
			Assert.Equal("Idle_DownRight", level.Clip);
			Assert.True(prompt.activeSelf);

			level.PadPress("A", KeyCode.JoystickButton0);
			Assert.Equal("Keep out.", level.Subtitle.text);
			Assert.Equal("Idle_Right", level.Clip);
			Assert.True(level.Pad.inputFrozen);
			Assert.False(prompt.activeSelf);

			EngineHost.RunFor(2f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(level.Pad.inputFrozen);
			Assert.True(level.RunUntil(() => prompt.activeSelf));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
