/*
 * Each test builds the House level by hand and checks how it plays out from the saved game flags
 * and the level the player came from. Load writes GameProgress.lastLevel and any extra flags
 * inside the LevelScene.Load setup callback. It then creates the scene manager, the Dougal
 * component and the jug walk-over spot, and wires them to the shared player, subtitle, voice,
 * inventory and sound objects. The House holder hands those pieces back to the tests. Each test
 * asserts the state right after loading, moves the engine on with RunUntil or RunFor, and ends by
 * checking that EngineHost recorded no exceptions.
 */
using System;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class HouseTests : GameTest
	{
		/// <summary>
		/// These are the spawn points the manager is given for each entrance, and the tests compare
		/// the player's position against them. The entrance test's inline data must keep the same x
		/// and y; for example, BackGarden expects -60, -30, the values of FromBackGarden. All four
		/// share a z of -5, as does every desired player location set in Load.
		/// </summary>
		private static readonly Vector3 FromBedroom = new Vector3(-120f, 10f, -5f);
		private static readonly Vector3 FromArthursRoom = new Vector3(120f, 10f, -5f);
		private static readonly Vector3 FromBackGarden = new Vector3(-60f, -30f, -5f);
		private static readonly Vector3 FromFrontGarden = new Vector3(60f, -30f, -5f);

		/// <summary>
		/// Holds the objects Load creates. The setup callback fills it so that tests can reach the
		/// manager, Dougal and the jug spot once the level is loaded.
		/// </summary>
		private sealed class House
		{
			public LevelScene Level;
			public HouseSceneManager Manager;
			public Dougal Dougal;
			public WalkOverAnimateAndSpeak JugPlace;
		}

		/// <summary>
		/// setFlags runs inside the callback after lastLevel is written and before any component is
		/// added. That way the flags are already in GameProgress when the manager and Dougal are
		/// attached.
		/// </summary>
		private static House Load(string lastLevel, Action setFlags = null)
		{
			var house = new House();
			house.Level = LevelScene.Load("House", s =>
			{
				GameProgress.current.lastLevel = lastLevel;
				if (setFlags != null)
				{
					setFlags();
				}
				// Registers the WokeLily achievement, so the mask test can later check
				// LevelScene.Unlocked("WokeLily").
				s.Achievements(new SteamAchievement("WokeLily", 3));
				HomeScene.Prepare(s);
				s.Camera.AddComponent<tk2dParallaxCamera>();
				s.Camera.AddComponent<CameraFollow>();
				var sfx = HomeScene.Sfx().gameObject;
				HomeScene.Lines(s.Subtitle.gameObject, "House line", 4);

				// On the camera, it starts before Synovo, who then walks to where it put him.
				var manager = house.Manager = s.Camera.AddComponent<HouseSceneManager>();
				manager.myPlayer = s.Player;
				manager.fromBedroomPlayerPosition = FromBedroom;
				manager.fromArthursRoomPlayerPosition = FromArthursRoom;
				manager.fromBackGardenPlayerPosition = FromBackGarden;
				manager.fromFrontGardenPlayerPosition = FromFrontGarden;
				manager.textDisplayBox = s.Subtitle.gameObject;
				manager.dialogueAudio = s.Voice.gameObject;
				manager.sfxManager = sfx;
				manager.inventoryManager = s.Inventory.gameObject;
				// LevelScene.Set assigns each object to the manager member with the same name.
				// Each string must therefore match a member name exactly.
				foreach (var name in new[] { "fromBedroomZoom", "clickCheckerSmall", "clickCheckerBig", "dougalClickDescribe", "dougalMaskWaiter",
					"cameraZoomOut", "cameraZoomIn", "ladderWithPuzzleBoxBeforeLilyWoke", "ladderAfterLilyAwoke", "LilyWaitingOnPuzzle",
					"washingLineDesriber", "washingLineImage", "xboxController", "climbDownAnimation", "picture", "musicHolderBells", "jugOnTableFinished" })
				{
					LevelScene.Set(manager, name, HomeScene.Plain(name));
				}
				manager.LilyWaitingOnPuzzle.AddComponent<Sentence>();
				manager.musicHolder = HomeScene.Plain("Music", true);
				manager.ladder = HomeScene.Plain("Ladder", true);
				manager.stool = HomeScene.Plain("Stool", true);
				manager.jug = HomeScene.Plain("Jug", true);
				manager.controllerInputSpots = new[] { HomeScene.Plain("InputSpot", true) };
				manager.cameraBumpers = new[] { HomeScene.Plain("CameraBumper", true) };
				// pCamera1 is the same object as the only entry in cameras. pCamera2 and
				// cameraText are separate camera objects.
				manager.cameras = new[] { new GameObject("ParallaxCamera").AddComponent<Camera>().gameObject };
				manager.pCamera1 = manager.cameras[0];
				manager.pCamera2 = new GameObject("ParallaxCamera2").AddComponent<Camera>().gameObject;
				manager.cameraText = new GameObject("TextCamera").AddComponent<Camera>().gameObject;

				// Dougal on the bottom bunk, Lily asleep on the top one.
				var dougal = HomeScene.Thing("Dougal", "Dougal", new Vector3(-100f, 30f, -10f), true, "Dougal");
				var d = house.Dougal = dougal.AddComponent<Dougal>();
				// This is only the starting value: tests that load with hasPuzzleForLily set
				// expect sleeping to be false right after Load.
				d.sleeping = true;
				d.myPlayer = s.Player;
				// Synovo is walked here before the mask sequence, and the mask test compares the
				// player's position to this point.
				d.desiredPlayerLocation = new Vector3(-80f, 0f, -5f);
				d.sfxManager = sfx;
				d.myAnimation = HomeScene.Clip("DougalSleeping", "DougalSleeping", true, 1f, true);
				d.ziplineAnimation = HomeScene.Clip("Zipline", "Zipline");
				d.dougalBarkStart = HomeScene.Clip("DougalBarkStart", "BarkStart");
				d.barkingDougal = HomeScene.Plain("BarkingDougal");
				d.washingLine = HomeScene.Plain("WashingLine", true);
				d.washingLineDescriber = HomeScene.Thing("WashingLineDescriber", "Sentence", new Vector3(-140f, 60f, -10f));
				// A blank 8 by 8 sprite whose identity the tests check: the washing line's
				// SpriteRenderer must end up showing this exact object.
				d.washingLineNoDress = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				d.LilyWakingUp = HomeScene.Plain("LilyWakingUp");
				d.lilySleepingLoop = HomeScene.Plain("LilySleepingLoop", true);
				// Dougal shares the manager's ladder objects, so when either component switches a
				// ladder it acts on the same GameObjects.
				d.ladder = manager.ladder;
				d.ladderAfterLilyWake = manager.ladderAfterLilyAwoke;
				d.ladderWithBoxBeforeLilyWake = manager.ladderWithPuzzleBoxBeforeLilyWoke;
				manager.dougal = dougal;

				// Where Synovo puts the jug back on the table.
				var jugPlace = HomeScene.Thing("JugPlace", "WalkOverAndAnimate", new Vector3(140f, 40f, -10f));
				var walk = house.JugPlace = jugPlace.AddComponent<WalkOverAnimateAndSpeak>();
				walk.myPlayer = s.Player;
				walk.desiredPlayerLocation = new Vector3(140f, 10f, -5f);
				walk.textDisplayBox = s.Subtitle.gameObject;
				walk.dialogue = s.Voice.gameObject;
				walk.inventoryManager = s.Inventory.gameObject;
				// Once jugBackOnTable is set, the jug test compares level.Clip with this name.
				walk.animationToPlayOnArrival = "JugEmptyPutDown";
				// The jug test expects jugOnTableFinished to be active after the put-down. The
				// entrance tests expect it to stay inactive.
				walk.objectsToActivateAfter = new[] { manager.jugOnTableFinished };
				// The manager gets the spot's GameObject, while the holder keeps its component.
				manager.jugPlaceWalkOver = jugPlace;
			});
			return house;
		}

		[Fact]
		public void FromTheBedroomSynovoClimbsDownTheLadderSaysHisLinesAndIsFreed()
		{
			var house = Load("Bedroom");
			var level = house.Level;

			Assert.False(level.Player.activeSelf);
			Assert.True(house.Manager.climbDownAnimation.activeSelf);
			Assert.Equal(FromBedroom, level.Player.transform.position);
			Assert.Equal("House line 1", level.Subtitle.text);
			Assert.Same(level.Voice.clips[4], level.Voice.talk.clip);
			Assert.True(level.Cursor.talking);
			Assert.False(level.Clicks.enabled);
			Assert.False(house.Manager.cameraBumpers[0].activeSelf);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "House line 2"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "House line 3"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.False(level.Cursor.talking);
			Assert.False(level.Cursor.HideCursor);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.inputFrozen);
			// Any exception the engine logged during the run fails the test.
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackFromArthursRoomWithTheWaterInTheMachineSynovoPutsTheJugBackOnTheTable()
		{
			// Setting arthurMachineHasWater is what turns the return from ArthursRoom into the jug
			// put-down sequence.
			var house = Load("ArthursRoom", () => GameProgress.current.arthurMachineHasWater = true);
			var level = house.Level;
			// A range rather than an exact point: any x from 110 up to the FromArthursRoom x of
			// 120 passes.
			Assert.InRange(level.Player.transform.position.x, 110f, 120f);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);

			// By the time jugBackOnTable is set, the player stands at the spot's
			// desiredPlayerLocation (140, 10, -5) and JugEmptyPutDown is playing.
			Assert.True(level.RunUntil(() => GameProgress.current.jugBackOnTable));
			Assert.Equal(house.JugPlace.desiredPlayerLocation, level.Player.transform.position);
			Assert.Equal("JugEmptyPutDown", level.Clip);
			Assert.True(house.Manager.jugOnTableFinished.activeSelf);
			// Control comes back after the flag is set, hence the second wait. The jug object is
			// hidden by then.
			Assert.True(level.RunUntil(() => level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.False(house.Manager.jug.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Each row gives a previous level and the spawn it should lead to. BackGarden gives
		/// FromBackGarden (-60, -30), Menu gives FromFrontGarden (60, -30), and House gives
		/// FromArthursRoom (120, 10).
		/// </summary>
		[Theory]
		[InlineData("BackGarden", false, -60f, -30f)]
		[InlineData("BackGarden", true, -60f, -30f)]
		[InlineData("Menu", false, 60f, -30f)]
		[InlineData("House", false, 120f, 10f)]
		public void SynovoArrivesWhereTheLevelHeCameFromLeadsAndIsFree(string lastLevel, bool withPuzzleBox, float x, float y)
		{
			var house = Load(lastLevel, () => GameProgress.current.hasPuzzleForLily = withPuzzleBox);
			var level = house.Level;
			Assert.Equal(new Vector3(x, y, -5f), level.Player.transform.position);
			Assert.Equal(withPuzzleBox ? "House line 0" : string.Empty, level.Subtitle.text);
			Assert.Equal(withPuzzleBox, level.Walker.inputFrozen);
			// After 5.5 seconds the player must still be at the spawn, the subtitle empty and
			// every lock off, with or without the box.
			EngineHost.RunFor(5.5f);

			Assert.Equal(new Vector3(x, y, -5f), level.Player.transform.position);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(level.Player.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen || level.Walker.inputFrozen || level.Cursor.HideCursor);
			Assert.False(house.Manager.jugOnTableFinished.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheHouseShowsWhatTheFlagsSay()
		{
			// The test itself changes none of these flags. Every assertion therefore checks only
			// what the manager and Dougal set up from GameProgress while loading.
			var house = Load("FrontGarden", () =>
			{
				GameProgress.current.hasStool = true;
				GameProgress.current.hasEmptyJug = true;
				GameProgress.current.hasPuzzleForLily = true;
				GameProgress.current.LilyWaitingForPuzzle = true;
			});
			var manager = house.Manager;

			Assert.False(manager.stool.activeSelf);
			Assert.False(manager.jug.activeSelf);
			Assert.False(house.Dougal.sleeping);
			Assert.True(manager.dougalMaskWaiter.activeSelf);
			Assert.False(manager.dougalClickDescribe.activeSelf);
			Assert.True(manager.LilyWaitingOnPuzzle.activeSelf);
			Assert.True(manager.ladderAfterLilyAwoke.activeSelf);
			Assert.False(manager.ladder.activeSelf);
			Assert.True(manager.musicHolderBells.activeSelf);
			Assert.False(manager.musicHolder.activeSelf);
			// Assert.Same compares object identity, so the line must show the very sprite created
			// in Load.
			Assert.Same(house.Dougal.washingLineNoDress, house.Dougal.washingLine.GetComponent<SpriteRenderer>().sprite);
			Assert.Equal("Sorry you had to take the blame for that one Dougal.", house.Dougal.GetComponent<Sentence>().line1);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheMaskOnTheWokenDougalSendsHimDownTheZiplineAndWakesLily()
		{
			var house = Load("FrontGarden", () =>
			{
				GameProgress.current.hasMask = true;
				GameProgress.current.hasPuzzleForLily = true;
			});
			var level = house.Level;
			var dougal = house.Dougal;
			Assert.False(dougal.sleeping);

			// Using the Mask on Dougal sets withMask at once. The rest follows frame by frame as
			// the engine runs: StartMask, UsingMask, then PutAwayMask as LilyWaitingForPuzzle is
			// set.
			HomeScene.Use(level, "Mask", dougal.gameObject);
			Assert.True(dougal.withMask);
			Assert.True(level.RunUntil(() => level.Clip == "StartMask"));
			Assert.Equal(dougal.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(level.Cursor.HideCursor);
			Assert.False(dougal.myAnimation.activeSelf);
			Assert.True(dougal.dougalBarkStart.activeSelf);
			Assert.True(level.RunUntil(() => level.Clip == "UsingMask"));

			Assert.True(level.RunUntil(() => GameProgress.current.LilyWaitingForPuzzle));
			Assert.Equal("PutAwayMask", level.Clip);
			// While the zipline plays, the washing line is hidden. Once LilyWakingUp shows, the
			// line is back, the sleeping loop is off and the ladder has become
			// ladderAfterLilyWake.
			Assert.True(level.RunUntil(() => dougal.ziplineAnimation.activeSelf));
			Assert.False(dougal.washingLine.activeSelf);
			Assert.True(level.RunUntil(() => dougal.LilyWakingUp.activeSelf));
			Assert.True(dougal.washingLine.activeSelf);
			Assert.False(dougal.ziplineAnimation.activeSelf);
			Assert.False(dougal.lilySleepingLoop.activeSelf);
			Assert.True(dougal.ladderAfterLilyWake.activeSelf);
			Assert.False(dougal.ladder.activeSelf);
			// The WokeLily achievement registered in Load is unlocked by this point, and control
			// is back.
			Assert.True(LevelScene.Unlocked("WokeLily"));
			Assert.False(level.Cursor.HideCursor);
			Assert.True(level.Clicks.enabled);
			Assert.Equal("Sorry you had to take the blame for that one Dougal.", dougal.GetComponent<Sentence>().line1);
			// The washing line sprite change is waited for with RunUntil rather than asserted at
			// once.
			Assert.True(level.RunUntil(() => dougal.washingLine.GetComponent<SpriteRenderer>().sprite == dougal.washingLineNoDress));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
