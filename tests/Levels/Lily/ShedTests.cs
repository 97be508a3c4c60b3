/*
 * Loads Lily's shed through LilyScene and checks how ShedLilySceneManager, the machine, its door
 * and Dougal react to the save flags and to Lily's clicks. Shed takes the flags as an action and
 * runs it inside the scene setup before building anything else. It then builds the manager, the
 * machine with its teddy throw and follow-up line, and the door manager. It also builds Dougal
 * with the note animation. ComeBack reloads the same scene so a test can change flags and check
 * the shed as it is set up again. The tests cover the first visit, the layout from flags, throwing
 * the teddy in and giving Dougal the note.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class ShedTests : GameTest
	{
		/// <summary>
		/// The machine's line once the teddy is used; two tests check that it comes with line
		/// number 17.
		/// </summary>
		private const string LeaveANote = "Before I go, I should leave a note somewhere so Dad knows where I went...";

		/// <summary>
		/// Stored so the setup lambda calls the same flags action whenever that setup runs.
		/// </summary>
		private Action _flags;
		private ShedLilySceneManager _shed;
		private MachineDoor _door;
		private WalkOverAnimateAndSpeak _machine, _dougal;
		private GameObject _dadWhereAreYou, _noteWithDougal, _noteWithoutDougal, _settle, _noteIdle, _idleRight, _idleLeft;
		private GameObject _shelfBreak, _machineReady, _teddy, _bearEffects, _throwBear, _attachNote, _settleAnimation, _doorAnimation;

		// The shed as Lily finds it; the flags are set before the scene starts, as the save has them.
		private LevelScene Shed(Action flags)
		{
			_flags = flags;
			return LilyScene.Load("ShedInteriorLily", s =>
			{
				// The flags run first, before any of the shed's objects exist, as a save would
				// have them at load.
				_flags();
				_shed = new GameObject("SceneManager").AddComponent<ShedLilySceneManager>();
				_shed.myPlayer = s.Player;
				_shed.textDisplayBox = s.Subtitle.gameObject;
				_shed.dialogeHolder = s.Voice.gameObject;
				_shed.afterTalkPosition = new Vector3(-60f, -20f, -5f);
				_shed.englishLine1 = "Dad? Where are you?";
				// Inactive until the first visit plays Lily calling from the door.
				_shed.lilyDadWhereAreYou = _dadWhereAreYou = LilyScene.Inactive("LilyDadWhereAreYou");
				_shed.noteWithDougal = _noteWithDougal = LilyScene.Inactive("NoteWithDougal");
				// Active from the start while NoteWithDougal starts inactive; the tests expect the
				// flags to decide which one shows.
				_shed.noteWithoutDougal = _noteWithoutDougal = new GameObject("NoteWithoutDougal");
				_shed.DougalSettle = _settle = new GameObject("DougalSettle");
				_shed.DougalNoteIdle = _noteIdle = LilyScene.Inactive("DougalNoteIdle");
				_shed.DougalIdleRight = _idleRight = LilyScene.Inactive("DougalIdleRight");
				_shed.DougalIdleLeft = _idleLeft = LilyScene.Inactive("DougalIdleLeft");
				_shed.shelfBreak = _shelfBreak = LilyScene.Animation("ShelfBreak", "ShelfBreak");
				// Active but not playing by default; the tests expect it to play only when
				// brokeShelves is set.
				_shelfBreak.SetActive(true);
				_settleAnimation = LilyScene.Animation("Settle", "Settle");
				// DougalSettle gets the clip that the teddy test expects to play after the throw.
				_settle.AddComponent<DougalSettle>().Settle = _settleAnimation;

				var machine = LevelScene.Thing("ShedMachine", "LilyShedMachine", new Vector3(70f, 20f, -5f), new Vector3(30f, 40f, 10f));
				var says = machine.AddComponent<Sentence>();
				says.textDisplayBox = s.Subtitle.gameObject;
				says.dialogueHolder = s.Voice.gameObject;
				// The machine says this until the teddy is used; after that, the tests expect its
				// Sentence to carry LeaveANote.
				says.englishLine1 = "It's Dad's machine.";
				says.line1Timer = 2f;
				_machine = machine.AddComponent<WalkOverAnimateAndSpeak>();
				_machine.myPlayer = s.Player;
				_machine.textDisplayBox = s.Subtitle.gameObject;
				_machine.inventoryManager = s.Inventory.gameObject;
				_machine.Case = "LilyShedMachine";
				// A two-second throw clip, with the player placed from x 61.5 to 55 around it.
				_machine.secondAnimationGameObject = _throwBear = LilyScene.Animation("ThrowBear", "ThrowBear", 2f);
				_machine.secondAnimationPlayerStartPosition = new Vector3(61.5f, -2.3f, -107f);
				_machine.secondAnimationPlayerEndPosition = new Vector3(55f, -2.3f, -107f);
				_machine.teddyBearMachineEffects = LilyScene.Inactive("TeddyBearMachineEffects");
				_machine.dougalManager = _settle;
				_machine.noteWithDougal = _noteWithDougal;
				_machine.noteWithoutDougal = _noteWithoutDougal;
				var afterwards = new GameObject("TeddyLines").AddComponent<CustomDialogueHolder>();
				afterwards.textDisplayBox = s.Subtitle.gameObject;
				afterwards.dialogueHolder = s.Voice.gameObject;
				// Starts 12 s after it is set going. Its one line uses voice clip 16, which the
				// teddy test checks. FreePlayerAfterwards and walkOverAnimateObjectToFree give
				// control back at the end.
				afterwards.delayStart = 12f;
				afterwards.englishLine1 = "It works!";
				afterwards.Line1Timer = 2f;
				afterwards.Line1DialogueNumber = 16;
				afterwards.FreePlayerAfterwards = true;
				afterwards.walkOverAnimateObjectToFree = machine;
				_machine.customSentenceHolder = afterwards.gameObject;

				_door = new GameObject("ShedMachineManager").AddComponent<MachineDoor>();
				_door.machineUnTested = machine;
				_door.MachineReady = _machineReady = LilyScene.Inactive("MachineReady");
				_door.teddyBear = _teddy = LilyScene.Inactive("TeddyInMachine");
				_door.bearEffectsAnimation = _bearEffects = LilyScene.Animation("BearEffects", "Machine_BearFX");
				_door.MachineDoorAnimation = _doorAnimation = LilyScene.Animation("MachineDoor", "ShedMachineDoorClose");
				// The object is active but its renderer is off, so the door stays unseen until it
				// closes; the teddy test expects it shown by then.
				_doorAnimation.GetComponent<MeshRenderer>().enabled = false;
				_doorAnimation.SetActive(true);
				_door.cameraShake = s.Camera;
				s.Camera.AddComponent<CustomCameraShake>();
				// The machine and the scene manager both point at this same door manager.
				_machine.MachineDoorManager = _door.gameObject;
				_shed.shedMachineManager = _door.gameObject;

				var dougal = LevelScene.Thing("ShedDougal", "ShedDougal", new Vector3(-110f, -30f, -5f), new Vector3(30f, 30f, 10f));
				dougal.AddComponent<Sentence>().englishLine1 = "Dougal's keeping an eye on things.";
				_dougal = dougal.AddComponent<WalkOverAnimateAndSpeak>();
				_dougal.myPlayer = s.Player;
				_dougal.desiredPlayerLocation = new Vector3(-85f, -30f, -5f);
				_dougal.textDisplayBox = s.Subtitle.gameObject;
				_dougal.inventoryManager = s.Inventory.gameObject;
				_dougal.objectToAnimate = _attachNote = LilyScene.Animation("AttachNote", "AttachNote", 2f);
				_dougal.Case = "DougalWithNote";
				// Case DougalWithNote with removeInventoryItem, so the note leaves the inventory
				// once the attach clip is finished.
				_dougal.removeInventoryItem = true;
			});
		}

		private void ComeBack()
		{
			// The scene is reloaded directly through SceneManager. Three frames then pass so it
			// has started before the asserts.
			SceneManager.LoadScene("ShedInteriorLily");
			EngineHost.RunFrames(3);
		}

		[Fact]
		public void OnHerFirstVisitLilyCallsForDadFromTheDoorThenWalksInAndTheShedRemembersHerVisit()
		{
			// No flags means the first visit: Lily stays hidden while the door clip and voice clip
			// 0 play, with clicks off.
			var level = Shed(() => { });
			Assert.False(level.Player.activeSelf);
			Assert.True(_dadWhereAreYou.activeSelf);
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);

			EngineHost.RunFor(1f);
			Assert.Equal("Dad? Where are you?", level.Subtitle.text);
			// At 4.7 s in total, Lily is back at afterTalkPosition and LilyHasVisitedShed is set,
			// so the reload below skips the call from the door.
			EngineHost.RunFor(3.7f);
			Assert.True(level.Player.activeSelf);
			Assert.Equal(_shed.afterTalkPosition, level.Player.transform.position);
			Assert.False(_dadWhereAreYou.activeSelf);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Equal("Idle_DownRightWithGear", level.Clip);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.False(level.Walker.frozen);
			Assert.True(GameProgress.current.LilyHasVisitedShed);
			Assert.False(_noteWithDougal.activeSelf);
			Assert.True(_settle.activeSelf);

			ComeBack();
			Assert.True(level.Player.activeSelf);
			Assert.False(_dadWhereAreYou.activeSelf);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void DougalAndTheNoteAreWhereTheTeddyAndTheNoteLeftThemAndTheShelvesStayBroken()
		{
			Shed(() =>
			{
				GameProgress.current.LilyHasVisitedShed = true;
				GameProgress.current.usedTeddy = true;
			});
			// With usedTeddy, the note is shown with Dougal, he idles right, and the machine
			// carries the leave-a-note line.
			Assert.True(_noteWithDougal.activeSelf);
			Assert.False(_noteWithoutDougal.activeSelf);
			Assert.True(_idleRight.activeSelf);
			Assert.Equal(LeaveANote, _machine.GetComponent<Sentence>().line1);
			Assert.Equal(17, _machine.GetComponent<Sentence>().normalLineNumber);
			Assert.False(_machineReady.activeSelf);
			Assert.False(_shelfBreak.GetComponent<tk2dSpriteAnimator>().Playing);

			// These flags are set on the live progress, not through Shed, and show up on ComeBack.
			// The note is gone, Dougal idles left and the shelves play.
			GameProgress.current.gotNote = true;
			GameProgress.current.brokeShelves = true;
			ComeBack();
			Assert.False(_noteWithDougal.activeSelf);
			Assert.False(_noteWithoutDougal.activeSelf);
			Assert.False(_settle.activeSelf);
			Assert.False(_idleRight.activeSelf);
			Assert.True(_idleLeft.activeSelf);
			Assert.True(_shelfBreak.GetComponent<tk2dSpriteAnimator>().Playing);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheTeddyOnTheMachineIsThrownInAndSentAwaySoLilyKnowsItWorksAndThinksOfLeavingANote()
		{
			var level = Shed(() =>
			{
				GameProgress.current.LilyHasVisitedShed = true;
				GameProgress.current.lilyTestedShedMachine = true;
				GameProgress.current.gotTeddy = true;
			});
			LilyScene.Take(level, "Teddy");
			Assert.Equal("Teddy", level.Cursor.currentItem);

			level.Click(_machine.gameObject);
			// The throw starts with Lily at the second animation's start position and her own
			// sprite hidden. The teddy is already spent from flags and slots.
			Assert.True(level.RunUntil(() => _throwBear.activeSelf));
			Assert.Equal(new Vector3(61.5f, -2.3f, -107f), level.Player.transform.position);
			Assert.False(level.PlayerAnimation.GetComponent<MeshRenderer>().enabled);
			Assert.True(_machine.teddyBearMachineEffects.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(GameProgress.current.usedTeddy);
			Assert.False(GameProgress.current.gotTeddy);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);

			Assert.True(level.FinishClip(_throwBear.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(_noteWithDougal.activeSelf);
			Assert.False(_noteWithoutDougal.activeSelf);
			// After the throw clip: the teddy and the settle show by 1.6 s, the bear effects by
			// 2.6 s and the closing door by 4.1 s. By 9.1 s the teddy and effects are gone, the
			// door is opening and the machine's line has changed.
			EngineHost.RunFor(1.6f);
			Assert.True(_teddy.activeSelf);
			Assert.True(_settleAnimation.GetComponent<tk2dSpriteAnimator>().Playing);
			EngineHost.RunFor(1f);
			Assert.Equal("Machine_BearFX", _bearEffects.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			EngineHost.RunFor(1.5f);
			Assert.True(_doorAnimation.GetComponent<MeshRenderer>().enabled);
			Assert.Equal("ShedMachineDoorClose", _doorAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			EngineHost.RunFor(5f);
			Assert.False(_teddy.activeSelf);
			Assert.False(_bearEffects.activeSelf);
			Assert.Equal("ShedMachineDoorOpen", _doorAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			var machineSays = _machine.GetComponent<Sentence>();
			Assert.Equal(LeaveANote, machineSays.line1);
			Assert.Equal(17, machineSays.normalLineNumber);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "It works!"));
			Assert.Same(level.Voice.clips[16], level.Voice.talk.clip);
			// Control returns only after the 'It works!' line, with the throw object hidden and
			// Lily's sprite back.
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.False(_throwBear.activeSelf);
			Assert.True(level.PlayerAnimation.GetComponent<MeshRenderer>().enabled);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheNoteGivenToDougalIsUsedUpAndNextTimeInTheShedTheMachineIsReadyForLily()
		{
			var level = Shed(() =>
			{
				GameProgress.current.LilyHasVisitedShed = true;
				GameProgress.current.usedTeddy = true;
				GameProgress.current.gotNote = true;
			});
			LilyScene.Take(level, "Note");
			Assert.True(level.Cursor.holdingItem);

			level.Click(_dougal.gameObject);
			// Lily is walked to desiredPlayerLocation before the attach clip plays.
			Assert.True(level.RunUntil(() => _attachNote.activeSelf));
			Assert.Equal(_dougal.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(level.FinishClip(_attachNote.GetComponent<tk2dSpriteAnimator>()));
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(GameProgress.current.usedNote);
			Assert.False(GameProgress.current.gotNote);
			Assert.True(level.Saved().usedNote);
			Assert.True(level.Clicks.enabled);
			// The machine is not ready on this visit. Only the reload with usedNote shows
			// MachineReady and hides the untested machine.
			Assert.False(_machineReady.activeSelf);

			ComeBack();
			Assert.True(_noteIdle.activeSelf);
			Assert.False(_settle.activeSelf);
			Assert.False(_idleLeft.activeSelf);
			Assert.False(_noteWithDougal.activeSelf);
			Assert.False(_noteWithoutDougal.activeSelf);
			Assert.True(_machineReady.activeSelf);
			Assert.False(_machine.gameObject.activeSelf);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
