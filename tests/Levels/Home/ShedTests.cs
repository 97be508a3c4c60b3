/*
 * Each test builds the ShedInterior level by hand, always arriving from BackGarden, and checks the
 * light switch, the shelves, the poker and puzzle box pick-ups, and the return through the
 * machine. Load wires a ShedSceneManager, a ShedLightSceneManager, the ShedLightSwitch, two
 * pick-ups and the ShedShelves to shared objects. The manager's objectsInTheLight and
 * ClickDescribeDarkness become the switch's objects to show and hide. Its shelfBreak,
 * shelfBreakDescriber and puzzle box objects are also handed to the shelves and the switch, so a
 * change made by one component is seen by the others. Tests set GameProgress flags through the
 * setup callback, then click, use items and run the engine, checking subtitles, voice clips, saved
 * flags and that no exception was logged.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class ShedTests : GameTest
	{
		/// <summary>
		/// LitThing and DarkThing point to the manager's objectsInTheLight and
		/// ClickDescribeDarkness, so tests can read the light state without going through the
		/// manager.
		/// </summary>
		private sealed class Shed
		{
			public LevelScene Level;
			public ShedSceneManager Manager;
			public ShedLightSwitch Switch;
			public ItemPickUp Poker;
			public ItemPickUp PuzzleBox;
			public ShedShelves Shelves;
			public GameObject LitThing, DarkThing;
		}

		/// <summary>
		/// lastLevel is fixed at BackGarden before setFlags runs, so a setFlags callback could
		/// still overwrite it.
		/// </summary>
		private static Shed Load(Action setFlags = null)
		{
			var shed = new Shed();
			shed.Level = LevelScene.Load("ShedInterior", s =>
			{
				GameProgress.current.lastLevel = "BackGarden";
				if (setFlags != null)
				{
					setFlags();
				}
				HomeScene.Prepare(s);
				s.Camera.AddComponent<tk2dParallaxCamera>();
				s.Camera.AddComponent<CameraFollow>();
				var sfx = HomeScene.Sfx().gameObject;

				// Unlike the house manager, this one sits on its own GameObject rather than on the
				// camera.
				var manager = shed.Manager = new GameObject("ShedSceneManager").AddComponent<ShedSceneManager>();
				manager.gameData = s.GameDataObject;
				manager.Synovo = s.Player;
				manager.textDisplayBox = s.Subtitle.gameObject;
				manager.dialogueHolder = s.Voice.gameObject;
				manager.englishLine1 = "A puzzle box!";
				manager.englishLine2 = "Lily will love it.";
				manager.englishBoxLine = "For Lily";
				manager.boxText = LevelScene.Ui<Text>("BoxText").gameObject;
				// As in the house, each name must match a manager member exactly for
				// LevelScene.Set.
				foreach (var name in new[] { "darkness", "objectsInTheLight", "ClickDescribeDarkness", "MachineKeyHole", "shelfBreakDescriber",
					"DougalWithNote", "Mayor", "DougalAttacking", "ambienceBeforePower", "ambienceAfterLightsOn" })
				{
					LevelScene.Set(manager, name, HomeScene.Plain(name));
				}
				manager.MachineDoor = HomeScene.Plain("MachineDoor", true);
				manager.MachineDoorAnimation = HomeScene.Plain("MachineDoorAnimation", true);
				manager.puzzleBox = HomeScene.Plain("PuzzleBoxOnShelf", true);
				// Auto-play is turned off, so the break clip is not started by the animator
				// itself. Tests read CurrentClip to see that it was set.
				manager.shelfBreak = HomeScene.Clip("ShelfBreak", "ShelfBreak", true);
				manager.shelfBreak.GetComponent<tk2dSpriteAnimator>().playAutomatically = false;
				manager.labSynovoEnteringMachine = HomeScene.Clip("LabSynovoEnteringMachine", "EnterMachine", true);
				manager.SynovoGetOutOfMachine = HomeScene.Clip("SynovoGetOutOfMachine", "GetOutOfMachine");
				manager.synovoPickUpAnimation = HomeScene.Clip("SynovoPickUpPuzzle", "PickUpPuzzleEnd");
				// The exit loader starts pointed at BackGarden. The machine-return test expects
				// the manager to repoint it at ArthursRoom.
				var exit = HomeScene.Thing("Exit", "Exit", new Vector3(-150f, 0f, -10f), true, "Garden");
				var loader = exit.AddComponent<BigWorldLevelLoader>();
				loader.myPlayer = s.Player;
				loader.level = "BackGarden";
				loader.blackFade = HomeScene.Plain("BlackFade");
				manager.Exit = exit;

				// What the light shows, and what the dark hides.
				shed.LitThing = manager.objectsInTheLight;
				shed.DarkThing = manager.ClickDescribeDarkness;
				// The light scene manager gets the same ambience and darkness objects as the shed
				// manager. Tests then see its changes through the manager's fields.
				var lights = HomeScene.Plain("ShedLightSceneManager", true).AddComponent<ShedLightSceneManager>();
				lights.ambienceBeforePower = manager.ambienceBeforePower;
				lights.ambienceAfterLightsOn = manager.ambienceAfterLightsOn;
				lights.clickDescribeDarkness = manager.ClickDescribeDarkness;

				// The player walks to (100, 10) to use the switch and is left at (90, 0)
				// afterwards, which the powered test checks.
				var light = shed.Switch = HomeScene.Thing("LightSwitch", "LightSwitch", new Vector3(100f, 40f, -10f), true, "Switch").AddComponent<ShedLightSwitch>();
				light.myPlayer = s.Player;
				light.desiredPlayerLocation = new Vector3(100f, 10f, -5f);
				light.endPlayerLocation = new Vector3(90f, 0f, -5f);
				light.shedLightManager = lights.gameObject;
				// Two separate blank sprites are created so that Assert.Same can tell which one
				// the handle is showing.
				light.onTexture = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				light.offTexture = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				light.handleSprite = HomeScene.Plain("SwitchHandle", true);
				light.textDisplayBox = s.Subtitle.gameObject;
				light.dialogueAudio = s.Voice.gameObject;
				light.sfxManager = sfx;
				light.synovoLightSwitchOnAnimation = HomeScene.Clip("SwitchOn", "SwitchOn");
				light.synovoLightSwitchOffAnimation = HomeScene.Clip("SwitchOff", "SwitchOff");
				light.mouse = HomeScene.Plain("Mouse");
				light.shelfDescriber = manager.shelfBreakDescriber;
				// Turning the light on shows objectsInTheLight and hides ClickDescribeDarkness.
				// Turning it off reverses both.
				light.objectsToActivate = new[] { manager.objectsInTheLight };
				light.objectsToDeActivate = new[] { manager.ClickDescribeDarkness };
				light.englishLine1 = "Nothing.";
				light.englishLine2 = "No power.";
				light.englishLine3 = "Light!";
				light.englishLine4 = "A mouse.";
				manager.shedSwitch = light.gameObject;

				// The poker against the wall, and the puzzle box once it has fallen off the shelf.
				shed.Poker = HomeScene.PickUp(s, "Poker", "Poker", "Poker", new Vector3(-60f, 40f, -10f), new Vector3(-60f, 10f, -5f));
				// The Poker component sits alongside the ItemPickUp and reuses its desired
				// location. The manager registers the same object as pitchFork.
				var poker = shed.Poker.gameObject.AddComponent<Poker>();
				poker.player = s.Player;
				poker.desiredPos = shed.Poker.desiredPlayerLocation;
				poker.inventory = s.Inventory.gameObject;
				manager.pitchFork = shed.Poker.gameObject;
				// The floor puzzle box starts inactive. The switch, the manager and the shelves
				// all hold this same object. Either the puzzleOnFloor flag or the stool sequence
				// is what shows it.
				shed.PuzzleBox = HomeScene.PickUp(s, "PuzzleBox", "PuzzleBox", "SimplePuzzleBox", new Vector3(40f, -40f, -10f), new Vector3(40f, -10f, -5f));
				shed.PuzzleBox.sceneManager = manager.gameObject;
				shed.PuzzleBox.gameObject.SetActive(false);
				manager.puzzleBoxOnFloor = shed.PuzzleBox.gameObject;
				light.puzzleOnFloor = shed.PuzzleBox.gameObject;

				// The shelves with the box on top: their steps break under Synovo; the stool gets him up.
				var shelves = shed.Shelves = HomeScene.Thing("Shelves", "BoxOnShelf", new Vector3(0f, 60f, -10f), true, "Shelves").AddComponent<ShedShelves>();
				// Once the steps have broken, clicking the shelves shows this sentence for 2
				// seconds.
				shelves.GetComponent<Sentence>().englishLine1 = "The steps are broken.";
				shelves.GetComponent<Sentence>().line1Timer = 2f;
				shelves.GetComponent<Sentence>().textDisplayBox = s.Subtitle.gameObject;
				shelves.myPlayer = s.Player;
				shelves.desiredPlayerLocation = new Vector3(0f, 30f, -5f);
				shelves.climbAnimation = "ClimbShelves";
				shelves.shelfBreak = manager.shelfBreak;
				shelves.shelfBreakDescriber = manager.shelfBreakDescriber;
				// Auto-play is off, so this clip runs only when the stool is used and the stool
				// test can read it as the current clip.
				shelves.stoolAnimation = HomeScene.Clip("StoolClimb", "PlaceStoolAndClimbandFall", false, 3f);
				shelves.stoolAnimation.GetComponent<tk2dSpriteAnimator>().playAutomatically = false;
				shelves.puzzleOnShelf = manager.puzzleBox;
				shelves.puzzleOnFloor = shed.PuzzleBox.gameObject;
				manager.Shelves = shelves.gameObject;
			});
			return shed;
		}

		[Fact]
		public void WithoutPowerTheLightSwitchFlicksBackAndSynovoSaysSo()
		{
			var shed = Load();
			var level = shed.Level;
			var light = shed.Switch;
			Assert.True(shed.DarkThing.activeSelf);
			Assert.True(shed.Manager.ambienceBeforePower.activeSelf);

			// With shedPowered unset, the handle shows onTexture briefly and is back on offTexture
			// by the time Nothing. is said. The player is hidden only during the switch animation.
			level.Click(light.gameObject);
			Assert.True(level.RunUntil(() => light.synovoLightSwitchOnAnimation.activeSelf));
			Assert.Equal(light.desiredPlayerLocation, level.Player.transform.position);
			Assert.False(level.Player.activeSelf);
			Assert.True(level.RunUntil(() => light.handleSprite.GetComponent<SpriteRenderer>().sprite == light.onTexture));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Nothing."));
			Assert.Same(light.offTexture, light.handleSprite.GetComponent<SpriteRenderer>().sprite);
			Assert.Same(level.Voice.clips[4], level.Voice.talk.clip);
			Assert.True(level.Player.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "No power."));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			// Nothing changes: neither the switch nor GameProgress records the light as on, the
			// lit objects stay hidden and control is returned.
			Assert.False(light.lightsOn);
			Assert.False(GameProgress.current.shedLightOn);
			Assert.False(shed.LitThing.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Walker.frozen || level.Walker.inputFrozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WithPowerTheLightComesOnIsSavedOnAndGoesOffAgain()
		{
			var shed = Load(() => GameProgress.current.shedPowered = true);
			var level = shed.Level;
			var light = shed.Switch;
			// powered is taken from shedPowered while loading.
			Assert.True(light.powered);

			level.Click(light.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.shedLightOn));
			// level.Saved() is checked as well as GameProgress.current, so the flag must reach the
			// saved data too. Voice clip 3 goes with Light!.
			Assert.True(level.Saved().shedLightOn);
			Assert.True(shed.LitThing.activeSelf);
			Assert.False(shed.DarkThing.activeSelf);
			Assert.True(shed.Manager.ambienceAfterLightsOn.activeSelf);
			Assert.False(shed.Manager.ambienceBeforePower.activeSelf);
			Assert.Equal("Light!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "A mouse."));
			Assert.True(light.mouse.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.Equal(light.endPlayerLocation, level.Player.transform.position);
			Assert.True(level.Player.activeSelf && level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Walker.frozen);

			// The second click turns the light off. It clears shedLightOn both in memory and in
			// the save, and swaps the lit and dark objects back.
			level.Click(light.gameObject);
			Assert.True(level.RunUntil(() => light.synovoLightSwitchOffAnimation.activeSelf));
			Assert.True(level.RunUntil(() => !GameProgress.current.shedLightOn));
			Assert.False(level.Saved().shedLightOn);
			Assert.False(shed.LitThing.activeSelf);
			Assert.True(shed.DarkThing.activeSelf);
			Assert.True(level.RunUntil(() => level.Player.activeSelf && level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.Same(light.offTexture, light.handleSprite.GetComponent<SpriteRenderer>().sprite);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheShedIsRebuiltFromTheFlags()
		{
			// Every flag is set before loading, so these asserts cover only the rebuild from
			// GameProgress. Expected: handle on, poker gone into the inventory, shelves broken,
			// machine door open, and the puzzle box on the floor with its label.
			var shed = Load(() =>
			{
				GameProgress.current.shedLightOn = true;
				GameProgress.current.shedPowered = true;
				GameProgress.current.hasPoker = true;
				GameProgress.current.brokeShelves = true;
				GameProgress.current.machineDoorOpen = true;
				GameProgress.current.puzzleOnFloor = true;
			});
			var manager = shed.Manager;
			var light = shed.Switch;

			Assert.True(shed.LitThing.activeSelf);
			Assert.False(shed.DarkThing.activeSelf);
			Assert.True(manager.ambienceAfterLightsOn.activeSelf);
			Assert.True(light.powered && light.lightsOn);
			Assert.Same(light.onTexture, light.handleSprite.GetComponent<SpriteRenderer>().sprite);
			Assert.False(shed.Poker.gameObject.activeSelf);
			// CurrentClip is ShelfBreak even though auto-play was off, so restoring brokeShelves
			// is what sets the clip.
			Assert.Equal("ShelfBreak", manager.shelfBreak.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(manager.shelfBreakDescriber.activeSelf);
			Assert.False(manager.MachineDoor.activeSelf || manager.MachineDoorAnimation.activeSelf);
			Assert.True(manager.MachineKeyHole.activeSelf);
			Assert.True(shed.PuzzleBox.gameObject.activeSelf);
			Assert.False(manager.puzzleBox.activeSelf);
			Assert.Equal("For Lily", manager.boxText.GetComponent<Text>().text);
			// With hasPoker set, Poker is in the first inventory slot.
			Assert.Equal("Poker", shed.Level.Slots[0].currentItem);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackThroughTheMachineSynovoClimbsOutAndTheShedDoorLeadsToArthursRoom()
		{
			var shed = Load(() => GameProgress.current.arrivingBackInShed = true);
			var level = shed.Level;
			var manager = shed.Manager;
			// On arriving back, the player is hidden and both cursor and clicks are off until
			// SynovoGetOutOfMachine shows.
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Cursor.enabled || level.Clicks.enabled);

			Assert.True(level.RunUntil(() => manager.SynovoGetOutOfMachine.activeSelf));
			Assert.Equal(new Vector3(76f, -2.3f, -108.2f), level.Player.transform.position);
			Assert.True(manager.DougalWithNote.activeSelf);
			Assert.False(manager.puzzleBox.activeSelf || manager.MachineDoor.activeSelf || shed.Poker.gameObject.activeSelf);
			// The exit that Load pointed at BackGarden now leads to ArthursRoom, and the exit
			// object itself is hidden.
			Assert.Equal("ArthursRoom", manager.Exit.GetComponent<BigWorldLevelLoader>().level);
			Assert.False(manager.Exit.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheShelvesStepsBreakUnderSynovoThenFromTheStoolHeKnocksThePuzzleBoxDown()
		{
			var shed = Load(() =>
			{
				GameProgress.current.shedLightOn = true;
				GameProgress.current.hasStool = true;
			});
			var level = shed.Level;
			var shelves = shed.Shelves;

			// With the light on, the first click climbs the shelves. That breaks the steps, sets
			// brokeShelves in memory and in the save, and plays ShelfBreak.
			level.Click(shelves.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.brokeShelves));
			Assert.Equal(shelves.desiredPlayerLocation, level.Player.transform.position);
			Assert.Equal("ClimbShelves", level.Clip);
			Assert.Equal("ShelfBreak", shelves.shelfBreak.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(level.Saved().brokeShelves);
			Assert.True(level.RunUntil(() => shelves.shelfBreakDescriber.activeSelf && level.Clicks.enabled && !level.Cursor.HideCursor));

			// Now that the steps are broken, a click only shows the shelves' sentence.
			level.Click(shelves.gameObject);
			Assert.Equal("The steps are broken.", level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));

			// The click walked him up to the shelves (there is no floor plan to stop him); he steps back first.
			level.ClickAt(new Vector3(0f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Walker.idle));

			// Using the stool consumes it: hasStool is cleared, no slot holds Stool, and
			// stoolUsedOnShelves and puzzleOnFloor are both set while the player is hidden.
			HomeScene.Use(level, "Stool", shelves.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.stoolUsedOnShelves));
			Assert.True(GameProgress.current.puzzleOnFloor);
			Assert.False(GameProgress.current.hasStool);
			Assert.Null(HomeScene.SlotOf(level, "Stool"));
			Assert.False(level.Player.activeSelf);
			Assert.Equal("PlaceStoolAndClimbandFall", shelves.stoolAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			// Once the player reappears, the floor box is shown, the shelf box is hidden and
			// control is back.
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.True(shed.PuzzleBox.gameObject.activeSelf);
			Assert.False(shed.Manager.puzzleBox.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ThePokerIsTakenAndTheFallenPuzzleBoxPlaysItsCloseUp()
		{
			var shed = Load(() =>
			{
				GameProgress.current.shedLightOn = true;
				GameProgress.current.puzzleOnFloor = true;
			});
			var level = shed.Level;

			// Taking the poker opens the inventory display. After 3 seconds a click at (0, -60)
			// closes it. The test waits for clicks and the walker before making the next click.
			level.Click(shed.Poker.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.hasPoker));
			Assert.NotNull(HomeScene.SlotOf(level, "Poker"));
			Assert.True(level.RunUntil(() => level.Inventory.showingDisplay));
			EngineHost.RunFor(3f);
			level.ClickAt(new Vector3(0f, -60f, 0f));
			Assert.True(level.RunUntil(() => !level.Inventory.showingDisplay && level.Clicks.enabled && !level.Walker.frozen));

			// Picking up the box moves the flag from puzzleOnFloor to hasPuzzleForLily and starts
			// a close-up. The camera stays at one fixed point with the walker disabled while both
			// lines play, then moves to another once synovoPickUpAnimation shows.
			level.Click(shed.PuzzleBox.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.hasPuzzleForLily));
			Assert.False(GameProgress.current.puzzleOnFloor);
			Assert.NotNull(HomeScene.SlotOf(level, "SimplePuzzleBox"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "A puzzle box!"));
			Assert.Equal(new Vector3(-130.2f, 57f, -317.7f), level.Camera.transform.position);
			Assert.Same(level.Voice.clips[14], level.Voice.talk.clip);
			Assert.False(level.Walker.enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Lily will love it."));
			Assert.True(level.RunUntil(() => shed.Manager.synovoPickUpAnimation.activeSelf));
			Assert.Equal(new Vector3(55f, 57f, -82f), level.Camera.transform.position);
			Assert.False(shed.PuzzleBox.gameObject.activeSelf);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			// After the close-up, the player settles with Settle_UpRight and the inventory display
			// opens again.
			Assert.Equal("Settle_UpRight", level.Clip);
			Assert.True(level.RunUntil(() => level.Inventory.showingDisplay));
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
