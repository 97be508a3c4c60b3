/*
 * Each test builds the Lab canteen with the shared Canteen helper, adds the window and the
 * microwave when it needs them, and checks the ways into the room. Those are through the window,
 * out of the lift when sent for the microwave piece, and back again with the magnetron. The helper
 * registers the HazmatLunchRuined achievement, lets LabScene.Wired fill the CanteenSceneManager's
 * objects, then hides each animation and conditional object. What the tests see right after load
 * is therefore set up from the GameProgress flags given in the LabScene.Load callback. The window
 * sits under the manager's windowExit, so hiding windowExit hides the way out.
 */
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class CanteenTests : GameTest
	{
		/// <summary>
		/// Tests set their flags before calling this. sfxHolder, levelLoader and the animation
		/// objects are read only after LabScene.Wired has run on the manager's object.
		/// </summary>
		private static CanteenSceneManager Canteen(LevelScene s)
		{
			s.Achievements(new SteamAchievement("HazmatLunchRuined", 11));
			var canteen = new GameObject("CanteenSceneManager").AddComponent<CanteenSceneManager>();
			canteen.player = s.Player;
			canteen.textDisplayBox = s.Subtitle.gameObject;
			canteen.dialogueHolder = s.Voice.gameObject;
			canteen.englishLine1 = "Oops.";
			canteen.englishLine2 = "The canteen again.";
			canteen.englishLine3 = "Lunch time?";
			canteen.bumpersToHideFromLift = new[] { new GameObject("LiftBumper") };
			LabScene.Wired<CanteenSceneManager>(canteen.gameObject);
			LabScene.Sounds(canteen.sfxHolder);
			// The loader is pointed at WindowLedge, the level both window tests expect to be
			// queued next.
			LabScene.Loader(canteen.levelLoader, "WindowLedge");
			// Each animation object gets its clip and auto-play setting, then starts inactive.
			// Only ClimbInWindowAnimation auto-plays, and the window test sees it active right
			// after loading.
			var animations = new[]
			{
				new { go = canteen.ClimbInWindowAnimation, clip = "EnterCanteen", auto = true },
				new { go = canteen.settleAfterWindow, clip = "Settle_DownLeft", auto = false },
				new { go = canteen.synovoThinking, clip = "SynovoThink", auto = false },
				new { go = canteen.EnterFromLiftAnimation, clip = "ExitLift", auto = false },
				new { go = canteen.liftOpening, clip = "LiftOpen", auto = false },
				new { go = canteen.liftClosing, clip = "LiftClose", auto = false },
				new { go = canteen.hazmatLiftReact, clip = "HazmatLiftReact", auto = false },
			};
			foreach (var a in animations)
			{
				LabScene.Animation(a.go, a.clip, 1f, a.auto);
				a.go.SetActive(false);
			}
			// These start hidden; the tests expect the lift, microwave and window flows to show
			// them.
			foreach (var hidden in new[] { canteen.bottle, canteen.windowExit, canteen.OvenPickUp, canteen.microwaveBrokenLoop, canteen.foodExploding, canteen.hazMatGuy2, canteen.hazMatFoodRespond })
			{
				hidden.SetActive(false);
			}
			return canteen;
		}

		// The window out: Synovo climbs through (ExitCanteen) and the canteen manager takes it from there.
		private static WalkOverAnimateAndSpeak Window(LevelScene s, CanteenSceneManager canteen)
		{
			var window = LabScene.WalkOver(s, "Window", "WalkOverAndAnimate", new Vector3(-120f, 40f, -5f), "ExitCanteen", canteen.gameObject);
			// Passing true keeps the window's world position while it moves under windowExit,
			// whose active state then decides whether the window can be used.
			window.transform.SetParent(canteen.windowExit.transform, true);
			return window;
		}

		[Fact]
		public void ClimbingInThroughTheWindowSynovoSettlesThinksSpeaksAndIsGivenControl()
		{
			CanteenSceneManager canteen = null;
			WalkOverAnimateAndSpeak window = null;
			var level = LabScene.Load("Canteen", s =>
			{
				canteen = Canteen(s);
				window = Window(s, canteen);
			});
			// Entering through the window sets arrivedInLabFirstTime. The player stays hidden and
			// clicks off until the climb-in has finished.
			Assert.True(GameProgress.current.arrivedInLabFirstTime);
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(canteen.ClimbInWindowAnimation.activeSelf);
			Assert.True(canteen.windowExit.activeSelf);

			Assert.True(level.RunUntil(() => canteen.synovoThinking.activeSelf));
			Assert.False(canteen.ClimbInWindowAnimation.activeSelf);
			Assert.True(canteen.bottle.activeSelf);
			Assert.Equal("Lunch time?", level.Subtitle.text);
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(level.Cursor.HideCursor);

			// Without the magnetron the window only leads back out.
			level.Click(window.gameObject);
			// Without the magnetron, climbing out queues WindowLedge with Canteen as the last
			// level and leaves the achievement locked.
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("WindowLedge", GameProgress.current.LevelToLoad);
			Assert.Equal("Canteen", GameProgress.current.lastLevel);
			Assert.False(LevelScene.Unlocked("HazmatLunchRuined"));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void SentForTheMicrowavePieceSynovoComesOutOfTheLiftAndTheWindowIsShut()
		{
			CanteenSceneManager canteen = null;
			var level = LabScene.Load("Canteen", s =>
			{
				GameProgress.current.toldToGetMicrowavePiece = true;
				canteen = Canteen(s);
			});
			// toldToGetMicrowavePiece hides the lift bumper and the window exit and shows
			// OvenPickUp as soon as the scene loads.
			Assert.False(canteen.bumpersToHideFromLift[0].activeSelf);
			Assert.True(canteen.OvenPickUp.activeSelf);
			Assert.False(canteen.windowExit.activeSelf);
			Assert.False(level.Player.activeSelf);

			EngineHost.RunFor(2.1f);
			Assert.True(canteen.EnterFromLiftAnimation.activeSelf);
			Assert.True(canteen.hazMatGuy2.activeSelf);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal(new Vector3(75.93f, -22.9f, -104.2f), level.Player.transform.position);
			Assert.Equal("Settle_DownLeft", level.Clip);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "The canteen again."));
			Assert.Same(level.Voice.clips[5], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => canteen.liftClosing.activeSelf));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TakingTheMagnetronBreaksTheMicrowaveAndTheWayOutBlowsUpTheHazmatLunch()
		{
			CanteenSceneManager canteen = null;
			ItemPickUp microwave = null;
			WalkOverAnimateAndSpeak window = null;
			var level = LabScene.Load("Canteen", s =>
			{
				GameProgress.current.toldToGetMicrowavePiece = true;
				canteen = Canteen(s);
				window = Window(s, canteen);
				// The microwave pick-up sits under OvenPickUp, and taking it shows windowExit
				// again through objectsToShowAfter. With actionOnAnimationPlay set, the
				// BreakMicrowave case for the canteen manager goes with the TakeMagnetron
				// animation.
				var go = LevelScene.Thing("Microwave", "Microwave", new Vector3(100f, 40f, -5f), new Vector3(20f, 20f, 10f));
				go.AddComponent<MeshRenderer>();
				go.AddComponent<Sentence>();
				go.transform.SetParent(canteen.OvenPickUp.transform, true);
				microwave = go.AddComponent<ItemPickUp>();
				microwave.myPlayer = s.Player;
				microwave.desiredPlayerLocation = new Vector3(100f, 20f, -5f);
				microwave.ItemName = "Magnetron";
				microwave.InteractionAnimationToPlay = "TakeMagnetron";
				microwave.actionOnAnimationPlay = true;
				microwave.animationActionCase = "BreakMicrowave";
				microwave.sceneManager = canteen.gameObject;
				microwave.inventoryManager = s.Inventory.gameObject;
				microwave.textDisplayBox = s.Subtitle.gameObject;
				microwave.objectsToShowAfter = new[] { canteen.windowExit };
			});
			// The test waits for the opening sequence to hand back clicks before clicking the
			// microwave.
			Assert.True(level.RunUntil(() => level.Clicks.enabled));

			level.Click(microwave.gameObject);
			Assert.True(level.RunUntil(() => level.Clip == "TakeMagnetron"));
			Assert.True(level.RunUntil(() => GameProgress.current.hasMagnetron));
			Assert.Contains(level.Slots, slot => slot.inUse && slot.currentItem == "Magnetron");
			// The broken loop is not yet showing when hasMagnetron is set, so it is waited for
			// separately.
			Assert.False(canteen.microwaveBrokenLoop.activeSelf);
			Assert.True(level.RunUntil(() => canteen.microwaveBrokenLoop.activeSelf));
			Assert.False(canteen.microwaveWorkingLoop.activeSelf);

			// The first click puts away the inventory that shows the magnetron, the second climbs out.
			Assert.True(canteen.windowExit.activeSelf);
			level.Click(window.gameObject);
			Assert.False(level.Inventory.showingDisplay);
			EngineHost.RunFor(0.5f);
			level.Click(window.gameObject);
			// Leaving with the magnetron swaps the cooking food for the exploding one and says
			// Oops. with the hazmat response and clip 14. It then unlocks HazmatLunchRuined before
			// WindowLedge is loaded.
			Assert.True(level.RunUntil(() => canteen.foodExploding.activeSelf));
			Assert.False(canteen.foodCooking.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Oops."));
			Assert.True(canteen.hazMatFoodRespond.activeSelf);
			Assert.Same(level.Voice.clips[14], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => LevelScene.Unlocked("HazmatLunchRuined")));
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("WindowLedge", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WithTheMagnetronSynovoIsBackAtOnceWithTheMicrowaveBrokenAndTheWindowOpen()
		{
			CanteenSceneManager canteen = null;
			var level = LabScene.Load("Canteen", s =>
			{
				GameProgress.current.toldToGetMicrowavePiece = true;
				GameProgress.current.hasMagnetron = true;
				canteen = Canteen(s);
			});
			// With the magnetron already held, nothing plays on entry. The player is active at a
			// fixed spot with control, and the lift and window animations stay hidden.
			Assert.True(level.Player.activeSelf);
			Assert.Equal(new Vector3(-127.85f, -22.9f, -131.57f), level.Player.transform.position);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.True(canteen.windowExit.activeSelf);
			Assert.True(canteen.microwaveBrokenLoop.activeSelf);
			Assert.False(canteen.microwaveWorkingLoop.activeSelf);
			Assert.False(canteen.OvenPickUp.activeSelf);
			Assert.False(canteen.liftBeforeGettingPiece.activeSelf);
			Assert.False(canteen.ClimbInWindowAnimation.activeSelf);
			Assert.False(canteen.EnterFromLiftAnimation.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
