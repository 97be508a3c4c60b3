/*
 * Runs Bugsy's area with Lily as the player and checks how BugsyAreaSceneManager sets the area
 * from the progress flags. It also checks how the manager carries her through meeting, freeing and
 * leaving Bugsy. Load builds the manager on an inactive object and wires it to the level's player,
 * subtitles, voice, inventory, camera and two loaders. It then lets each test add its own objects,
 * calls Fill and only then activates the manager, so its start-up sees every field in place. The
 * tests drive it with clicks and by waiting on conditions, ending when Loading reports the next
 * level or a reload of this one.
 */
using System;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	// Bugsy's area: the player object is Lily.
	public class BugsyAreaTests : GameTest
	{
		private BugsyAreaSceneManager bugsyArea;

		private LevelScene Load(Action<LevelScene> addObjects = null)
		{
			return LevelScene.Load("BugsyArea", s =>
			{
				Staging(s);
				s.Inventory.playingAsLily = true;
				// Kept inactive until the end of setup, so the manager starts only after the
				// test's objects and Fill.
				bugsyArea = Inactive("SceneManager").AddComponent<BugsyAreaSceneManager>();
				bugsyArea.Lily = s.Player;
				bugsyArea.textDisplayBox = s.Subtitle.gameObject;
				bugsyArea.dialogueHolder = s.Voice.gameObject;
				bugsyArea.sfxHolder = Sounds();
				bugsyArea.inventoryManager = s.Inventory.gameObject;
				bugsyArea.myCams = new[] { s.Camera };
				bugsyArea.shaker = new GameObject("Shaker");
				bugsyArea.shaker.AddComponent<CustomCameraShake>();
				// Eighteen line slots; the tests expect subtitles such as "L0" and "L12".
				bugsyArea.lines = new string[18];
				bugsyArea.englishLines = Lines(18);
				// Two loaders, one back into BugsyArea and one on to MonsterArea; the tests tell
				// them apart by the level name passed to Loading.
				bugsyArea.levelLoader = Loader("LevelLoader", "BugsyArea");
				bugsyArea.finishedLevelLoader = Loader("FinishedLevelLoader", "MonsterArea");
				// The opening camera position is taken from where the camera starts.
				bugsyArea.openingPanDown = s.Camera.transform.position;
				bugsyArea.LilyFromMonster = Anim("LilyFromMonster", "MonsterThrowUp", 2f);
				bugsyArea.LilyDecideToBreakOut = Anim("LilyDecideToBreakOut", "FreedByLily", 10f);
				bugsyArea.fur = new GameObject("BirrelFurOnTheGround");
				bugsyArea.lilyAnimations = s.PlayerAnimation;
				bugsyArea.lilyAnimationsNoWing = Anim("LilyNoWings", "Idle_DownRight", 1f);
				// Parented with local values kept, so the no-wing animations sit at Lily's own
				// position and move with her.
				bugsyArea.lilyAnimationsNoWing.transform.SetParent(s.Player.transform, false);
				bugsyArea.lilyAnimationsNoWing.GetComponent<tk2dSpriteAnimator>().playAutomatically = true;
				if (addObjects != null)
				{
					addObjects(s);
				}
				// Fill runs after addObjects, so anything a test assigns is already set when it
				// runs.
				Fill(bugsyArea);
				bugsyArea.gameObject.SetActive(true);
			});
		}

		// Spat out by the monster, Lily walks into the "MeetBugsy" zoom trigger: Bugsy speaks and the level reloads
		// with lilyMetBugsy, for their talk.
		[Fact]
		public void SpatOutByTheMonsterLilyMeetsBugsy()
		{
			var level = Load(s =>
			{
				// When the two-second spit clip ends, it sends MonsterThrewUpLily to the manager.
				var thrown = bugsyArea.LilyFromMonster.AddComponent<AnimationEndAction>();
				thrown.messageReceiver = bugsyArea.gameObject;
				thrown.messageToSend = "MonsterThrewUpLily";
				// A box 10 units wide at x -40. Lily arrives at x -98.7, so the click at x 60
				// makes her walk through it.
				bugsyArea.MeetBugsyTrigger = Trigger("MeetBugsyTrigger", new Vector3(-40f, 0f, 0f), new Vector3(10f, 200f, 200f));
				// Hidden here, but the test expects the manager to show it.
				bugsyArea.MeetBugsyTrigger.SetActive(false);
				var zoom = bugsyArea.MeetBugsyTrigger.AddComponent<CameraZoomChangeTrigger>();
				zoom.Case = "MeetBugsy";
				zoom.sceneManager = bugsyArea.gameObject;
				zoom.Scaler = Inactive("Scaler");
				zoom.desiredCameraPosition = s.Camera.transform.position;
				zoom.desiredCameraSize = 100;
			});
			Assert.False(level.Player.activeSelf);
			Assert.True(bugsyArea.LilyFromMonster.activeSelf);
			Assert.True(bugsyArea.BugsyFirstMeet.activeSelf);
			Assert.True(bugsyArea.MeetBugsyTrigger.activeSelf);
			Assert.True(bugsyArea.musicHolderArrival.activeSelf);
			Assert.False(level.Clicks.enabled);

			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal(new Vector3(-98.7f, -3f, -21.9f), level.Player.transform.position);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L12"));

			level.ClickAt(new Vector3(60f, 0f, 0f));
			// Crossing the trigger takes clicks away. Voice clip 0 then plays and the area reloads
			// with lilyMetBugsy set.
			Assert.True(level.RunUntil(() => !level.Clicks.enabled));
			Assert.True(level.RunUntil(() => level.Voice.talk.clip == level.Voice.clips[0]));
			Assert.True(level.RunUntil(() => Loading("BugsyArea")));
			Assert.True(GameProgress.current.lilyMetBugsy);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Back after meeting him: their talk, then Lily breaks Bugsy out and decides to leave.
		[Fact]
		public void HavingMetBugsyLilyTalksWithHimAndFreesHim()
		{
			// With only lilyMetBugsy set, the break-out clip plays with line L0 and voice clip 1
			// while Lily is hidden.
			var level = Load(s => GameProgress.current.lilyMetBugsy = true);
			Assert.False(level.Player.activeSelf);
			Assert.False(bugsyArea.MeetBugsyTrigger.activeSelf);
			Assert.True(bugsyArea.exitPenBarrier.activeSelf);
			Assert.Equal("FreedByLily", Clip(bugsyArea.LilyDecideToBreakOut));
			Assert.Equal("L0", level.Subtitle.text);
			Assert.Same(level.Voice.clips[1], level.Voice.talk.clip);

			// Up to 12 s for the ten-second clip to end and give Lily back, already marked as
			// deciding to leave.
			Assert.True(level.RunUntil(() => level.Player.activeSelf, 12f));
			Assert.False(bugsyArea.LilyDecideToBreakOut.activeSelf);
			Assert.True(bugsyArea.BugsyFree.activeSelf);
			Assert.True(bugsyArea.ropeAfterFreeing.activeSelf);
			Assert.True(GameProgress.current.lilyDecidedToLeave);
			Assert.True(level.Clicks.enabled);
			// lilyFreedBugsy follows later, within 20 s, once the line has cleared.
			Assert.True(level.RunUntil(() => GameProgress.current.lilyFreedBugsy, 20f));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Coming back later, the area is set from the flags and Lily has the control.
		[Theory]
		[InlineData(1, "ropeAfterFreeing")]
		[InlineData(2, "penExit")]
		[InlineData(3, "gateAfter")]
		[InlineData(4, "birrelFurPickUp")]
		[InlineData(5, "bugsyWaitingOnFur")]
		[InlineData(6, "bugsySniffingCorrectPlant")]
		public void ComingBackTheAreaIsSetFromTheFlags(int stage, string shown)
		{
			var level = Load(s =>
			{
				var progress = GameProgress.current;
				progress.lilyMetBugsy = true;
				progress.lilyDecidedToLeave = true;
				// Stage 5 sets freed, pen open, out of pen, wings stolen and gotBirrelBit, but not
				// usedBirrelBit. The test then expects bugsyWaitingOnFur shown and the trapped
				// Bugsy hidden. It also expects the flower path barrier and the no-wing animations
				// shown, the fur gone and BirrelFur in slot 0.
				progress.lilyFreedBugsy = stage >= 2;
				progress.InPenWithPenOpen = stage >= 2;
				progress.gotOutOfPen = stage >= 3;
				progress.wingsStolen = stage >= 4;
				progress.gotBirrelBit = stage == 5;
				progress.usedBirrelBit = stage == 6;
			});
			// Half a second lets the manager's start-up lay out the area before the checks.
			EngineHost.RunFor(0.5f);
			Assert.True(Field(bugsyArea, shown).activeSelf);
			Assert.Equal(stage == 1, bugsyArea.BugsyIdleTrapped.activeSelf);
			Assert.Equal(stage >= 3, bugsyArea.pathToFlowerBarrier.activeSelf);
			Assert.Equal(stage >= 4, bugsyArea.lilyAnimationsNoWing.activeSelf);
			Assert.Equal(stage >= 5, !bugsyArea.fur.activeSelf);
			Assert.Equal(stage == 5, level.Slots[0].currentItem == "BirrelFur");
			Assert.True(level.Player.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		// In the pen (the camera looks on from z 274), a click on the trapped Bugsy walks Lily over and frees him: he becomes Bugsy to use.
		[Fact]
		public void AClickOnTheTrappedBugsyFreesHim()
		{
			BugsyTrapped trapped = null;
			var level = Load(s =>
			{
				GameProgress.current.lilyMetBugsy = true;
				GameProgress.current.lilyDecidedToLeave = true;
				// Placed in the pen at z 350 with its Bugsy component off, so it acts only as the
				// trapped one until freed.
				bugsyArea.BugsyIdleTrapped = LevelScene.Thing("BugsyIdleTrapped", "BugsyTrapped", new Vector3(150f, 70f, 350f), new Vector3(30f, 30f, 10f));
				bugsyArea.BugsyIdleTrapped.AddComponent<NavMeshAgent>();
				bugsyArea.BugsyIdleTrapped.AddComponent<Bugsy>().enabled = false;
				trapped = bugsyArea.BugsyIdleTrapped.AddComponent<BugsyTrapped>();
				trapped.myPlayer = s.Player;
				trapped.desiredPlayerLocation = new Vector3(120f, -2.98f, 250f);
				// Inactive here, but the test expects it shown once clicks are back.
				bugsyArea.BugsyIdleTrapped.SetActive(false);
			});
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.True(bugsyArea.BugsyIdleTrapped.activeSelf);

			level.Click(bugsyArea.BugsyIdleTrapped);
			// Freeing disables BugsyTrapped, turns Bugsy on and retags the object as Bugsy. Lily
			// is left at desiredPlayerLocation and free to move.
			Assert.True(level.RunUntil(() => !trapped.enabled));
			Assert.Equal(trapped.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(trapped.GetComponent<Bugsy>().enabled);
			Assert.Equal("Bugsy", trapped.tag);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen);
			Assert.False(level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Bugsy given the birrel fur sniffs his way to the right flower, which opens; Lily jumps into it and leaves
		// Bugsy behind.
		[Fact]
		public void GivenTheBirrelFurBugsyFindsTheRightFlowerWhereLilyLeavesHim()
		{
			WalkOverAnimateAndSpeak fur = null, plant = null;
			Bugsy bugsy = null;
			var level = Load(s =>
			{
				// Registers the achievement that the jump into the flower must unlock.
				s.Achievements(new SteamAchievement("CompletedBugsyArea", 10));
				var progress = GameProgress.current;
				progress.lilyMetBugsy = progress.lilyDecidedToLeave = progress.lilyFreedBugsy = true;
				// Every flag up to gotBirrelBit, which is the stage where Bugsy waits on the fur.
				progress.InPenWithPenOpen = progress.gotOutOfPen = progress.wingsStolen = progress.gotBirrelBit = true;
				plant = Spot(s, "CorrectPlant", "WalkOverAndAnimate", new Vector3(860f, 60f, -5f), "JumpCorrectPlant");
				// Collider off so the first click on the plant does nothing; clickedOn stays false
				// until Bugsy reaches it.
				plant.GetComponent<Collider>().enabled = false;
				// Bugsy starts 80 units right of correctFlowerPosition and walks there at speed
				// 60. The test checks he ends within 5 units of it.
				var go = LevelScene.Thing("Bugsy", "Bugsy", new Vector3(960f, 0f, -50f), new Vector3(20f, 20f, 10f));
				go.AddComponent<NavMeshAgent>().speed = 60f;
				bugsy = go.AddComponent<Bugsy>();
				bugsy.myPlayer = s.Player;
				bugsy.desiredPlayerLocation = new Vector3(1000f, -2.98f, -100f);
				bugsy.inventoryManager = s.Inventory.gameObject;
				bugsy.correctFlowerPosition = new Vector3(880f, 0f, -50f);
				bugsy.flowerExit = plant.gameObject;
				fur = Spot(s, "BugsyWaitingOnFur", "BugsyFur", new Vector3(940f, 60f, -5f), "UseBirrelFurBugsy");
				// Overrides the offset Spot gave, so using the fur walks Lily to the same place as
				// Bugsy's desiredPlayerLocation.
				fur.desiredPlayerLocation = bugsy.desiredPlayerLocation;
				var sniff = Anim("BugsySniff", "Sniff", 1f);
				// The one-second sniff plays as soon as it is shown. When it ends, it sends
				// ClickedOnWithBirrelFur to the Bugsy object, which the test sees as
				// bugsy.clickedOn.
				sniff.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				var sniffed = sniff.AddComponent<AnimationEndAction>();
				sniffed.messageReceiver = go;
				sniffed.messageToSend = "ClickedOnWithBirrelFur";
				fur.objectsToActivateAfter = new[] { sniff };
			});
			Assert.Equal(new Vector3(887f, 57f, -68f), level.Camera.transform.position);
			Assert.Equal("BirrelFur", level.Slots[0].currentItem);
			level.Click(plant.gameObject);
			Assert.False(plant.clickedOn);

			// Using the fur spends it: usedBirrelBit is set, gotBirrelBit is cleared and no slot
			// is in use.
			Use(level, "BirrelFur", fur.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.usedBirrelBit));
			Assert.False(GameProgress.current.gotBirrelBit);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(level.RunUntil(() => bugsy.clickedOn));
			Assert.True(level.RunUntil(() => plant.GetComponent<Collider>().enabled));
			Assert.InRange(Vector3.Distance(bugsy.correctFlowerPosition, bugsy.transform.position), 0f, 5f);
			Assert.True(level.Clicks.enabled);

			// With its collider now on, the plant plays JumpCorrectPlant on the no-wing
			// animations, unlocks CompletedBugsyArea and loads MonsterArea.
			level.Click(plant.gameObject);
			Assert.True(level.RunUntil(() => Clip(bugsyArea.lilyAnimationsNoWing) == "JumpCorrectPlant"));
			Assert.True(level.RunUntil(() => LevelScene.Unlocked("CompletedBugsyArea")));
			Assert.True(level.RunUntil(() => Loading("MonsterArea")));
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Builds a clickable spot with a Sentence and a walker that stops Lily 60 below and 80 in
		/// front of it, reporting to the manager and playing the given clip on arrival. For
		/// example, the plant at (860, 60, -5) gets (860, 0, -85).
		/// </summary>
		private WalkOverAnimateAndSpeak Spot(LevelScene s, string name, string tag, Vector3 position, string clip)
		{
			var go = LevelScene.Thing(name, tag, position, new Vector3(30f, 30f, 10f));
			go.AddComponent<Sentence>();
			var walk = go.AddComponent<WalkOverAnimateAndSpeak>();
			walk.myPlayer = s.Player;
			walk.desiredPlayerLocation = position + new Vector3(0f, -60f, -80f);
			walk.textDisplayBox = s.Subtitle.gameObject;
			walk.inventoryManager = s.Inventory.gameObject;
			walk.sceneManager = bugsyArea.gameObject;
			walk.animationToPlayOnArrival = clip;
			return walk;
		}
	}
}
