/*
 * Exercises the machine puzzle in the ArthursRoom level: fitting the cell and water, setting two
 * dials, lighting bulbs or throwing the breaker, placing the voltmeter, the blind, the first-visit
 * intro and the return through the broken machine. Load builds the whole room inside the
 * scene-setup callback and returns a Room holding the objects the tests click. Most of these
 * objects are wired to the puzzle component on the camera. Five progress lights count the steps
 * taken: cell, water, height dial, weight dial, then power-up.
 */
using System;
using System.Linq;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class ArthursRoomTests : GameTest
	{
		// The room is around y = 0; the machine seen close up around y = 300, its cell around x = 300 beside it.
		private static readonly Vector3 MachineView = new Vector3(0f, 300f, -100f);
		private static readonly Vector3 CellView = new Vector3(300f, 300f, -100f);
		/// <summary>
		/// These are indexes into the 16 bulbs. The first five power the machine, and the second
		/// five, which share none of the first, unlock PhoneHome instead.
		/// </summary>
		private static readonly int[] CorrectBulbs = { 0, 2, 7, 13, 15 };
		private static readonly int[] EarthBulbs = { 3, 5, 9, 10, 12 };

		/// <summary>
		/// Room's fields are filled from inside the setup callback. That callback has run by the
		/// time Load returns, which the checks made straight after Load rely on.
		/// </summary>
		private sealed class Room
		{
			public LevelScene Level;
			public ArthurRoomMachinePuzzle Puzzle;
			public ArthurMachine Machine;
			public BlindButton Blind;
			public GameObject CellSlot, Water, Breaker, HeightSwitch, WeightSwitch, Voltmeter, VoltSpot, Exit;
			public GameObject[] Bulbs;
		}

		/// <summary>
		/// Every load defaults to arriving from House with the room already visited, so the
		/// first-visit intro is skipped. setFlags runs after these defaults and before the puzzle
		/// is built, so a test can override them or set the flags the puzzle rebuilds its state
		/// from.
		/// </summary>
		private static Room Load(Action setFlags = null)
		{
			var room = new Room();
			room.Level = LevelScene.Load("ArthursRoom", s =>
			{
				GameProgress.current.lastLevel = "House";
				GameProgress.current.visitedArthursRoom = true;
				if (setFlags != null)
				{
					setFlags();
				}
				HomeScene.Prepare(s);
				// Registers the two achievements that the tests later check with
				// LevelScene.Unlocked.
				s.Achievements(new SteamAchievement("FixedArthurMachine", 1), new SteamAchievement("PhoneHome", 19));
				s.Camera.AddComponent<CameraFollow>();
				var sfx = HomeScene.Sfx().gameObject;

				var puzzle = room.Puzzle = s.Camera.AddComponent<ArthurRoomMachinePuzzle>();
				puzzle.player = s.Player;
				puzzle.myInventory = s.Inventory.gameObject;
				puzzle.textDisplayBox = s.Subtitle.gameObject;
				puzzle.dialogueAudio = s.Voice.gameObject;
				puzzle.sfxManager = sfx;
				puzzle.source = s.Camera.AddComponent<AudioSource>();
				puzzle.cameraMachineView = MachineView;
				puzzle.cellZoomPosition = CellView;
				puzzle.MachineCutAwayPos = new Vector3(0f, 600f, -100f);
				for (int i = 1; i <= 8; i++)
				{
					LevelScene.Set(puzzle, "englishLine" + i, "Machine line " + i);
				}
				foreach (var name in new[] { "Background_BlindOpenMachineOn", "Background_BlindOpenMachineOff", "Background_BlindCloseMachineOn",
					"Background_BlindClosedMachineOff", "Background_BlindOpenCellIn", "Background_BlindClosedCellIn", "Foreground_BlindOpenMachineOn",
					"Foreground_BlindOpenMachineOff", "Foreground_BlindClosedMachineOn", "Foreground_BlindClosedMachineOff", "MachineBackgroundLight",
					"zoomOhmeter", "Ohmeter", "zoomWeightGauge", "voltMeterClickSpot", "windowMachineDescriber", "windowMachineNotWorkingDescriber",
					"windowMachineHotSpot", "backButton", "CutAwayObjects", "BlindClosed", "xboxController", "inputPopUp", "cellIn" })
				{
					// Each named GameObject field on the puzzle gets a plain object of the same
					// name, so activeSelf checks can follow which backgrounds and props the puzzle
					// switches.
					LevelScene.Set(puzzle, name, HomeScene.Plain(name));
				}
				puzzle.Mask = HomeScene.Plain("Mask", true);
				puzzle.weightGauge = HomeScene.Plain("WeightGauge", true);
				// These Animators start disabled; the power-up check reads whether
				// outsideMachine's has been enabled.
				puzzle.weightGauge.AddComponent<Animator>().enabled = false;
				puzzle.outsideMachine = HomeScene.Plain("OutsideMachine", true);
				puzzle.outsideMachine.AddComponent<Animator>().enabled = false;
				puzzle.shaker = new GameObject("CameraShaker");
				puzzle.shaker.AddComponent<CustomCameraShake>();
				puzzle.BlindAnimation = HomeScene.Clip("BlindAnimation", "BlindClose");
				puzzle.dadwhereareyou = HomeScene.Clip("DadWhereAreYou", "DadWhereAreYou");
				puzzle.synovoApproachMachine = HomeScene.Clip("SynovoApproachMachine", "SynovoApproachMachine");
				puzzle.synovoLeaveMachine = HomeScene.Clip("SynovoLeaveMachine", "SynovoLeaveMachine");
				puzzle.synovoReactToPowerUp = HomeScene.Clip("SynovoReactToPowerUp", "SynovoReactToPowerUp", false, 8f);
				puzzle.synovoThinkAfter = HomeScene.Clip("SynovoThinkAfter", "SynovoThinkAfterMachine", false, 3f);
				// All progress lights start unlit, and Lit counts only the small set. In the first
				// test the count climbs 1, 2, 3, 4, 5 as the cell, water, height, weight and bulbs
				// are done.
				puzzle.progressLights = Enumerable.Range(0, 5).Select(i => Lamp("ProgressLight" + i)).ToArray();
				puzzle.bigProgressLights = Enumerable.Range(0, 5).Select(i => Lamp("BigProgressLight" + i)).ToArray();

				// The machine close up: the cell's slot, the water tank, the breaker, the two dials and the sixteen bulbs.
				room.CellSlot = HomeScene.Thing("CellSlot", "CellSlot", new Vector3(-100f, 340f, -10f));
				room.Water = HomeScene.Thing("WaterTank", "Water", new Vector3(-40f, 340f, -10f));
				room.Breaker = HomeScene.Thing("Breaker", "Breaker", new Vector3(20f, 340f, -10f));
				room.HeightSwitch = HomeScene.Thing("HeightSwitch", "HeightSwitch", new Vector3(80f, 340f, -10f));
				room.WeightSwitch = HomeScene.Thing("WeightSwitch", "WeightSwitch", new Vector3(140f, 340f, -10f));
				// Each dial has four images with only index 0 lit at first. The correct marks are
				// 2 and 3, so two clicks on the height switch and three on the weight switch reach
				// them.
				puzzle.heightImages = Enumerable.Range(0, 4).Select(i => Lamp("Ohm" + i, i == 0)).ToArray();
				puzzle.weightImages = Enumerable.Range(0, 4).Select(i => Lamp("Lbs" + i, i == 0)).ToArray();
				puzzle.correctOhm = 2;
				puzzle.correctWeight = 3;
				room.Bulbs = Enumerable.Range(0, 16).Select(i =>
				{
					// The bulbs sit in a row 20 apart, from x = -150 for bulb 0 to x = 150 for
					// bulb 15, at y = 250; bulb 7, for example, is at -10. Their 15-wide colliders
					// leave a 5-unit gap, so a click hits one bulb at most, and every bulb starts
					// unlit.
					var bulb = HomeScene.Thing("Bulb" + i, "Bulb", new Vector3(-150f + 20f * i, 250f, -10f));
					bulb.GetComponent<BoxCollider>().size = new Vector3(15f, 15f, 10f);
					bulb.GetComponent<Renderer>().enabled = false;
					return bulb;
				}).ToArray();
				var counter = new GameObject("BulbManager").AddComponent<BulbCounter>();
				// _allBulbs is set by name. CorrectBulbs gets the five listed bulbs,
				// IncorrectBulbs gets the other eleven, and there are no big bulbs.
				LevelScene.Set(counter, "_allBulbs", room.Bulbs);
				counter.CorrectBulbs = CorrectBulbs.Select(i => room.Bulbs[i]).ToArray();
				counter.IncorrectBulbs = room.Bulbs.Where((b, i) => !CorrectBulbs.Contains(i)).ToArray();
				counter.bigBulbs = new GameObject[0];
				puzzle.BulbManager = counter.gameObject;

				// The cell close up: the sliders, the voltmeter and the spot it goes on.
				puzzle.slider1 = Slider("TopSlider", 2f);
				puzzle.slider2 = Slider("SideSlider", 3f);
				room.Voltmeter = HomeScene.Thing("Voltmeter", "Voltmeter", new Vector3(260f, 340f, -10f));
				// VoltSpot sits at (340, 260). Its Animator starts off and is found enabled when
				// the room is rebuilt with a working cell.
				room.VoltSpot = HomeScene.Thing("VoltSpot", "Untagged", new Vector3(340f, 260f, -10f));
				room.VoltSpot.AddComponent<Animator>().enabled = false;
				var voltmeter = room.Voltmeter.AddComponent<Voltmeter>();
				voltmeter.voltSpot = room.VoltSpot;
				voltmeter.enabled = false;
				puzzle.voltSpot = room.VoltSpot;

				// The room: the machine by the window, the blind's button, the door.
				var machine = HomeScene.Thing("ArthurMachine", "ArthurMachine", new Vector3(100f, 40f, -10f), true, "Machine");
				var m = room.Machine = machine.AddComponent<ArthurMachine>();
				m.desiredPosition = new Vector3(100f, 10f, -5f);
				m.PuzzleZoomCameraPos = MachineView;
				m.textDisplayBox = s.Subtitle.gameObject;
				m.dialogueHolder = s.Voice.gameObject;
				m.backButton = puzzle.backButton;
				m.synovoApproachMachine = puzzle.synovoApproachMachine;
				m.animationToPlay = "Walk_Up";
				m.englishLine1 = "Dad's machine.";
				m.englishLine2 = "It needs power.";
				m.englishLine3 = "And a cell.";
				puzzle.arthurRoomMachine = machine;

				var button = HomeScene.Thing("BlindButton", "BlindButton", new Vector3(-100f, 40f, -10f), true, "Button");
				var b = room.Blind = button.AddComponent<BlindButton>();
				b.myPlayer = s.Player;
				b.desiredPlayerLocation = new Vector3(-100f, 10f, -5f);
				b.noise = button.AddComponent<AudioSource>();
				b.sfx = sfx;
				b.dialogueHolder = s.Voice.gameObject;
				b.textDisplayBox = s.Subtitle.gameObject;
				b.englishLine1 = "What does this do?";
				b.blindDownSFXNumber = 7;
				b.blindUpSFXNumber = 8;

				// The door loads House by default. Arriving back in the shed retargets it to
				// FrontGarden, as the last test checks.
				room.Exit = HomeScene.Thing("Door", "Exit", new Vector3(-160f, -40f, -10f), true, "House");
				var loader = room.Exit.AddComponent<BigWorldLevelLoader>();
				loader.myPlayer = s.Player;
				loader.level = "House";
				loader.desiredPlayerLocation = new Vector3(-160f, -60f, -5f);
				loader.blackFade = HomeScene.Plain("BlackFade");
				loader.blackFade.AddComponent<BlacknessFade>();
				puzzle.Exit = room.Exit;
			});
			return room;
		}

		private static GameObject Lamp(string name, bool lit = false)
		{
			var lamp = HomeScene.Plain(name, true);
			lamp.GetComponent<SpriteRenderer>().enabled = lit;
			return lamp;
		}

		private static GameObject Slider(string name, float correct)
		{
			var slider = HomeScene.Plain(name, true);
			slider.AddComponent<Slider>().maxValue = 4f;
			var arthur = slider.AddComponent<SliderArthurMachine>();
			arthur.correctPosition = correct;
			arthur.enabled = false;
			return slider;
		}

		private static int Lit(ArthurRoomMachinePuzzle puzzle)
		{
			// Counts lit progress lights by their SpriteRenderer, the same flag Lamp sets.
			return puzzle.progressLights.Count(l => l.GetComponent<SpriteRenderer>().enabled);
		}

		/// <summary>Clicks the machine and waits out Synovo's walk, his approach and his first lines.</summary>
		private static void GoToTheMachine(Room room)
		{
			var level = room.Level;
			level.Click(room.Machine.gameObject);
			Assert.True(level.RunUntil(() => level.Camera.transform.position == MachineView));
			// The puzzle must be enabled and unfrozen, with no subtitle and the cursor shown,
			// before the test's next click, or that click would come while the puzzle is still
			// busy.
			Assert.True(level.RunUntil(() => room.Puzzle.enabled && !room.Puzzle.frozen && level.Subtitle.text == string.Empty && !level.Cursor.HideCursor));
		}

		private static void RightClick()
		{
			// Holds the right button for one frame and releases it on the next. The tests use it
			// to step back from the cell close-up to the machine view, and from the machine view
			// to the room.
			EngineHost.SetMouseButton(1, true);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(1, false);
			EngineHost.RunFrame();
		}

		[Fact]
		public void TheCellTheWaterTheDialsAndTheBulbsPowerArthursMachineAndTheShed()
		{
			var room = Load(() =>
			{
				GameProgress.current.hasArthurPiece = true;
				GameProgress.current.hasWater = true;
			});
			var level = room.Level;
			var puzzle = room.Puzzle;

			// The machine: Synovo walks over, leans in, and says what it needs.
			level.Click(room.Machine.gameObject);
			Assert.True(level.RunUntil(() => puzzle.synovoApproachMachine.activeSelf));
			Assert.Equal(room.Machine.desiredPosition, level.Player.transform.position);
			Assert.False(level.Player.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Dad's machine."));
			Assert.Equal(MachineView, level.Camera.transform.position);
			Assert.True(GameProgress.current.lookedAtArthurRoomMachine);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "It needs power."));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "And a cell."));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.True(puzzle.enabled && puzzle.backButton.activeSelf);

			// The cell: it glows in its slot, seen close up, and the first light comes on.
			HomeScene.Use(level, "Cell", room.CellSlot);
			Assert.True(GameProgress.current.arthurMachineHasCell);
			Assert.False(GameProgress.current.hasArthurPiece);
			Assert.Null(HomeScene.SlotOf(level, "Cell"));
			Assert.Equal("Machine line 4", level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Camera.transform.position == CellView));
			Assert.True(GameProgress.current.arthurMachineCellWorking);
			Assert.Equal(1, Lit(puzzle));
			Assert.True(puzzle.Ohmeter.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty && !level.Cursor.talking));
			// The test waits for the talk to finish first; the right click then returns the camera
			// to MachineView at once.
			RightClick();
			Assert.Equal(MachineView, level.Camera.transform.position);

			// The water in its tank.
			HomeScene.Use(level, "Water", room.Water);
			Assert.True(GameProgress.current.arthurMachineHasWater);
			Assert.False(GameProgress.current.hasWater);
			Assert.Null(HomeScene.SlotOf(level, "Water"));
			Assert.Equal("Machine line 6", level.Subtitle.text);
			Assert.Equal(2, Lit(puzzle));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty && !level.Cursor.HideCursor));

			// The dials, turned to the right marks; the room's lights come on.
			level.Click(room.HeightSwitch);
			level.Click(room.HeightSwitch);
			Assert.True(GameProgress.current.arthurHeightCorrect);
			Assert.True(puzzle.heightImages[2].GetComponent<SpriteRenderer>().enabled);
			Assert.Equal(3, Lit(puzzle));
			for (int i = 0; i < 3; i++)
			{
				level.Click(room.WeightSwitch);
			}
			Assert.True(GameProgress.current.arthurWeightCorrect);
			Assert.Equal(4, Lit(puzzle));
			Assert.True(GameProgress.current.arthurRoomLightsOn);
			Assert.True(puzzle.MachineBackgroundLight.activeSelf);
			Assert.True(puzzle.Background_BlindOpenMachineOn.activeSelf);

			// The bulbs, lit in the right pattern: the machine powers up.
			foreach (var i in CorrectBulbs)
			{
				level.Click(room.Bulbs[i]);
			}
			Assert.Equal(5, Lit(puzzle));
			Assert.True(puzzle.synovoReactToPowerUp.activeSelf);
			Assert.True(puzzle.outsideMachine.GetComponent<Animator>().enabled);
			Assert.Equal("Sentence", room.Machine.tag);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Machine line 5", 12f));
			Assert.True(level.RunUntil(() => GameProgress.current.shedPowered));
			Assert.True(level.Saved().shedPowered);
			Assert.True(LevelScene.Unlocked("FixedArthurMachine"));
			Assert.True(level.RunUntil(() => level.Player.activeSelf && level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.Equal("Idle_Up", level.Clip);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheMachineIsRebuiltFromItsFlagsAndTheBreakerPowersItWhenAllElseWorks()
		{
			var room = Load(() =>
			{
				GameProgress.current.lookedAtArthurRoomMachine = true;
				GameProgress.current.arthurMachineHasCell = true;
				GameProgress.current.arthurMachineCellWorking = true;
				GameProgress.current.arthurMachineHasWater = true;
				GameProgress.current.arthurHeightCorrect = true;
			});
			var level = room.Level;
			var puzzle = room.Puzzle;
			// The flags alone rebuild the machine at load: the cell is in, three lights show for
			// cell, water and height, and the height image has moved to 2. Slider1 is also locked
			// at its correct value of 2, the volt spot is animating and the not-working window
			// describer is shown.
			Assert.True(puzzle.cellIn.activeSelf);
			Assert.True(puzzle.Background_BlindOpenCellIn.activeSelf);
			Assert.Equal(3, Lit(puzzle));
			Assert.True(puzzle.heightImages[2].GetComponent<SpriteRenderer>().enabled);
			Assert.False(puzzle.heightImages[0].GetComponent<SpriteRenderer>().enabled);
			Assert.True(puzzle.slider1.GetComponent<SliderArthurMachine>().locked);
			Assert.Equal(2f, puzzle.slider1.GetComponent<Slider>().value);
			Assert.True(room.VoltSpot.GetComponent<Animator>().enabled);
			Assert.True(puzzle.windowMachineNotWorkingDescriber.activeSelf);

			GoToTheMachine(room);
			Assert.True(puzzle.backButton.activeSelf);
			// The breaker does nothing while the weight dial is wrong. Once three weight clicks
			// bring the count to four lights, the breaker starts the power-up without any bulbs.
			level.Click(room.Breaker);
			Assert.False(puzzle.synovoReactToPowerUp.activeSelf);

			for (int i = 0; i < 3; i++)
			{
				level.Click(room.WeightSwitch);
			}
			Assert.Equal(4, Lit(puzzle));
			level.Click(room.Breaker);
			Assert.True(puzzle.synovoReactToPowerUp.activeSelf);
			Assert.True(level.RunUntil(() => GameProgress.current.shedPowered, 12f));
			Assert.True(LevelScene.Unlocked("FixedArthurMachine"));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheEarthPatternOfBulbsPhonesHomeAndTheBulbsGoOutAgain()
		{
			var room = Load(() =>
			{
				GameProgress.current.lookedAtArthurRoomMachine = true;
				GameProgress.current.arthurMachineHasCell = true;
				GameProgress.current.arthurMachineCellWorking = true;
			});
			var level = room.Level;
			GoToTheMachine(room);

			// The Earth pattern unlocks PhoneHome without adding a progress light, leaving only
			// the cell's. Within 0.6 s every bulb is unlit again.
			foreach (var i in EarthBulbs)
			{
				level.Click(room.Bulbs[i]);
			}
			Assert.True(LevelScene.Unlocked("PhoneHome"));
			Assert.Equal(1, Lit(room.Puzzle));
			EngineHost.RunFor(0.6f);
			Assert.DoesNotContain(room.Bulbs, b => b.GetComponent<SpriteRenderer>().enabled);

			// Four of the five correct bulbs are not enough, so the count stays at 1.
			foreach (var i in CorrectBulbs.Take(4))
			{
				level.Click(room.Bulbs[i]);
			}
			Assert.Equal(1, Lit(room.Puzzle));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheVoltmeterGoesOnItsSpotInTheCellViewOrBackWhereItWas()
		{
			var room = Load(() =>
			{
				GameProgress.current.lookedAtArthurRoomMachine = true;
				GameProgress.current.arthurMachineHasCell = true;
			});
			var level = room.Level;
			var puzzle = room.Puzzle;
			GoToTheMachine(room);

			// With the cell fitted but not yet working, clicking the slot zooms to CellView and
			// marks the cell working.
			level.Click(room.CellSlot);
			Assert.True(level.RunUntil(() => level.Camera.transform.position == CellView));
			Assert.True(GameProgress.current.arthurMachineCellWorking);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty && !level.Cursor.talking));

			// Clicking the voltmeter puts it on the cursor and hides it. Dropping it at (200,
			// 220), away from its spot at (340, 260), shows it again where it was and leaves the
			// spot unused.
			level.Click(room.Voltmeter);
			Assert.True(level.Cursor.holdingItem);
			Assert.Equal("Voltmeter", level.Cursor.currentItem);
			Assert.False(room.Voltmeter.GetComponent<Renderer>().enabled);
			level.ClickAt(new Vector3(200f, 220f, 0f));
			Assert.False(level.Cursor.holdingItem);
			Assert.True(room.Voltmeter.GetComponent<Renderer>().enabled);
			Assert.False(puzzle.voltSpotActive);

			// Dropped on VoltSpot, the voltmeter is taken off the cursor and deactivated, and both
			// sliders' scripts are switched on.
			level.Click(room.Voltmeter);
			level.Click(room.VoltSpot);
			Assert.True(puzzle.voltSpotActive);
			Assert.False(room.Voltmeter.activeSelf);
			Assert.True(puzzle.slider1.GetComponent<SliderArthurMachine>().enabled);
			Assert.True(puzzle.slider2.GetComponent<SliderArthurMachine>().enabled);
			Assert.False(level.Cursor.holdingItem);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheBlindButtonLowersTheBlindWithSynovosFirstWordsAndRaisesItAgain()
		{
			var room = Load();
			var level = room.Level;
			var puzzle = room.Puzzle;

			// On the first press, the question is spoken on Voice.clips[8] at the stand point. The
			// blind then goes down with Voice.clips[6], secondTime is set, and the closed-blind
			// backgrounds replace the window describer.
			level.Click(room.Blind.gameObject);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "What does this do?"));
			Assert.Equal(room.Blind.desiredPlayerLocation, level.Player.transform.position);
			Assert.Same(level.Voice.clips[8], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => GameProgress.current.arthurBlindDown));
			Assert.True(room.Blind.secondTime);
			Assert.Same(level.Voice.clips[6], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => puzzle.BlindClosed.activeSelf));
			Assert.True(puzzle.Background_BlindClosedMachineOff.activeSelf);
			Assert.False(puzzle.windowMachineNotWorkingDescriber.activeSelf);
			Assert.True(level.RunUntil(() => level.Clicks.enabled && !level.Cursor.HideCursor && !room.Blind.ChangedState));

			// The second press raises the blind: the flag clears, the closed blind goes, and the
			// open backgrounds and the window describer return.
			level.Click(room.Blind.gameObject);
			Assert.True(level.RunUntil(() => !GameProgress.current.arthurBlindDown));
			Assert.False(puzzle.BlindClosed.activeSelf);
			Assert.True(level.RunUntil(() => puzzle.Background_BlindOpenMachineOff.activeSelf));
			Assert.True(puzzle.windowMachineNotWorkingDescriber.activeSelf);
			Assert.True(level.RunUntil(() => level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheFirstVisitCallsForDadAndWithoutAnItemTheTankIsOnlyDescribed()
		{
			var room = Load(() => GameProgress.current.visitedArthursRoom = false);
			var level = room.Level;
			Assert.False(level.Player.activeSelf);
			Assert.True(room.Puzzle.dadwhereareyou.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Machine line 1"));
			Assert.Same(level.Voice.clips[5], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.True(level.Player.activeSelf && level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Cursor.talking);

			GoToTheMachine(room);
			level.Click(room.Water);
			Assert.Equal("Machine line 7", level.Subtitle.text);
			Assert.Same(level.Voice.clips[15], level.Voice.talk.clip);
			level.Click(room.CellSlot);
			Assert.Equal("Machine line 7", level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			level.Click(room.CellSlot);
			Assert.Equal("Machine line 3", level.Subtitle.text);
			Assert.False(GameProgress.current.arthurMachineHasWater || GameProgress.current.arthurMachineHasCell);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));

			// A right click from the machine view brings the player back, idling facing up, with
			// clicks enabled.
			RightClick();
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal("Idle_Up", level.Clip);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackThroughTheMachineSynovoFindsItBrokenThenLeavesForTheFrontGarden()
		{
			// With arrivingBackInShed set, the room opens on a broken-machine line that is not one
			// of the englishLine fields, with clicks off and the cursor hidden, and the door now
			// leads to FrontGarden.
			var room = Load(() => GameProgress.current.arrivingBackInShed = true);
			var level = room.Level;
			Assert.Equal("The machine is broken!!", level.Subtitle.text);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.Equal("FrontGarden", room.Exit.GetComponent<BigWorldLevelLoader>().level);

			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Cursor.talking || level.Walker.inputFrozen);
			// The door goes through LoadingScene, recording FrontGarden as the level to load and
			// ArthursRoom as the last level.
			level.Click(room.Exit);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("FrontGarden", GameProgress.current.LevelToLoad);
			Assert.Equal("ArthursRoom", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
