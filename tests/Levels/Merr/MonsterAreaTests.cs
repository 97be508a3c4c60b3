/*
 * Tests for the MonsterArea scene and a TrapDoor scene that stage a level, run frames and assert
 * on the scene's objects, dialogue, progress flags and scene loading. Load builds the scene in a
 * fixed order. It stages it, creates Lily and an inactive MonsterAreaSceneManager, wires the
 * manager's references, runs the test's own setup callback, then activates the manager. That order
 * lets tests set GameProgress flags and extra objects before the manager starts. Tests then click
 * hotspots and use RunUntil to wait for each step of a sequence. Spot and Ending build hotspots
 * and end-of-clip callbacks aimed at the shared manager.
 */
using System;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	public class MonsterAreaTests : GameTest
	{
		/// <summary>
		/// Set inside Load's callback before any test setup runs; the test lambdas and the Spot and
		/// Ending helpers read it, so those helpers only work when called from within a Load
		/// callback.
		/// </summary>
		private MonsterAreaSceneManager monster;
		/// <summary>
		/// Lily's walker, created by Load; tests move it, hand it to hotspots, and check that the
		/// click handler controls it.
		/// </summary>
		private GameObject lily;

		private LevelScene Load(Action<LevelScene> addObjects = null)
		{
			// The callback runs while the scene loads, so by the time Load returns the manager is
			// active and has already reacted to the flags set inside it.
			return LevelScene.Load("MonsterArea", s =>
			{
				Staging(s);
				lily = Walker("Lily", new Vector3(-100f, 0f, -5f));
				// The component is added to an inactive object, so Unity delays its Awake and
				// OnEnable until SetActive(true) at the end of this callback, after all references
				// and flags are in place.
				monster = Inactive("SceneManager").AddComponent<MonsterAreaSceneManager>();
				monster.Synovo = s.Player;
				monster.Lily = lily;
				s.Clicks.sceneManager = monster.gameObject;
				monster.textDisplayBox = s.Subtitle.gameObject;
				monster.dialogueHolder = s.Voice.gameObject;
				monster.sfxHolder = Sounds();
				monster.inventoryManager = s.Inventory.gameObject;
				monster.inventoryBackground = s.Inventory.InventoryBackground;
				// The 23 entries cover indices 0 through 22; the tests later wait for the
				// subtitles L0, L10 and L22.
				monster.lines = new string[23];
				monster.englishLines = Lines(23);
				monster.levelLoader = Loader("LevelLoader", "MerrArea");
				monster.levelLoaderOutsiderArea = Loader("OutsiderLoader", "OutsiderArea");
				monster.merrHiding = Anim("MerrHiding", "MerrHide", 2f, true);
				monster.synovoFromPortal = Anim("SynovoFromPortal", "OutOfPortal", 2f);
				// With playAutomatically set, the clip starts as soon as the manager activates the
				// object; the first test checks for "OutOfPortal" after one frame.
				monster.synovoFromPortal.GetComponent<tk2dSpriteAnimator>().playAutomatically = true;
				monster.bugsyLookingForLily = Anim("BugsyLookingForLily", "BugsyLook", 3f, true);
				monster.lilySeeBugsy = Anim("LilySeeBugsy", "LilySee", 3f, true);
				// These end actions start disabled and are attached here so a test can fetch one
				// and point its message at its own receiver, as the Lily-arrival test does with
				// lilySeeBugsy.
				monster.bugsyLookingForLily.AddComponent<AnimationEndAction>().enabled = false;
				monster.lilySeeBugsy.AddComponent<AnimationEndAction>().enabled = false;
				monster.familyIllusion = Anim("FamilyIllusion", "Family", 3f);
				// An 8×8 sprite that the return-visit test expects to find in the inventory's
				// settingsMouseWheel once Lily is in control.
				monster.mouseLilySettingsBackground = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				// Runs after the manager's references are set, so test objects can point at
				// monster and lily, and before activation, so flags set here shape the manager's
				// start.
				if (addObjects != null)
				{
					addObjects(s);
				}
				// Fill is applied after the test's additions, and the manager is activated only
				// after it.
				Fill(monster);
				monster.gameObject.SetActive(true);
			});
		}

		// Synovo comes out of the portal; walking onto the fog monster's spot he is trapped and Merr takes the glove
		// (the end of Merr's animation calls the manager), which leads to the Outsider area.
		[Fact]
		public void SynovoComesOutOfThePortalIsTrappedByTheMonsterAndMerrTakesTheGlove()
		{
			WalkOverAnimateAndSpeak trap = null;
			GameObject merrTakesGlove = null;
			var level = Load(s =>
			{
				var go = LevelScene.Thing("MonsterSpot", "Trap", new Vector3(120f, 20f, -5f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				trap = go.AddComponent<WalkOverAnimateAndSpeak>();
				trap.myPlayer = s.Player;
				trap.desiredPlayerLocation = new Vector3(100f, 0f, -5f);
				trap.textDisplayBox = s.Subtitle.gameObject;
				trap.objectToAnimate = Anim("SynovoGettingTrapped", "GetTrapped", 2f);
				merrTakesGlove = Anim("MerrTakesGlove", "TakeGlove", 3f);
				// playAnimationOnEnable makes the take-glove clip start as soon as the trap
				// activates it through objectsToActivateAfter.
				merrTakesGlove.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				var taken = merrTakesGlove.AddComponent<AnimationEndAction>();
				// When the take-glove clip ends, "MerrTookGlove" is sent to the manager; the test
				// expects this to set SynovoTrappedByFogMonster and start loading OutsiderArea.
				taken.messageReceiver = monster.gameObject;
				taken.messageToSend = "MerrTookGlove";
				trap.objectsToActivateAfter = new[] { merrTakesGlove };
			});
			// During the opening the player is hidden and clicks are off; both come back only
			// after the portal sequence and first line.
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => monster.portalOpening.activeSelf));
			Assert.True(level.RunUntil(() => monster.synovoFromPortal.activeSelf));
			// One extra frame lets the animator start before its current clip is read.
			EngineHost.RunFrame();
			Assert.Equal("OutOfPortal", Clip(monster.synovoFromPortal));
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(monster.synovoFromPortal.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L0"));
			// Line L0 is paired with voice clip 0.
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.True(monster.portalClosing.activeSelf);
			Assert.True(monster.synovoStartMusic.activeSelf);

			level.Click(trap.gameObject);
			Assert.True(level.RunUntil(() => trap.objectToAnimate.activeSelf));
			Assert.True(level.RunUntil(() => merrTakesGlove.activeSelf));
			// The flag is still false while Merr's clip plays; it becomes true only when the
			// clip's end message reaches the manager.
			Assert.False(GameProgress.current.SynovoTrappedByFogMonster);
			Assert.True(level.RunUntil(() => GameProgress.current.SynovoTrappedByFogMonster));
			Assert.True(level.RunUntil(() => Loading("OutsiderArea")));
			Assert.Empty(EngineHost.Exceptions);
		}

		// Lily arrives while Synovo is trapped: she sees Bugsy and the family illusion; when her look ends she
		// freaks out, and the end of that clip gives her the control (LilyReadyToRescue).
		[Fact]
		public void WithSynovoTrappedLilyArrivesFreaksOutAndTakesOver()
		{
			WalkOverAnimateAndSpeak freakOut = null;
			var level = Load(s =>
			{
				// With this flag set before activation, the manager takes the Lily-arrival path
				// instead of the portal opening.
				GameProgress.current.SynovoTrappedByFogMonster = true;
				lily.transform.position = new Vector3(600f, 0f, -5f);
				// Setting endDestination to her current position keeps Lily from walking off when
				// movement starts.
				lily.GetComponent<SynovoBigWorldMovement>().endDestination = lily.transform.position;
				var go = LevelScene.Thing("FreakOutSpot", "WalkOverAndAnimate", new Vector3(620f, 60f, -5f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				freakOut = go.AddComponent<WalkOverAnimateAndSpeak>();
				freakOut.myPlayer = lily;
				freakOut.desiredPlayerLocation = lily.transform.position;
				freakOut.textDisplayBox = s.Subtitle.gameObject;
				freakOut.sceneManager = monster.gameObject;
				freakOut.animationToPlayOnArrival = "FreakOut";
				// When Lily's look at Bugsy ends, "ClickedOn" goes to the freak-out spot as though
				// it were clicked, so she plays "FreakOut" where she stands.
				var seen = monster.lilySeeBugsy.GetComponent<AnimationEndAction>();
				seen.messageReceiver = go;
				seen.messageToSend = "ClickedOn";
			});
			Assert.True(monster.lilyArriveMusic.activeSelf);
			Assert.False(level.Player.activeSelf);
			Assert.True(monster.climbSpot.activeSelf);
			Assert.True(monster.familyIllusion.activeSelf);
			Assert.Equal(new Vector3(613f, 57f, -154f), level.Camera.transform.position);
			Assert.True(GameProgress.current.gotVine);
			Assert.False(level.Clicks.enabled);

			Assert.True(level.RunUntil(() => Clip(lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject) == "FreakOut"));
			// Ending FreakOut sets LilyReadyToRescue. The checks that follow confirm the
			// hand-over: Lily is the controlled walker, the inventory is in Lily mode with the
			// Vine in the first slot, and her movement is enabled.
			Assert.True(level.RunUntil(() => GameProgress.current.LilyReadyToRescue));
			Assert.Same(lily, level.Clicks.Synovo);
			Assert.True(level.Inventory.playingAsLily);
			Assert.Equal("Vine", level.Slots[0].currentItem);
			Assert.True(level.Clicks.enabled);
			Assert.True(lily.GetComponent<SynovoBigWorldMovement>().enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L22"));
			Assert.Same(level.Voice.clips[6], level.Voice.talk.clip);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Coming back later, the stage is set from the flags, with Lily in control.
		[Theory]
		[InlineData(1, "SynovoTrappedLoopDistractClick")]
		[InlineData(2, "monsterAttackingSynovoClick")]
		[InlineData(3, "MonsterWithRope")]
		[InlineData(4, "MonstersLassood")]
		public void ComingBackTheStageIsSetFromTheFlagsWithLilyInControl(int stage, string hotSpot)
		{
			// Flags are cumulative by stage. For example, stage 3 gives LilyOnLedge and usedVine
			// true and landedOnDad false, so the test expects MonsterWithRope active, the climb
			// spot hidden, Bugsy's rope shown and no Vine in the first slot.
			var level = Load(s =>
			{
				var progress = GameProgress.current;
				progress.SynovoTrappedByFogMonster = true;
				progress.LilyReadyToRescue = true;
				progress.LilyOnLedge = stage >= 2;
				progress.usedVine = stage >= 3;
				progress.landedOnDad = stage >= 4;
			});
			// The hotspot is looked up on the manager by the name given in hotSpot; each stage
			// expects a different one to be active.
			Assert.True(Field(monster, hotSpot).activeSelf);
			Assert.Equal(stage == 1, monster.climbSpot.activeSelf);
			Assert.Equal(stage >= 3, monster.ropeForBugsy.activeSelf);
			Assert.False(level.Player.activeSelf);
			Assert.True(monster.drumMusic.activeSelf);
			Assert.True(lily.activeSelf);
			Assert.Same(lily, level.Clicks.Synovo);
			Assert.True(level.Inventory.playingAsLily);
			Assert.Same(monster.mouseLilySettingsBackground, level.Inventory.settingsMouseWheel);
			Assert.True(level.Clicks.enabled);
			Assert.Equal(stage < 3, level.Slots[0].currentItem == "Vine");
			Assert.Empty(EngineHost.Exceptions);
		}

		// On the ledge Lily ropes the monster with the vine, lands on Dad and jumps, dragging the monster off the cliff.
		[Fact]
		public void FromTheLedgeLilyLassoesTheMonsterLandsOnDadAndJumpsAfterMerr()
		{
			WalkOverAnimateAndSpeak cliffMonster = null, landing = null;
			var level = Load(s =>
			{
				// Registers the achievement that the jump is expected to unlock; the number is
				// passed through as given.
				s.Achievements(new SteamAchievement("MonsterDraggedOffCliff", 17));
				var progress = GameProgress.current;
				progress.SynovoTrappedByFogMonster = true;
				progress.LilyReadyToRescue = true;
				progress.LilyOnLedge = true;
				cliffMonster = Spot(s, "CliffMonster", "CliffMonster", 250f, new Vector3(240f, -27.79f, -60f));
				cliffMonster.objectToAnimate = Anim("LassoMonster", "Lasso", 2f);
				cliffMonster.objectsToActivateAfter = new[] { Ending("MonsterLassoed", "AfterLasso") };
				landing = Spot(s, "LandSpot", "LandSpot", 300f, new Vector3(260f, -27.79f, -52f));
				landing.animationToPlayOnArrival = "JumpSynovoLanding";
				landing.objectsToActivateAfter = new[] { Ending("LilyJumps", "LilyJumped") };
			});
			var lilyLooks = lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject;

			// Using the Vine on the cliff monster plays the lasso clip while Lily's own sprite is
			// hidden, then shows MonsterLassoed, whose end tells the manager "AfterLasso".
			Use(level, "Vine", cliffMonster.gameObject);
			Assert.True(level.RunUntil(() => cliffMonster.objectToAnimate.activeSelf));
			Assert.False(lilyLooks.GetComponent<MeshRenderer>().enabled);
			Assert.True(level.RunUntil(() => GameProgress.current.usedVine));
			// Once the vine is used, gotVine is cleared and no inventory slot stays in use.
			Assert.False(GameProgress.current.gotVine);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(lilyLooks.GetComponent<MeshRenderer>().enabled);
			// After the lasso Lily stands at a manager-set spot, not at the hotspot's stand point.
			Assert.Equal(new Vector3(237.3f, -27.79f, -52.24f), lily.transform.position);
			Assert.True(level.Clicks.enabled);

			// The landing plays "JumpSynovoLanding" on arrival and then LilyJumps, whose
			// "LilyJumped" message leads to the achievement and the MerrArea load.
			level.Click(landing.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.landedOnDad));
			Assert.Equal("JumpSynovoLanding", Clip(lilyLooks));
			Assert.True(level.RunUntil(() => GameProgress.current.goingAfterMerr));
			Assert.True(LevelScene.Unlocked("MonsterDraggedOffCliff"));
			Assert.True(level.RunUntil(() => Loading("MerrArea")));
			Assert.Empty(EngineHost.Exceptions);
		}

		// While Synovo distracts the monster, Bugsy (taken as the cursor) climbs the wall and flips Lily onto the ledge.
		[Fact]
		public void WhileSynovoDistractsTheMonsterBugsyFlipsLilyOntoTheLedge()
		{
			BugsyClimbSpot climb = null;
			GameObject bugsy = null;
			var level = Load(s =>
			{
				GameProgress.current.SynovoTrappedByFogMonster = true;
				GameProgress.current.LilyReadyToRescue = true;
				lily.transform.position = new Vector3(300f, 0f, -40f);
				lily.GetComponent<SynovoBigWorldMovement>().endDestination = lily.transform.position;
				monster.SynovoTrappedLoopDistractClick = LevelScene.Thing("SynovoTrapped", "SynovoDistract", new Vector3(200f, 80f, -5f), new Vector3(30f, 30f, 10f));
				// These start inactive; the assertions after Load show the manager's start
				// switches both on because Lily is in control.
				monster.SynovoTrappedLoopDistractClick.SetActive(false);
				monster.SynovoDistractingMonster = Anim("SynovoDistracting", "Distract", 5f);
				monster.SynovoDistractingMonsterB = Anim("SynovoDistractingB", "DistractB", 5f);
				monster.monsterReactToBugsy = Anim("MonsterReactToBugsy", "ReactToBugsy", 2f);

				monster.climbSpot = LevelScene.Thing("ClimbSpot", "BugsyClimbSpot", new Vector3(250f, 80f, -5f), new Vector3(30f, 30f, 10f));
				monster.climbSpot.AddComponent<Sentence>();
				climb = monster.climbSpot.AddComponent<BugsyClimbSpot>();
				// This is true before the distract click, false right after it, and the test waits
				// for it to turn true again once the flip is done.
				climb.distractingMonster = true;
				climb.lily = lily;
				climb.desiredLilyPosition = new Vector3(260f, 0f, -40f);
				climb.newLilyPosition = new Vector3(224.66f, -27.79f, -60.64f);
				climb.bugsyIdle = new GameObject("BugsyIdle");
				climb.bugsyClimbing = Anim("BugsyClimbing", "FlipLily", 2f);
				climb.sceneManager = monster.gameObject;
				climb.dialogueHolder = s.Voice.gameObject;
				climb.textDisplayBox = s.Subtitle.gameObject;
				climb.sfxManager = Sounds("ClimbSFX");
				Fill(climb);
				// The climb spot is filled before being hidden, so its fields are complete when
				// the manager re-enables it.
				monster.climbSpot.SetActive(false);

				bugsy = LevelScene.Thing("Bugsy", "BugsyUse", new Vector3(330f, 80f, -5f), new Vector3(30f, 30f, 10f));
				bugsy.AddComponent<Sentence>();
				bugsy.AddComponent<UnityEngine.AI.NavMeshAgent>();
				bugsy.AddComponent<Bugsy>();
				s.Clicks.Bugsy = bugsy;
			});
			Assert.True(monster.climbSpot.activeSelf);
			Assert.True(monster.SynovoTrappedLoopDistractClick.activeSelf);
			Assert.Same(lily, level.Clicks.Synovo);

			level.Click(monster.SynovoTrappedLoopDistractClick);
			Assert.False(climb.distractingMonster);
			Assert.True(monster.SynovoDistractingMonster.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L10"));
			Assert.Same(level.Voice.clips[10], level.Voice.talk.clip);

			// Clicking Bugsy makes him the cursor. A short wait then separates that from the click
			// on the climb spot, which uses him up.
			level.Click(bugsy);
			Assert.True(level.Cursor.usingBugsy);
			EngineHost.RunFor(0.3f);
			level.Click(monster.climbSpot);
			Assert.False(level.Cursor.usingBugsy);
			Assert.True(level.RunUntil(() => climb.bugsyClimbing.activeSelf));
			Assert.Equal(climb.desiredLilyPosition, lily.transform.position);
			Assert.False(climb.bugsyIdle.activeSelf);
			Assert.False(level.Clicks.enabled);
			// Lily is hidden during the flip and shown again at newLilyPosition when LilyOnLedge
			// is set. The climb spot's collider is then disabled so it cannot be used twice.
			Assert.True(level.RunUntil(() => !lily.activeSelf));

			Assert.True(level.RunUntil(() => GameProgress.current.LilyOnLedge));
			Assert.True(lily.activeSelf);
			Assert.Equal(climb.newLilyPosition, lily.transform.position);
			Assert.False(climb.bugsyClimbing.activeSelf);
			Assert.False(climb.GetComponent<Collider>().enabled);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => climb.distractingMonster));
			Assert.True(monster.monsterReactToBugsy.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		// The trap door: Synovo walking onto it falls in; a giant bug and Bugsy come, Lily takes over with the rope.
		[Fact]
		public void WalkingOntoTheTrapDoorTrapsSynovoAndLilyTakesOverWithTheRope()
		{
			Trap trap = null;
			GameObject lilySaves = null;
			// This test loads the TrapDoor scene directly rather than through Load, so it does not
			// use the monster and lily fields.
			var level = LevelScene.Load("TrapDoor", s =>
			{
				Staging(s);
				lilySaves = Walker("LilySaves", new Vector3(60f, 0f, -5f));
				lilySaves.SetActive(false);
				trap = Trigger("TrapDoor", new Vector3(-60f, 0f, 0f), new Vector3(10f, 200f, 200f)).AddComponent<Trap>();
				trap.lilySaves = lilySaves;
				trap.trappedSynovo = Inactive("TrappedSynovo");
				trap.giantBug = Inactive("GiantBug");
				trap.bugsy = Inactive("Bugsy");
				trap.regCursor = new Texture2D(32, 32);
				trap.InventoryBackground_LilyItems_Mouse = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				trap.Inventory = s.Inventory.InventoryBackground;
				trap.InventoryManager = s.Inventory.gameObject;
			});
			// The click at x = -100 makes Synovo walk through the trigger placed at x = -60.
			level.ClickAt(new Vector3(-100f, 0f, 0f));

			Assert.True(level.RunUntil(() => !level.Player.activeSelf));
			Assert.True(trap.trappedSynovo.activeSelf);
			Assert.False(trap.GetComponent<Collider>().enabled);
			Assert.True(level.RunUntil(() => trap.giantBug.activeSelf));
			Assert.True(level.RunUntil(() => lilySaves.activeSelf));
			Assert.True(trap.bugsy.activeSelf);
			Assert.Same(lilySaves, level.Clicks.Synovo);
			Assert.Same(trap.regCursor, level.Cursor.regCursor);
			Assert.Same(trap.InventoryBackground_LilyItems_Mouse, level.Inventory.InventoryBackground.GetComponent<UnityEngine.UI.Image>().sprite);
			Assert.Contains(level.Slots, slot => slot.currentItem == "Rope");
			// The hand-over to Lily is expected to end with a save.
			Assert.True(level.RunUntil(() => level.Saved() != null));

			EngineHost.RunFor(0.5f);
			// After a pause Lily is walked to the right past x = 115, showing that the click
			// handler now moves her.
			level.ClickAt(new Vector3(120f, 0f, 0f));
			Assert.True(level.RunUntil(() => lilySaves.transform.position.x > 115f));
			level.Cursor.InventoryClick(Array.Find(level.Slots, slot => slot.currentItem == "Rope").gameObject);
			EngineHost.RunFor(0.5f);
			Assert.True(level.Cursor.holdingItem);
			// Selecting the Rope makes the cursor hold an item, and the inventory's iOS item is
			// the one named "PokerOnHover".
			Assert.Equal("PokerOnHover", level.Inventory.iosCurrentItem.name);
			Assert.Empty(EngineHost.Exceptions);
		}

		// The monster hanging upside down breathes, struggles or idles at random, one clip after another.
		[Fact]
		public void TheUpsideDownMonsterPlaysItsIdlesAtRandom()
		{
			MonsterUpsideDownManager upsideDown = null;
			Load(s =>
			{
				upsideDown = new GameObject("MonsterUpsideDown").AddComponent<MonsterUpsideDownManager>();
				upsideDown.idleBreathing = Anim("Breathing", "UpsideDownBreathing", 1f);
				upsideDown.struggle = Anim("Struggle", "UpsideDownStruggle", 1f);
				upsideDown.idle = Anim("Idle", "UpsideDownIdle", 1f);
			});
			var idles = new[] { upsideDown.idleBreathing, upsideDown.struggle, upsideDown.idle };
			var seen = new System.Collections.Generic.HashSet<GameObject>();
			// Twelve one-second steps over one-second clips. At each step exactly one idle must be
			// active and playing, and by the end each of the three must have been seen.
			for (int i = 0; i < 12; i++)
			{
				Assert.Single(idles, idle => idle.activeSelf);
				var playing = Array.Find(idles, idle => idle.activeSelf);
				Assert.True(playing.GetComponent<tk2dSpriteAnimator>().Playing);
				seen.Add(playing);
				EngineHost.RunFor(1f);
			}
			Assert.Equal(3, seen.Count);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Builds a 30×30×10 hotspot at (x, 60, -5) that walks Lily to stand before acting, and
		/// reports to the shared manager.
		/// </summary>
		private WalkOverAnimateAndSpeak Spot(LevelScene s, string name, string tag, float x, Vector3 stand)
		{
			var go = LevelScene.Thing(name, tag, new Vector3(x, 60f, -5f), new Vector3(30f, 30f, 10f));
			go.AddComponent<Sentence>();
			var walk = go.AddComponent<WalkOverAnimateAndSpeak>();
			walk.myPlayer = lily;
			walk.desiredPlayerLocation = stand;
			walk.textDisplayBox = s.Subtitle.gameObject;
			walk.inventoryManager = s.Inventory.gameObject;
			walk.sceneManager = monster.gameObject;
			return walk;
		}

		// An animation shown after a walk-over's clip, whose end calls the manager.
		private GameObject Ending(string name, string call)
		{
			// The clip has the same name as the object and starts as soon as the object is
			// enabled.
			var go = Anim(name, name, 1f);
			go.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
			var end = go.AddComponent<AnimationEndAction>();
			end.messageReceiver = monster.gameObject;
			end.messageToSend = call;
			return go;
		}
	}
}
