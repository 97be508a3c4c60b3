/*
 * Drives the puzzle-box scenes in Lily's house through the engine host and checks what Lily's
 * receiver and the box input checker do. House builds the scene with Lily waiting and wires the
 * receiver to the level's player, inventory, subtitle, voice and sound objects. It also parks the
 * box checker, disabled, on the camera. GiveThePuzzleBox takes the box out of the inventory and
 * clicks Lily. The tests follow one full run through the dance, the box view and the way out, a
 * second asking, a solved code, and Lily asleep.
 */
using System.Linq;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class PuzzleBoxTests : GameTest
	{
		/// <summary>
		/// Camera position the tests expect while the box is shown; in the solving test, symbol 1
		/// sits at the same x of 290.
		/// </summary>
		private static readonly Vector3 BoxView = new Vector3(290f, 100f, 374f);

		/// <summary>
		/// House sets these each time it loads, so a test reads them only after calling House.
		/// </summary>
		private LilyPuzzleReceiver _lily;
		private PuzzleBoxInputChecker _box;
		private SFXManager _sfx;
		private GameObject _backButton, _washingLine, _dougal, _dance, _secondDance, _lilyAnimation;

		// Synovo in Lily's house with the puzzle box; Lily, awake, waits for it by the washing line.
		private LevelScene House()
		{
			// Only the camera staging from LilyScene is used here, so the player keeps its own
			// name and the inventory is not switched to Lily's.
			return LevelScene.Load("House", s =>
			{
				LilyScene.Stage(s);
				// Both flags are set before the scene starts; Take relies on finding
				// SimplePuzzleBox in a slot because of them.
				GameProgress.current.hasPuzzleForLily = true;
				GameProgress.current.LilyWaitingForPuzzle = true;
				// Five one-second clips; the first test expects this source to be playing during
				// the dance.
				_sfx = LilyScene.Sounds(5);
				var lily = LevelScene.Thing("LilyWaitingOnPuzzle", "LilyGivePuzzle", new Vector3(-100f, 20f, -5f), new Vector3(30f, 40f, 10f));
				lily.AddComponent<Sentence>().englishCursorString = "Lily";
				_lily = lily.AddComponent<LilyPuzzleReceiver>();
				_lily.myPlayer = s.Player;
				_lily.desiredPlayerLocation = new Vector3(-70f, 0f, -5f);
				_lily.myAnimation = _lilyAnimation = new GameObject("LilyAnimation");
				_lilyAnimation.AddComponent<tk2dSpriteAnimator>();
				_lily.inventoryObject = s.Inventory.gameObject;
				_lily.textDsiplayBox = s.Subtitle.gameObject;
				_lily.dialogueHolder = s.Voice.gameObject;
				_lily.sfxManager = _sfx.gameObject;
				_lily.washingLine = _washingLine = LilyScene.Inactive("WashingLine");
				_lily.dougal = _dougal = new GameObject("Dougal");
				_dougal.AddComponent<MeshRenderer>();
				// Starts unavailable, and the first test expects the dance to hide the renderer
				// and clear this flag.
				_dougal.AddComponent<Sentence>().notAvailable = true;
				_lily.hotSpot = LilyScene.Inactive("LilyHotSpot");
				_lily.danceReaction = _dance = LilyScene.Animation("DanceReaction", "DanceReact", 1f);
				_lily.secondDanceReaction = _secondDance = LilyScene.Animation("SecondDanceReaction", "DanceReactSecond", 1f);
				_lily.boxText = LevelScene.Ui<Text>("BoxText").gameObject;
				_lily.englishBoxLine = "Press the symbols in the right order.";
				_lily.englishPuzzleFirstTime = "Lily, show me how it opens!";
				_lily.englishPuzzleSecondTime = "Once more, Lily!";
				_lily.englishRight = "Right, watch closely.";

				_backButton = LevelScene.Thing("BackButton", "BackButton", new Vector3(420f, 170f, 380f), new Vector3(30f, 20f, 1f));
				_backButton.AddComponent<Image>();
				// Hidden until the box view opens; a click on it is the exit the first test takes.
				_backButton.SetActive(false);
				s.Inventory.backButton = _backButton;
				_box = s.Camera.AddComponent<PuzzleBoxInputChecker>();
				// Stays off until Lily's reaction brings up the box view. roomCameraPosition
				// records the starting camera so the test can check the exit against it.
				_box.enabled = false;
				_box.lilyPuzzleReceiver = lily;
				_box.roomCameraPosition = s.Camera.transform.position;
			});
		}

		private void GiveThePuzzleBox(LevelScene level)
		{
			LilyScene.Take(level, "SimplePuzzleBox");
			// The slot holds SimplePuzzleBox, but the cursor carries it as PuzzleBox.
			Assert.Equal("PuzzleBox", level.Cursor.currentItem);
			level.Click(_lily.gameObject);
		}

		[Fact]
		public void ThePuzzleBoxGivenToLilyMakesHerDanceItsCodeByTheWashingLineThenShowsTheBoxUntilTheBackButton()
		{
			var level = House();
			GiveThePuzzleBox(level);
			Assert.True(level.RunUntil(() => _dance.activeSelf));
			Assert.Equal(_lily.desiredPlayerLocation, level.Player.transform.position);
			Assert.False(level.Player.activeSelf);
			Assert.Equal("DanceReact", _dance.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.Equal("Press the symbols in the right order.", _lily.boxText.GetComponent<Text>().text);

			// Timing from the dance starting: the first line shows at 1 s and is cleared by 5.1 s.
			// The closing line comes at 13.1 s and the box view at 15.1 s.
			EngineHost.RunFor(1f);
			Assert.Equal("Lily, show me how it opens!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[7], level.Voice.talk.clip);
			EngineHost.RunFor(4.1f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Equal("Dance", _lilyAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(_sfx.GetComponent<AudioSource>().isPlaying);
			Assert.True(_washingLine.activeSelf);
			Assert.False(_dougal.GetComponent<Renderer>().enabled);
			Assert.False(_dougal.GetComponent<Sentence>().notAvailable);
			EngineHost.RunFor(8f);
			Assert.Equal("Right, watch closely.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[11], level.Voice.talk.clip);
			EngineHost.RunFor(2f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Equal(BoxView, level.Camera.transform.position);
			Assert.True(_box.enabled);
			Assert.True(_backButton.activeSelf);
			Assert.False(level.Cursor.HideCursor);

			// The back button undoes everything the reaction took away and sets secondTimeAsking.
			// The box goes back to slot 0.
			level.Click(_backButton);
			Assert.False(_box.enabled);
			Assert.True(_box.clickedExit);
			Assert.Equal(_box.roomCameraPosition, level.Camera.transform.position);
			Assert.False(_backButton.activeSelf);
			Assert.False(_dance.activeSelf);
			Assert.True(level.Player.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen);
			Assert.True(_lily.secondTimeAsking);
			Assert.Equal("SimplePuzzleBox", level.Slots[0].currentItem);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AtTheSecondTryLilyDancesAgainWithoutHerAnswerAndTheRightButtonLeavesTheBox()
		{
			var level = House();
			GiveThePuzzleBox(level);
			// The first run reaches the box view at about 15.1 s, inside this 20 s limit.
			Assert.True(level.RunUntil(() => _box.enabled, 20f));
			level.Click(_backButton);

			GiveThePuzzleBox(level);
			Assert.True(level.RunUntil(() => _secondDance.activeSelf));
			Assert.Equal("DanceReactSecond", _secondDance.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.False(_dance.activeSelf);
			// On the second asking the line shows at 1 s and is cleared by 4 s. At 12.1 s the box
			// view is up, and the 'Right, watch closely.' line never plays.
			EngineHost.RunFor(1f);
			Assert.Equal("Once more, Lily!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			EngineHost.RunFor(3f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			EngineHost.RunFor(8.1f);
			Assert.Equal(BoxView, level.Camera.transform.position);
			Assert.Equal(string.Empty, level.Subtitle.text);

			// Pressing and releasing the right mouse button over two frames is the other way out
			// of the box view.
			EngineHost.SetMouseButton(1, true);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(1, false);
			EngineHost.RunFrame();
			Assert.False(_box.enabled);
			Assert.Equal(_box.roomCameraPosition, level.Camera.transform.position);
			Assert.False(_secondDance.activeSelf);
			Assert.True(level.Player.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheSymbolsPressedInTheOrderOfHerDanceAfterAWrongOneGiveTheMachineKeyAndSaveIt()
		{
			var level = House();
			// Three symbols at x 260, 290 and 320, one per index.
			_box.symbols = new[] { 0, 1, 2 }.Select(i => LevelScene.Thing("Symbol" + i, "Untagged", new Vector3(260f + 30f * i, 100f, 380f), new Vector3(20f, 20f, 1f))).ToArray();
			_box.correctOrder = new[] { 2, 0, 1 };
			GiveThePuzzleBox(level);
			Assert.True(level.RunUntil(() => _box.enabled, 20f));

			// Traced against correctOrder {2,0,1}: 2 is right and 1 is wrong, then 2, 0, 1 gives
			// the full order. After that the box closes, gives MachineKey and saves
			// hasValveKeyForMachine.
			foreach (int symbol in new[] { 2, 1, 2, 0, 1 })
			{
				level.Click(_box.symbols[symbol]);
			}
			Assert.False(_box.enabled);
			Assert.Contains(level.Slots, slot => slot.currentItem == "MachineKey");
			Assert.True(level.Saved().hasValveKeyForMachine);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ThePuzzleBoxUsedOnLilyAsleepOnlyMarksItGivenAndTucksTheInventoryAway()
		{
			GameObject sleeping = null;
			// Only the sleeping Lily is built: no receiver, no box checker and no camera staging.
			var level = LevelScene.Load("House", s =>
			{
				GameProgress.current.hasPuzzleForLily = true;
				sleeping = LevelScene.Thing("SleepingLily", "SleepingLily", new Vector3(-100f, 20f, -5f), new Vector3(30f, 40f, 10f));
				sleeping.AddComponent<Sentence>();
			});
			LilyScene.Take(level, "SimplePuzzleBox");

			// The box is marked given and the inventory is tucked away, yet the box stays in slot
			// 0.
			level.Click(sleeping);
			Assert.True(GameProgress.current.givenPuzzleForLily);
			Assert.True(level.Inventory.moveUpToHide);
			Assert.Equal("SimplePuzzleBox", level.Slots[0].currentItem);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
