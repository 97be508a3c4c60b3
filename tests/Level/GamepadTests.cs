/*
 * Drives a level with a gamepad: the stick walks the player or, while an item is held, moves the
 * joystick cursor; pad buttons read a sign and open the inventory. Both tests first move the stick
 * to put the scene into pad control, then check animation clips, input freezing and prompts.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class GamepadTests : GameTest
	{
		/// <summary>
		/// The joystick name the tests give the engine so the game takes the pad for an Xbox one.
		/// </summary>
		private static readonly string[] XboxPad = { "Controller (Xbox One For Windows)" };

		[Fact]
		public void WithAPadTheStickWalksThePlayerAndAPromptsButtonClicksItsObject()
		{
			Sentence sign = null;
			GameObject prompt = null;
			Sprite xboxA = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
			var level = LevelScene.Load("FrontGarden", s =>
			{
				// The sign stands right of the player, who starts at x = 0; its pop-up zone at x =
				// 110 is reached first.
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
			// Two frames after the stick moves, pad control takes over from mouse walking and
			// clicking.
			Assert.True(level.Pad.enabled);
			Assert.False(level.Walker.enabled);
			Assert.False(level.Clicks.enabled);
			// Walking right reaches the pop-up zone, which shows the prompt with the Xbox A
			// sprite.
			Assert.True(level.RunUntil(() => prompt.activeSelf));
			Assert.Equal("Walk_Right", level.Clip);
			Assert.Same(xboxA, prompt.GetComponent<SpriteRenderer>().sprite);
			level.Stick(0f, 0f);
			EngineHost.RunFor(0.5f);
			// Releasing the stick leaves the player idle; the player is still in the zone, so the
			// prompt stays.
			Assert.Equal("Idle_DownRight", level.Clip);
			Assert.True(prompt.activeSelf);

			// A reads the sign: the player turns to face it, input freezes and the prompt is
			// hidden while the line shows.
			level.PadPress("A", KeyCode.JoystickButton0);
			Assert.Equal("Keep out.", level.Subtitle.text);
			Assert.Equal("Idle_Right", level.Clip);
			Assert.True(level.Pad.inputFrozen);
			Assert.False(prompt.activeSelf);

			// After the sign's 2 s line1Timer the line clears, input is free again and the prompt
			// comes back.
			EngineHost.RunFor(2f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(level.Pad.inputFrozen);
			Assert.True(level.RunUntil(() => prompt.activeSelf));
			Assert.Empty(EngineHost.Exceptions);
		}
	
		[Fact]
		public void WithAPadYShowsTheInventoryAndTheStickMovesTheCursorOfTheItemTaken()
		{
			Sentence sign = null;
			var level = LevelScene.Load("FrontGardenLily", s =>
			{
				s.Inventory.playingAsLily = true;
				GameProgress.current.gotSword = true;
				var go = LevelScene.Thing("Sign", "Sentence", new Vector3(100f, 0f, -5f), new Vector3(30f, 40f, 10f));
				sign = go.AddComponent<Sentence>();
				sign.englishCursorString = "Sign";
			});
			EngineHost.JoystickNames = XboxPad;
			level.Stick(1f, 0f);
			// The stick is moved only to switch to pad control; 0.5 s after release the player is
			// idle.
			EngineHost.RunFrames(2);
			level.Stick(0f, 0f);
			EngineHost.RunFor(0.5f);

			level.PadPress("Y", KeyCode.JoystickButton3);
			Assert.True(level.Inventory.showingDisplay);
			Assert.True(level.Pad.inputFrozen);
			Assert.Same(level.Inventory.swordTextureHighlighted, level.Slots[0].GetComponent<UnityEngine.UI.Image>().sprite);

			EngineHost.SetButton("A", true);
			EngineHost.SetKey(KeyCode.JoystickButton0, true);
			// A is held while the slot is clicked, as a pad press would be, and released after a
			// frame.
			level.Cursor.InventoryClick(level.Slots[0].gameObject);
			EngineHost.RunFrame();
			EngineHost.SetButton("A", false);
			EngineHost.SetKey(KeyCode.JoystickButton0, false);
			EngineHost.RunFor(0.5f);
			Assert.False(level.Inventory.showingDisplay);
			Assert.True(level.Cursor.holdingItem);
			Assert.Equal("Sword", level.Cursor.currentItem);
			// Taking the item starts the joystick cursor at x = 0.
			Assert.Equal(0f, level.Cursor.joystickInput.position.x);
			float playerAt = level.Player.transform.position.x;

			level.Stick(1f, 0f);
			// Now the stick moves the cursor, not the player: within 3 s it reaches the sign,
			// whose collider spans x 85 to 115.
			Assert.True(level.RunUntil(() => level.CursorLabel.cursorText.text == "Sign", 3f));
			Assert.InRange(level.Cursor.joystickInput.position.x, 85f, 115f);
			Assert.Equal(level.Cursor.joystickInput.position.x, level.Cursor.joyStickCursor.position.x);
			Assert.Equal(playerAt, level.Player.transform.position.x);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
