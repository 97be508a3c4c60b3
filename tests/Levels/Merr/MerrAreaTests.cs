/*
 * Tests for the Merr area that build its scene manager by hand, with Synovo as the player, an
 * inactive Lily walker, subtitles, voice, sounds, inventory and three level loaders, then check
 * what the manager does on start and as frames run. Each test sets GameProgress flags and its own
 * animations or triggers inside the Load callback, so the state right after Load already shows the
 * manager's reaction to them. The merr and lily fields are filled by each Load and read by the
 * test that called it. The tests cover the first meeting, the second visit, coming back down from
 * the monster, the glove and portal ending, and the cargo-bay bridge.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	public class MerrAreaTests : GameTest
	{
		/// <summary>
		/// The manager built by the last Load; tests set and read its fields directly.
		/// </summary>
		private MerrAreaSceneManager merr;
		/// <summary>
		/// Lily's walker, inactive at the start; tests expect it switched on once she and Synovo
		/// are together or she takes control.
		/// </summary>
		private GameObject lily;

		// The Merr area as its scene holds it: the manager with Synovo, Lily, the lines, the loaders and its pieces.
		private LevelScene Load(Action<LevelScene> addObjects = null)
		{
			// Field assignments come before addObjects, so a test can replace any of them, as the
			// bridge test does with loseLilyTrigger, before Fill runs.
			return LevelScene.Load("MerrArea", s =>
			{
				Staging(s);
				lily = Walker("Lily", new Vector3(-100f, 0f, -5f));
				lily.SetActive(false);
				merr = new GameObject("SceneManager").AddComponent<MerrAreaSceneManager>();
				merr.player = s.Player;
				merr.lily = lily;
				merr.subtitle = s.Subtitle.gameObject;
				merr.dialogueHolder = s.Voice.gameObject;
				merr.sfxHolder = Sounds();
				merr.inventoryManager = s.Inventory.gameObject;
				merr.inventoryBackground = s.Inventory.InventoryBackground;
				// A single camera; the assertions on camera position read s.Camera, the same
				// object.
				merr.cams = new[] { s.Camera };
				// lines stays 26 nulls beside the 26 English lines; the two arrays keep the same
				// length.
				merr.lines = new string[26];
				merr.englishLines = Lines(26);
				// Three loaders; the tests expect Shrine, EndingCutScene or Menu to load, and the
				// shrine entrance to point at ShrineLily later in the story.
				merr.levelLoader = Loader("LevelLoader", "Shrine");
				merr.EndSceneLoader = Loader("EndSceneLoader", "EndingCutScene");
				merr.shrineEntrance = Loader("ShrineEntrance", "Shrine");
				merr.shrineEntrance.AddComponent<Sentence>();
				if (addObjects != null)
				{
					addObjects(s);
				}
				// Runs after the test's callback, so whatever the test assigned is already in
				// place.
				Fill(merr);
			});
		}

		// The demo ends after the talk: back to the menu, Merr not met.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void MeetingMerrAtTheZoomTriggerPlaysTheirTalkSetsMetMerrAndLoadsTheNextLevel(bool demo)
		{
			// Captured from inside the callback so the test can assert on the same objects after
			// Load returns.
			GameObject react = null, merrTalking = null, synovoTalking = null;
			var level = Load(s =>
			{
				merr.DEMO = demo;
				merr.meetMerrPosition = new Vector3(120f, 0f, -5f);
				merr.synovoReactMerr = react = Anim("SynovoReactMerr", "ReactMerr", 3f);
				merr.merrFirstTalkingToSynovo = merrTalking = Anim("MerrFirstTalking", "SeeSynovo", 3f);
				merr.talkingSynovo = synovoTalking = Anim("TalkingSynovo", "Talk", 2f);
				merr.merrIdleFire = Inactive("MerrIdleFire");
				// The click at x 160 walks Synovo through this trigger at x 90, and its MeetMerr
				// case goes to the scene manager; the camera ends at desiredCameraPosition (60, 0,
				// -100).
				var zoom = Trigger("MeetMerrZoom", new Vector3(90f, 0f, 0f), new Vector3(10f, 200f, 200f)).AddComponent<CameraZoomChangeTrigger>();
				zoom.Case = "MeetMerr";
				zoom.sceneManager = merr.gameObject;
				zoom.Scaler = Inactive("Scaler");
				zoom.desiredCameraPosition = new Vector3(60f, 0f, -100f);
				zoom.desiredCameraSize = 80;
			});
			// With metMerr still false, the start leaves Merr idling by the fire and the second
			// camera trigger on.
			Assert.True(merr.merrIdleFire.activeSelf);
			Assert.True(merr.secondCameraTrigger.activeSelf);

			level.ClickAt(new Vector3(160f, 0f, 0f));
			// Synovo is switched off for the reaction once he is placed at meetMerrPosition; the
			// cursor is disabled for the scene.
			Assert.True(level.RunUntil(() => !level.Player.activeSelf));
			Assert.Equal(new Vector3(120f, 0f, -5f), level.Player.transform.position);
			Assert.Equal(new Vector3(60f, 0f, -100f), level.Camera.transform.position);
			Assert.True(react.activeSelf);
			Assert.Equal("ReactMerr", Clip(react));
			Assert.False(level.Cursor.enabled);

			Assert.True(level.RunUntil(() => merrTalking.activeSelf));
			// The meeting's voice clip is index 4 of the voice clips.
			Assert.Same(level.Voice.clips[4], level.Voice.talk.clip);
			Assert.True(merr.merrFirstMeetMusic.activeSelf);
			Assert.False(merr.merrIdleFire.activeSelf);
			Assert.Equal("SeeSynovo", Clip(merrTalking));
			// The talk runs through several lines; the longer waits (15 and 20 seconds) cover the
			// gaps between them.
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L25"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L10", 15f));
			Assert.True(synovoTalking.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Merrrrrr?"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L13", 20f));
			// metMerr is still false while the talk plays; only the end of the scene decides it.
			Assert.False(GameProgress.current.metMerr);

			// In the demo the camera moves to a fixed spot, control comes back and the Menu loads
			// with metMerr left false; otherwise Shrine loads with metMerr true and MerrArea
			// recorded as lastLevel.
			if (demo)
			{
				Assert.True(level.RunUntil(() => level.Camera.transform.position == new Vector3(-629f, 57f, 16.8f), 10f));
				Assert.True(level.Cursor.enabled);
				Assert.False(level.Cursor.HideCursor);
				Assert.True(level.RunUntil(() => Application.loadedLevelName == "Menu", 25f));
				Assert.False(GameProgress.current.metMerr);
			}
			else
			{
				Assert.True(level.RunUntil(() => Loading("Shrine"), 20f));
				Assert.True(GameProgress.current.metMerr);
				Assert.Equal("MerrArea", GameProgress.current.lastLevel);
			}
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void OnTheSecondVisitMerrTalksSaysFollowAndRunsIntoTheShrineThenSynovoMayFollow()
		{
			GameObject talking = null, follow = null, runningIn = null;
			var level = Load(s =>
			{
				// With metMerr already true, the start plays the second talk instead of the first
				// meeting.
				GameProgress.current.metMerr = true;
				merr.merrSecondTalkingSynovo = talking = Anim("MerrSecondTalking", "TalkingToSynovo", 36f);
				merr.merrSayingFollow = follow = Anim("MerrSayingFollow", "MerrSayFollow", 2f);
				merr.merrRunningInside = runningIn = Anim("MerrRunningInside", "EnterShrine", 2f);
				merr.synovoTalkingToMerr2 = Anim("SynovoTalkingToMerr", "Talk", 4f);
				merr.barriersForMerrMeeting = new[] { Inactive("Barrier") };
			});
			Assert.True(talking.activeSelf);
			Assert.Equal("TalkingToSynovo", Clip(talking));
			Assert.True(merr.barriersForMerrMeeting[0].activeSelf);
			// The start places Synovo at (14, -4, 196), plays voice clip 1 with subtitle L0, turns
			// clicks off and hides the second camera trigger.
			Assert.Equal(new Vector3(14f, -4f, 196f), level.Player.transform.position);
			Assert.Same(level.Voice.clips[1], level.Voice.talk.clip);
			Assert.Equal("L0", level.Subtitle.text);
			Assert.False(level.Clicks.enabled);
			Assert.False(merr.secondCameraTrigger.activeSelf);

			// The 36-second talk reaches L6 within 40 seconds; then the follow, running-in and
			// shrine-entry pieces each take over from the one before.
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L6", 40f));
			Assert.True(level.RunUntil(() => follow.activeSelf));
			Assert.False(talking.activeSelf);
			Assert.True(level.RunUntil(() => runningIn.activeSelf));
			Assert.True(level.RunUntil(() => merr.enterShrine.activeSelf));
			Assert.False(runningIn.activeSelf);
			Assert.True(merr.eyesAppear.activeSelf);
			// After Merr enters the shrine, clicks, walking and the cursor are all given back.
			Assert.True(level.Clicks.enabled);
			Assert.True(level.Walker.enabled);
			Assert.False(level.Walker.frozen);
			Assert.False(level.Walker.inputFrozen);
			Assert.False(level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Back down from the fog monster with Lily: the shrine now leads to ShrineLily, and Synovo walking into
		// the "SeeMerrLeave" zoom trigger is led to watch Merr leave, his control taken.
		[Fact]
		public void DownFromTheMonsterTheShrineLeadsToShrineLilyAndTheSeeMerrLeaveTriggerLeadsSynovoToWatch()
		{
			var level = Load(s =>
			{
				// Reunited after the monster: the shrine entrance is retargeted to ShrineLily and
				// switched off, the bridge and bumper pieces are on and the first zoom trigger
				// off.
				GameProgress.current.metMerr = true;
				GameProgress.current.goingAfterMerr = true;
				GameProgress.current.SynovoAndLilyReunited = true;
				merr.seeMerrPosition = new Vector3(470f, 0f, 120f);
				merr.seeingMerrTrigger = Trigger("SeeingMerrTrigger", new Vector3(440f, 0f, 100f), new Vector3(10f, 200f, 200f));
				// Inactive at the start; the walk to x 450 passes it at x 440 and the test expects
				// it to fire.
				merr.seeingMerrTrigger.SetActive(false);
				var zoom = merr.seeingMerrTrigger.AddComponent<CameraZoomChangeTrigger>();
				zoom.Case = "SeeMerrLeave";
				zoom.sceneManager = merr.gameObject;
				zoom.Scaler = Inactive("Scaler");
				zoom.desiredCameraPosition = new Vector3(450f, 57f, 150f);
				zoom.desiredCameraSize = 90;
			});
			Assert.Equal("ShrineLily", merr.shrineEntrance.GetComponent<BigWorldLevelLoader>().level);
			Assert.False(merr.shrineEntrance.activeSelf);
			Assert.True(merr.loseLilyTrigger.activeSelf);
			Assert.True(merr.bumperAfterMonster.activeSelf);
			Assert.False(merr.firstZoomTrigger.activeSelf);
			Assert.True(lily.activeSelf);
			// The start puts Synovo at (400, -2.98, 102.3) and the camera at (421, 57, 132).
			Assert.Equal(new Vector3(400f, -2.98f, 102.3f), level.Player.transform.position);
			Assert.Equal(new Vector3(421f, 57f, 132f), level.Camera.transform.position);
			Assert.True(level.Clicks.enabled);

			level.Walker.SetDistinationWithoutRay(new Vector3(450f, 0f, 100f));
			// Entering the trigger disables clicks and walking, hides the cursor and moves the
			// camera; Synovo then walks up-left to within 1 unit of seeMerrPosition.
			Assert.True(level.RunUntil(() => !level.Clicks.enabled));
			Assert.Equal(new Vector3(450f, 57f, 150f), level.Camera.transform.position);
			Assert.Equal("Walk_UpLeft", level.Clip);
			Assert.False(level.Walker.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.True(level.RunUntil(() => Vector3.Distance(level.Player.transform.position, merr.seeMerrPosition) < 1f));
			Assert.Empty(EngineHost.Exceptions);
		}

		// Falling from the cliff the first time: Synovo lies there, Lily drops beside him and the monster reacts.
		[Fact]
		public void DownFromTheMonsterTheFirstTimeLilyFallsFromTheCliffBesideSynovo()
		{
			var level = Load(s =>
			{
				// goingAfterMerr without SynovoAndLilyReunited is the first time down: Synovo lies
				// after the fall and the player object is off while Lily falls and the monster
				// reacts.
				GameProgress.current.metMerr = true;
				GameProgress.current.goingAfterMerr = true;
			});
			Assert.True(merr.synovoIdleAfterFall.activeSelf);
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => merr.lilyFallFromCliff.activeSelf));
			Assert.True(level.RunUntil(() => merr.monsterReactToLilyLand.activeSelf));
			Assert.False(merr.monsterIdle.activeSelf);
			// The flag is still false while the fall plays; the camera settles on the same spot
			// the reunited start uses.
			Assert.False(GameProgress.current.SynovoAndLilyReunited);
			Assert.True(level.RunUntil(() => level.Camera.transform.position == new Vector3(421f, 57f, 132f), 25f));
			Assert.Empty(EngineHost.Exceptions);
		}

		// Back with Nina's glove: Lily takes over; the glove opens the portal over the monster, and the monster
		// squeezing through it ends the level.
		[Fact]
		public void WithTheGloveLilyTakesOverAndThePortalSheOpensLetsTheMonsterSqueezeThroughToTheEnd()
		{
			WalkOverAnimateAndSpeak portal = null;
			GameObject opening = null;
			var level = Load(s =>
			{
				// With the glove, the start sets MonsterBridgeBroke, makes Lily the clicked walker
				// and gives her the Lily cursor, her hot spots, the portal and the glove in the
				// first slot.
				GameProgress.current.metMerr = true;
				GameProgress.current.goingAfterMerr = true;
				GameProgress.current.gotLilyGlove = true;
				// The camera's current position, set before the manager reads it.
				merr.CameraFromShrineWithGlove = s.Camera.transform.position;
				merr.lilyCursor = new Texture2D(32, 32);
				merr.thingsToEnableWhenLilyTakesControl = new[] { Inactive("LilyHotSpots") };
				merr.portal = LevelScene.Thing("Portal", "PortalSpot", new Vector3(-120f, 20f, -5f), new Vector3(30f, 30f, 10f));
				merr.portal.AddComponent<Sentence>();
				portal = merr.portal.AddComponent<WalkOverAnimateAndSpeak>();
				portal.myPlayer = lily;
				portal.desiredPlayerLocation = new Vector3(-90f, 0f, -5f);
				portal.textDisplayBox = s.Subtitle.gameObject;
				portal.animationToPlayOnArrival = "OpenPortal";
				portal.objectsToActivateAfter = new[] { opening = Anim("PortalOpening", "PortalOpen", 2f) };
				// At the end of the opening animation the manager gets "OpenPortal", which the
				// test expects to set portalOverMonsterOpen and bring on the squeeze.
				var opened = opening.AddComponent<AnimationEndAction>();
				opened.messageReceiver = merr.gameObject;
				opened.messageToSend = "OpenPortal";
				opening.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				merr.monsterSqueeze = Anim("MonsterSqueeze", "Squeeze", 3f);
				// At the end of the squeeze the manager gets "Squeeze"; the test expects
				// EndingCutScene to load then.
				var squeezed = merr.monsterSqueeze.AddComponent<AnimationEndAction>();
				squeezed.messageReceiver = merr.gameObject;
				squeezed.messageToSend = "Squeeze";
				merr.monsterSqueeze.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				// Off until Lily takes control; the start switches it on.
				merr.portal.SetActive(false);
			});
			Assert.True(GameProgress.current.MonsterBridgeBroke);
			Assert.Same(lily, level.Clicks.Synovo);
			Assert.False(level.Player.activeSelf);
			Assert.True(lily.activeSelf);
			Assert.True(level.Inventory.playingAsLily);
			Assert.Same(merr.lilyCursor, level.Cursor.regCursor);
			Assert.True(merr.thingsToEnableWhenLilyTakesControl[0].activeSelf);
			Assert.True(merr.portal.activeSelf);
			Assert.Equal("LilyGlove", level.Slots[0].currentItem);

			// Holding the glove, the click on the portal sends Lily to desiredPlayerLocation,
			// where OpenPortal plays and the opening animation is switched on.
			level.ClickSlot("LilyGlove");
			level.Click(merr.portal);
			Assert.True(portal.clickedOn);
			Assert.True(level.RunUntil(() => GameProgress.current.portalOverMonsterOpen));
			Assert.Equal(portal.desiredPlayerLocation, lily.transform.position);
			Assert.True(opening.activeSelf);
			Assert.True(level.RunUntil(() => merr.monsterSqueeze.activeSelf));
			Assert.False(merr.portal.activeSelf);
			Assert.True(level.RunUntil(() => Loading("EndingCutScene")));
			Assert.Empty(EngineHost.Exceptions);
		}

		// The cargo-bay bridge: a bumper on the way sends Lily on a bit; on the bridge Synovo is stopped and Lily
		// walks off while the camera pans down to her.
		[Fact]
		public void OnTheCargoBayBridgeSynovoIsStoppedAndLilyWalksOff()
		{
			SynovoLoseLilyTrigger bridge = null;
			CameraBumpMove bump = null;
			var level = Load(s =>
			{
				GameProgress.current.metMerr = true;
				GameProgress.current.goingAfterMerr = true;
				GameProgress.current.SynovoAndLilyReunited = true;
				// Synovo starts at x 400, so walking to x 320 crosses this bumper at x 340.
				bump = Trigger("MoveLilyBumper", new Vector3(340f, 0f, 100f), new Vector3(10f, 200f, 200f)).AddComponent<CameraBumpMove>();
				bump.triggerCase = "MoveLily";
				bump.sceneManager = merr.gameObject;
				bump.desiredCameraPosition = new Vector3(330f, 57f, 120f);
				bump.lengthInTimeOfBump = 1f;
				bump.thingsToDestroy = new[] { new GameObject("LilyIdleHere") };
				merr.loseLilyTrigger = Trigger("LoseLilyTrigger", new Vector3(250f, 0f, 100f), new Vector3(10f, 200f, 200f));
				merr.loseLilyTrigger.SetActive(false);
				bridge = merr.loseLilyTrigger.AddComponent<SynovoLoseLilyTrigger>();
				bridge.sceneManager = merr.gameObject;
				bridge.textDisplayBox = s.Subtitle.gameObject;
				bridge.lily = lily;
				bridge.CrossBridgePosition = new Vector3(230f, 0f, 100f);
				bridge.barrier = Inactive("BridgeBarrier");
			});
			// Lily is moved here after Load so the bumper's MoveLily case has a known start; she
			// walks on to (288.8, -2.9, 57) and ends idling left.
			lily.transform.position = new Vector3(300f, 0f, 60f);

			level.Walker.SetDistinationWithoutRay(new Vector3(320f, 0f, 100f));
			Assert.True(level.RunUntil(() => !bump.thingsToDestroy[0].activeSelf));
			Assert.True(lily.GetComponent<ControllerMovement>().enabled);
			Assert.True(level.RunUntil(() => !lily.GetComponent<ControllerMovement>().enabled));
			Assert.Equal(new Vector3(288.8f, -2.9f, 57f), lily.transform.position);
			Assert.Equal("Idle_Left", Clip(lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject));
			// The bumper switches itself off once its one-second move ends with the camera at
			// (330, 57, 120).
			Assert.True(level.RunUntil(() => !bump.gameObject.activeSelf));
			Assert.Equal(new Vector3(330f, 57f, 120f), level.Camera.transform.position);

			// Walking to x 200 crosses the lose-Lily trigger at x 250: the barrier comes on,
			// control is taken and Synovo is placed at CrossBridgePosition.
			level.Walker.SetDistinationWithoutRay(new Vector3(200f, 0f, 100f));
			Assert.True(level.RunUntil(() => bridge.barrier.activeSelf));
			Assert.False(level.Clicks.enabled);
			Assert.False(level.Walker.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.True(level.RunUntil(() => !bridge.waitingForPlayer));
			Assert.Equal(bridge.CrossBridgePosition, level.Player.transform.position);
			// Lily walks off to within 5 units of (49, -2.9, 108) while the camera pans to (-11,
			// 57, 78).
			Assert.True(level.RunUntil(() => Vector3.Distance(lily.transform.position, new Vector3(49f, -2.9f, 108f)) < 5f));
			Assert.True(level.RunUntil(() => level.Camera.transform.position == new Vector3(-11f, 57f, 78f), 25f));
			// One more frame before reading her clip, which the test expects to be Idle_Down by
			// then.
			EngineHost.RunFrame();
			Assert.Equal("Idle_Down", Clip(lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
