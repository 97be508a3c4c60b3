/*
 * Tests the dam exterior's scene manager along its puzzle chain: Nina's opening lines, the ladder
 * to the door, the dam key and padlock, the cat, the vent, and the window that leads to the
 * Canteen. Dam builds the manager with test lines, clips and animations, and every object it can
 * show starts inactive. AtTheDoor loads the level already past the ladder and the cat, and each
 * test adds its flags and props in the callback before the level starts. The tests then click
 * props, advance time, and check the objects shown, the progress flags, the inventory slots, the
 * subtitles and the saved progress.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class DamTests : GameTest
	{
		// The dam's outside: Nina's dialogue, the ladder, the vent, the door, the cat, the hazmat man and the window.
		private static DamSceneManager Dam(LevelScene s)
		{
			// synovo and myPlayer both point at the same player object.
			var dam = new GameObject("DamSceneManager").AddComponent<DamSceneManager>();
			dam.synovo = dam.myPlayer = s.Player;
			dam.textDisplayBox = s.Subtitle.gameObject;
			dam.DialogueHolder = s.Voice.gameObject;
			dam.inventory = s.Inventory.gameObject;
			dam.englishLine1 = "The cat got out again.";
			dam.englishLine2 = "Hmm.";
			dam.englishLine3 = "The window!";
			// The open vent is a walk-over with two animations: OpenVentA, also held as
			// synovoOpenVentAnimation, and OpenVentB. On arrival it checks the case "WhichVent"
			// with the manager. The tests see B on the first opening with the door locked, and A
			// once the cat has been let in.
			dam.OpenVent = LabScene.WalkOver(s, "OpenVent", "VentUnlocked", new Vector3(60f, 40f, 140f), "OpenVentA", dam.gameObject).gameObject;
			var vent = dam.OpenVent.GetComponent<WalkOverAnimateAndSpeak>();
			dam.synovoOpenVentAnimation = vent.objectToAnimate;
			vent.checkCaseOnArrival = true;
			vent.Case = "WhichVent";
			vent.ventAnimationB = dam.synovoOpenVentAnimation2 = new GameObject("OpenVentB");
			LabScene.Animation(vent.ventAnimationB, "OpenVentB");
			vent.ventAnimationB.SetActive(false);
			// Wired runs after OpenVent and the vent animations are assigned. It fills only fields
			// that are still null, so those objects keep the ones set above.
			LabScene.Wired<DamSceneManager>(dam.gameObject);
			LabScene.Sounds(dam.sfxManager);
			LabScene.Loader(dam.finishLevelLoader, "Canteen");
			dam.footSteps.AddComponent<AudioSource>();
			// The ladder test expects the footsteps source to switch to this wood clip.
			dam.footSteps.AddComponent<FootStepsSFX>().woodSteps = EngineHost.NewAudioClip("WoodSteps", 1f);
			// The opening has two lines of two seconds each, on voice clips 20 and 21, and names
			// the scene event "DamOpening" for the manager.
			var opening = dam.openingDialogue.AddComponent<CustomDialogueHolder>();
			opening.textDisplayBox = s.Subtitle.gameObject;
			opening.dialogueHolder = s.Voice.gameObject;
			opening.englishLine1 = "I'm off.";
			opening.Line1Timer = 2f;
			opening.Line1DialogueNumber = 20;
			opening.englishLine2 = "Find a way in.";
			opening.Line2Timer = 2f;
			opening.Line2DialogueNumber = 21;
			opening.sceneManager = dam.gameObject;
			opening.sceneEvent = "DamOpening";
			// Each animated prop gets a one-second clip (10 frames) under the listed name.
			foreach (var a in new[]
			{
				new { go = dam.NinaLeavingAnimation, clip = "NinaLeave" }, new { go = dam.synovoLadderArriveAnimation, clip = "DamLadderArrive" },
				new { go = dam.chainOnDoor, clip = "ChainBreak" }, new { go = dam.windowAnimation, clip = "WindowOpening" },
				new { go = dam.hazmatIdle, clip = "HazmatIdle" }, new { go = dam.catAttackHazmatFail, clip = "CatAttack" },
				new { go = dam.catAttackHazmatSuccess, clip = "CatAttackSuccess" }, new { go = dam.CatEnterVentAnimation, clip = "CatEnterVent" },
				new { go = dam.doorAnimation, clip = "DoorClosed" },
			})
			{
				LabScene.Animation(a.go, a.clip);
			}
			// The vent pop-up is a trigger collider that carries its own picture object.
			dam.ventOpenInputPopUp.AddComponent<BoxCollider>().isTrigger = true;
			dam.ventOpenInputPopUp.AddComponent<InputPopUp>().myPopUp = new GameObject("VentPopUpPicture");
			// Every object the manager shows depending on the flags starts off, so what is on
			// after loading reflects those flags.
			foreach (var hidden in new[]
			{
				dam.NinaLeavingAnimation, dam.SynovoReactToNina, dam.synovoLadderArriveAnimation, dam.musicHolder, dam.birdChirping, dam.thirdScaler,
				dam.catByVent, dam.keyOnGround, dam.keyOnGroundSprite, dam.OpenVent, dam.LockedDoor, dam.chainOnDoor, dam.WindowOpen,
				dam.catAttackHazmatFail, dam.catAttackHazmatSuccess, dam.catIdleUnderBench, dam.cupFall,
			})
			{
				hidden.SetActive(false);
			}
			return dam;
		}

		[Fact]
		public void OnTheFirstVisitNinaLeavesAndSynovoIsGivenControlWhenHerLinesEnd()
		{
			DamSceneManager dam = null;
			// With no flag set, this is the first visit.
			var level = LabScene.Load("DamExterior", s => dam = Dam(s));
			// NinaLeftAtDam is already set at load, before any of her lines play.
			Assert.True(GameProgress.current.NinaLeftAtDam);
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.True(dam.NinaLeavingAnimation.activeSelf);
			Assert.True(level.Camera.GetComponent<Animator>().enabled);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "I'm off."));
			// The voice plays clip 20, the first line's dialogue number.
			Assert.Same(level.Voice.clips[20], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => dam.SynovoReactToNina.activeSelf));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Find a way in."));
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(dam.SynovoReactToNina.activeSelf);
			Assert.False(dam.NinaLeavingAnimation.activeSelf);
			Assert.False(level.Camera.GetComponent<Animator>().enabled);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			// The subtitle is cleared once the lines are over.
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ClimbingTheLadderBringsSynovoToTheDamDoorOnWoodenSteps()
		{
			DamSceneManager dam = null;
			WalkOverAnimateAndSpeak ladder = null;
			var level = LabScene.Load("DamExterior", s =>
			{
				GameProgress.current.NinaLeftAtDam = true;
				dam = Dam(s);
				ladder = LabScene.WalkOver(s, "Ladder", "WalkOverAndAnimate", new Vector3(-100f, 40f, -5f), "DamLadderStart", dam.gameObject);
			});
			// Before the climb the camera is at the ladder end of the outside; after it, the
			// camera is at z = 134, facing the door.
			Assert.Equal(new Vector3(-34.6f, 57f, -75f), level.Camera.transform.position);
			Assert.True(level.Clicks.enabled);

			level.Click(ladder.gameObject);
			// The arrival hides the player during the ladder animation and starts the music and
			// birds. It switches the footsteps to wood and swaps secondScaler for thirdScaler.
			Assert.True(level.RunUntil(() => GameProgress.current.ArrivedAtDamDoor));
			Assert.False(level.Player.activeSelf);
			Assert.True(dam.synovoLadderArriveAnimation.activeSelf);
			Assert.True(dam.musicHolder.activeSelf);
			Assert.True(dam.birdChirping.activeSelf);
			Assert.Same(dam.footSteps.GetComponent<FootStepsSFX>().woodSteps, dam.footSteps.GetComponent<AudioSource>().clip);
			Assert.Equal(new Vector3(-33f, 57f, 134f), level.Camera.transform.position);
			Assert.Equal(new Vector3(59.49f, -22.93f, 33.7f), level.Player.transform.position);
			Assert.True(dam.thirdScaler.activeSelf);
			Assert.False(dam.secondScaler.activeSelf);

			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(dam.synovoLadderArriveAnimation.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}

		// At the door, as the flags leave it: Synovo climbed the ladder and the cat is off the wall. The camera looks at the
		// door from z = 134, so the door's things stand beyond it.
		private static LevelScene AtTheDoor(System.Action<LevelScene, DamSceneManager> add)
		{
			var level = LabScene.Load("DamExterior", s =>
			{
				GameProgress.current.NinaLeftAtDam = true;
				GameProgress.current.ArrivedAtDamDoor = true;
				GameProgress.current.catMovedOffWall = true;
				add(s, Dam(s));
			});
			// It returns only once clicks are on, so each test starts with the player free to act.
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			return level;
		}

		[Fact]
		public void TheDamKeyUnlocksTheVentAndGivesThePadlockWhichGoesOnTheDoor()
		{
			DamSceneManager dam = null;
			WalkOverAnimateAndSpeak ventLock = null, doorKnob = null;
			var level = AtTheDoor((s, d) =>
			{
				dam = d;
				// The dam key is set as owned; Hold then finds it missing from the slots and puts
				// it in.
				GameProgress.current.hasDamKey = true;
				ventLock = LabScene.WalkOver(s, "VentLock", "VentLock", new Vector3(60f, 40f, 140f), "TakePadlock", dam.gameObject);
				// Parented under LockedVent, the lock disappears with it once the vent is open.
				ventLock.transform.SetParent(dam.LockedVent.transform, true);
				doorKnob = LabScene.WalkOver(s, "DoorKnob", "DoorKnob", new Vector3(-60f, 40f, 140f), "LockDoor", dam.gameObject);
				doorKnob.transform.SetParent(dam.UnLockedDoor.transform, true);
			});
			Assert.True(dam.catByVent.activeSelf);
			Assert.False(dam.catOnPlant.activeSelf);
			Assert.False(dam.keyOnGround.activeSelf);

			LabScene.Hold(level, "DamKey");
			level.Click(ventLock.gameObject);
			// Using the key opens the vent and swaps the key for the padlock, both in the flags
			// and in the slots. The new state is also written to the saved progress.
			Assert.True(level.RunUntil(() => GameProgress.current.ventUnLocked));
			Assert.True(dam.OpenVent.activeSelf);
			Assert.False(dam.LockedVent.activeSelf);
			Assert.False(GameProgress.current.hasDamKey);
			Assert.True(GameProgress.current.hasPadlock);
			Assert.Contains(level.Slots, slot => slot.inUse && slot.currentItem == "Padlock");
			Assert.DoesNotContain(level.Slots, slot => slot.inUse && slot.currentItem == "DamKey");
			Assert.True(level.Saved().ventUnLocked);
			Assert.True(level.Clicks.enabled);

			EngineHost.RunFor(0.5f);
			LabScene.Hold(level, "Padlock");
			level.Click(doorKnob.gameObject);
			// The padlock on the door knob locks the door: LockedDoor replaces UnLockedDoor, and
			// the padlock leaves the inventory.
			Assert.True(level.RunUntil(() => GameProgress.current.lockOnDoor));
			Assert.True(dam.LockedDoor.activeSelf);
			Assert.False(dam.UnLockedDoor.activeSelf);
			Assert.False(GameProgress.current.hasPadlock);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse && slot.currentItem == "Padlock");
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WithTheDoorLockedTheCatLetInThroughTheVentOpensTheWindowThroughWhichSynovoClimbsIn()
		{
			DamSceneManager dam = null;
			WalkOverAnimateAndSpeak window = null;
			var level = AtTheDoor((s, d) =>
			{
				dam = d;
				// With the vent unlocked and the door locked, the cat's attack can succeed.
				GameProgress.current.ventUnLocked = true;
				GameProgress.current.lockOnDoor = true;
				window = LabScene.WalkOver(s, "Window", "WalkOverAndAnimate", new Vector3(-60f, 60f, 140f), "ClimbInDamWindow", dam.gameObject);
				window.transform.SetParent(dam.WindowOpen.transform, true);
			});
			Assert.True(dam.OpenVent.activeSelf);
			Assert.True(dam.LockedDoor.activeSelf);
			Assert.True(dam.chainOnDoor.activeSelf);

			level.Click(dam.OpenVent);
			Assert.True(level.RunUntil(() => dam.synovoOpenVentAnimation2.activeSelf));
			Assert.True(level.RunUntil(() => dam.catAttackHazmatFail.activeSelf));
			Assert.True(level.RunUntil(() => dam.cupFall.activeSelf));
			Assert.True(level.RunUntil(() => dam.catAttackHazmatSuccess.activeSelf));
			Assert.False(dam.OpenVent.activeSelf);
			Assert.True(level.RunUntil(() => GameProgress.current.windowOpen));
			Assert.True(dam.WindowOpen.activeSelf);
			Assert.False(dam.WindowDescriber.activeSelf);
			Assert.True(dam.catIdleUnderBench.activeSelf);
			Assert.Equal("The window!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[13], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Equal(string.Empty, level.Subtitle.text);

			// Climbing through the window loads the Canteen and records DamExterior as the last
			// level.
			level.Click(window.gameObject);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("Canteen", GameProgress.current.LevelToLoad);
			Assert.Equal("DamExterior", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WithTheDoorUnlockedTheCatIsLetInOnceAndThrownOutAndTheVentNextOpensTheShortWay()
		{
			DamSceneManager dam = null;
			var level = AtTheDoor((s, d) =>
			{
				dam = d;
				// Only the vent is unlocked. The door stays open, so the cat gets in and is thrown
				// out.
				GameProgress.current.ventUnLocked = true;
			});

			level.Click(dam.OpenVent);
			Assert.True(level.RunUntil(() => dam.catAttackHazmatFail.activeSelf));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "The cat got out again."));
			Assert.Same(level.Voice.clips[22], level.Voice.talk.clip);
			Assert.True(dam.catByVent.activeSelf);
			Assert.True(dam.hazmatIdle.activeSelf);
			Assert.False(dam.catAttackHazmatFail.activeSelf);
			Assert.True(level.RunUntil(() => GameProgress.current.catLetInOnce));
			Assert.True(level.Clicks.enabled);
			Assert.False(GameProgress.current.windowOpen);
			Assert.False(dam.WindowOpen.activeSelf);
			// ventOpenTriggered falls back to false and the door plays DoorClose, which readies
			// the vent for another opening.
			Assert.True(level.RunUntil(() => !dam.ventOpenTriggered));
			Assert.Equal("DoorClose", dam.doorAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

			level.Click(dam.OpenVent);
			// The second opening plays the short way, A, and not B.
			Assert.True(level.RunUntil(() => dam.synovoOpenVentAnimation.activeSelf));
			Assert.False(dam.synovoOpenVentAnimation2.activeSelf);
			Assert.True(level.RunUntil(() => dam.ventOpenTriggered));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackAtTheDoorAfterTheCatGotInTheVentIsShutTheDoorLockedAndTheWindowOpen()
		{
			DamSceneManager dam = null;
			var level = AtTheDoor((s, d) =>
			{
				dam = d;
				GameProgress.current.ventUnLocked = true;
				GameProgress.current.lockOnDoor = true;
				GameProgress.current.windowOpen = true;
			});
			// With all three flags set, the vent is shut and has no hotspot. The door is locked
			// and chained, the hazmat man is gone, and the window is already open with its clip
			// set to WindowOpened.
			Assert.False(dam.OpenVent.activeSelf);
			Assert.False(dam.LockedVent.activeSelf);
			Assert.False(dam.ventHotSpot.activeSelf);
			Assert.True(dam.LockedDoor.activeSelf);
			Assert.True(dam.chainOnDoor.activeSelf);
			Assert.False(dam.UnLockedDoor.activeSelf);
			Assert.True(dam.catByVent.activeSelf);
			Assert.False(dam.catOnPlant.activeSelf);
			Assert.False(dam.hazmatIdle.activeSelf);
			Assert.True(dam.WindowOpen.activeSelf);
			Assert.False(dam.WindowDescriber.activeSelf);
			Assert.Equal("WindowOpened", dam.windowAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.Equal(new Vector3(56.8f, -27.7f, 153.9f), dam.window.transform.position);
			Assert.False(dam.keyOnGround.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheMaskScaresTheCatOffTheWallToTheVentUncoveringTheKey()
		{
			DamSceneManager dam = null;
			WalkOverAnimateAndSpeak cat = null;
			var level = LabScene.Load("DamExterior", s =>
			{
				GameProgress.current.NinaLeftAtDam = true;
				GameProgress.current.ArrivedAtDamDoor = true;
				dam = Dam(s);
				// The cat is placed on the plant, and its walk-over plays ScareCat on arrival.
				cat = LabScene.WalkOver(s, "CatOnPlant", "Cat", new Vector3(-60f, 40f, 140f), "ScareCat", dam.gameObject);
				cat.transform.SetParent(dam.catOnPlant.transform, true);
				// Synovo's remark after the scare hands him back.
				var remark = new GameObject("ScaredCatRemark").AddComponent<CustomDialogueHolder>();
				remark.textDisplayBox = s.Subtitle.gameObject;
				remark.dialogueHolder = s.Voice.gameObject;
				remark.englishLine1 = "Something dropped.";
				remark.Line1Timer = 2f;
				remark.playOnActivate = true;
				remark.FreePlayerAfterwards = true;
				remark.walkOverAnimateObjectToFree = cat.gameObject;
				remark.gameObject.SetActive(false);
				// After the scare, the cat's walk-over shows the cat by the vent, the key and the
				// remark, and hides the plant.
				cat.objectsToActivateAfter = new[] { dam.catByVent, dam.keyOnGround, dam.keyOnGroundSprite, remark.gameObject };
				cat.objectsToHideAfter = new[] { cat.transform.parent.gameObject };
			});
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.True(dam.catOnPlant.activeSelf);

			LabScene.Hold(level, "Mask");
			level.Click(cat.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.catMovedOffWall));
			Assert.False(dam.catOnPlant.activeSelf);
			Assert.True(dam.catByVent.activeSelf);
			Assert.True(dam.keyOnGround.activeSelf);
			// While the remark plays, clicks stay off. Its FreePlayerAfterwards releases the cat
			// walk-over, which gives clicks and the player back.
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Something dropped."));
			Assert.False(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.True(level.Player.activeSelf);
			Assert.False(level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
