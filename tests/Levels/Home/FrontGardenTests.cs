/*
 * Builds one of the front garden scenes, FrontGarden for Synovo or FrontGardenLily for Lily, and
 * tests its scene manager, letterbox, letter close-up and gnome. Load sets lastLevel to "House"
 * and runs any flag setter before adding the components, so each test can start the garden in a
 * different state. The Garden holder returns the wired components. Loader attaches
 * BigWorldLevelLoaders, and the tests check which level one sent for by reading
 * GameProgress.LevelToLoad once LoadingScene is active. The tests cover coming home through the
 * machine, reading the letters and taking the crystal, the garden once the crystal is taken, and
 * smashing the gnome with Lily's sword.
 */
using System;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class FrontGardenTests : GameTest
	{
		/// <summary>
		/// Used both to set up the letterbox and to check where the camera goes for the close-up.
		/// </summary>
		private static readonly Vector3 LetterView = new Vector3(0f, 300f, -100f);

		/// <summary>
		/// The components the tests drive, filled by the setup callback.
		/// </summary>
		private sealed class Garden
		{
			public LevelScene Level;
			public FrontGardenSceneManager Manager;
			public Letterbox Letterbox;
			public LetterBoxManager Letters;
			public ExitGnome Gnome;
		}

		/// <summary>
		/// scene is the level name; setFlags runs inside the callback after lastLevel is set, e.g.
		/// arrivingBackInShed = true for the homecoming test.
		/// </summary>
		private static Garden Load(string scene, Action setFlags = null)
		{
			var garden = new Garden();
			garden.Level = LevelScene.Load(scene, s =>
			{
				// The homecoming test expects this to have become "FrontGarden" by the time the
				// next level loads.
				GameProgress.current.lastLevel = "House";
				if (setFlags != null)
				{
					setFlags();
				}
				HomeScene.Prepare(s);
				// Lily's inventory mode is on only in the FrontGardenLily scene.
				s.Inventory.playingAsLily = scene == "FrontGardenLily";
				// Registers the achievement the gnome test checks with LevelScene.Unlocked.
				s.Achievements(new SteamAchievement("ChoppedGnome", 15));
				s.Camera.AddComponent<tk2dParallaxCamera>();
				s.Camera.AddComponent<CameraFollow>();
				var sfx = HomeScene.Sfx().gameObject;

				var manager = garden.Manager = new GameObject("FrontGardenSceneManager").AddComponent<FrontGardenSceneManager>();
				manager.playerSynovo = s.Player;
				manager.textDisplayBox = s.Subtitle.gameObject;
				manager.dialogueAudio = s.Voice.gameObject;
				manager.sfxManager = sfx;
				manager.myCams = new[] { s.Camera };
				manager.desiredNinaCameraPosition = new Vector3(-100f, 0f, -100f);
				for (int i = 1; i <= 10; i++)
				{
					LevelScene.Set(manager, "englishLine" + i, "News line " + i);
				}
				// These start inactive. The group below starts active, and the tests see flags
				// switch members of both groups.
				foreach (var name in new[] { "FrontDoor", "talkingAnimation", "pathAfterCrystal", "musicArthur", "musicArthurNews", "motorbike", "brokenGnome" })
				{
					LevelScene.Set(manager, name, HomeScene.Plain(name));
				}
				foreach (var name in new[] { "pathBeforeCrystal", "mouse", "music", "regularGnome", "inputPopUpLetter" })
				{
					LevelScene.Set(manager, name, HomeScene.Plain(name, true));
				}
				manager.runningOutOfDoor = HomeScene.Clip("RunningOutOfDoor", "RunOutOfHouse");
				// The homecoming cutscene ends through this loader, which sends the game to
				// HouseLily.
				manager.levelLoader = Loader(s, new GameObject("NinaLevelLoader"), "HouseLily").gameObject;

				// The letterbox on the gate, and what is in it seen close up.
				var box = garden.Letterbox = HomeScene.Thing("Letterbox", "Letterbox", new Vector3(100f, 40f, -10f), true, "Letterbox").AddComponent<Letterbox>();
				box.player = s.Player;
				box.desiredPosition = new Vector3(100f, 10f, -5f);
				box.inventoryManager = s.Inventory.gameObject;
				box.sfxManager = sfx;
				// The lid clip starts active with automatic play turned off; once the box opens,
				// the letterbox test expects OpenLid as its current clip.
				box.lid = HomeScene.Clip("Lid", "OpenLid", true);
				box.lid.GetComponent<tk2dSpriteAnimator>().playAutomatically = false;
				box.hotSpot = HomeScene.Plain("LetterboxHotSpot", true);
				box.desiredCameraPosition = LetterView;
				box.cameras = new[] { s.Camera };
				var letters = garden.Letters = HomeScene.Plain("LetterBoxZoomIn", true).AddComponent<LetterBoxManager>();
				// The close-up starts disabled, and the letterbox test waits for it to become
				// enabled after the box opens.
				letters.enabled = false;
				box.letterBoxZoomIn = letters.gameObject;
				letters.myPlayer = s.Player;
				letters.inventoryManager = s.Inventory.gameObject;
				letters.textDisplayBox = s.Subtitle.gameObject;
				letters.dialogueAudio = s.Voice.gameObject;
				letters.sfxManager = sfx;
				letters.cameras = new[] { s.Camera };
				letters.desiredCameraPosition = new Vector3(0f, 0f, -100f);
				// The letterbox test waits 1.3 seconds between clicks on the letters, longer than
				// this delay.
				letters.clickDelayTimer = 0.5f;
				for (int i = 1; i <= 14; i++)
				{
					LevelScene.Set(letters, "englishLine" + i, "Letter line " + i);
				}
				foreach (var name in new[] { "letter1Display", "letter2Display", "letter3Display", "packageLetter", "packageOpen", "bButton" })
				{
					LevelScene.Set(letters, name, HomeScene.Plain(name));
				}
				foreach (var name in new[] { "letter1", "letter2", "letter3", "hotSpot", "letterBoxInputPopUp" })
				{
					LevelScene.Set(letters, name, HomeScene.Plain(name, true));
				}
				letters.hitBox = HomeScene.Thing("Letters", "Letters", new Vector3(0f, 300f, -10f));
				// The crystal starts inactive. The test expects it to appear, and the letters hit
				// box to go, once the talking letter starts.
				letters.crystalHitBox = HomeScene.Thing("Crystal", "Crystal", new Vector3(40f, 300f, -10f), false);
				// The close-up shares the manager's two path objects, so taking the crystal is
				// seen in the manager: pathAfterCrystal on, pathBeforeCrystal off.
				letters.pathBefore = manager.pathBeforeCrystal;
				letters.pathAfter = manager.pathAfterCrystal;

				// The gnome by the path, and the way out it guards.
				var gnome = HomeScene.Thing("Gnome", "Gnome", new Vector3(-100f, 40f, -10f), true, "Gnome");
				var g = garden.Gnome = gnome.AddComponent<ExitGnome>();
				g.myPlayer = s.Player;
				// The player is moved to desiredPlayerLocation for the swing and stands at
				// newPlayerPosition afterwards; the gnome test asserts both.
				g.desiredPlayerLocation = new Vector3(-100f, 10f, -5f);
				g.newPlayerPosition = new Vector3(-80f, 10f, -5f);
				g.inventoryManager = s.Inventory.gameObject;
				g.textDisplayBox = s.Subtitle.gameObject;
				g.dialogueHolder = s.Voice.gameObject;
				g.sfx = sfx;
				// After the smash the gnome becomes a Sentence whose line1 is this text; the other
				// two lines are spoken during the swing.
				g.englishLine1 = "What's left of the gnome.";
				g.englishLine2 = "Sorry, gnome.";
				g.englishLine3 = "Hiyah!";
				g.objectToAnimate = HomeScene.Clip("SwordSwing", "SmashGnome");
				g.gnomeSprite = HomeScene.Plain("GnomeSprite", true);
				g.gnomeHeadlessSprite = HomeScene.Plain("GnomeHeadless");
				g.gnomeTrigger = HomeScene.Plain("GnomeTrigger", true);
				g.gnomeBarrier = HomeScene.Plain("GnomeBarrier");
				g.exitHotSpot = HomeScene.Plain("ExitHotSpot");
				g.exitInputPopUp = HomeScene.Plain("ExitInputPopUp");
				// The exit pop-up gets a box collider and an InputPopUp, whose typeOfObject the
				// gnome test expects to be "Exit" after the smash.
				g.exitInputPopUp.AddComponent<BoxCollider>();
				var popUp = g.exitInputPopUp.AddComponent<InputPopUp>();
				popUp.myPopUp = HomeScene.Plain("ExitPopUp");
				// The gate starts inactive and untagged. The gnome test expects it active and
				// tagged "Exit" once the gnome is broken.
				g.Exit = HomeScene.Thing("GardenGate", "Untagged", new Vector3(-160f, -40f, -10f), false, "Road");
				Loader(s, g.Exit, "SwampBridgePuzzle").desiredPlayerLocation = new Vector3(-160f, -60f, -5f);
			});
			return garden;
		}

		/// <summary>
		/// Adds a BigWorldLevelLoader to go with the player, the target level and a new inactive
		/// BlackFade carrying a BlacknessFade. The loader is returned so callers can set more on
		/// it, such as desiredPlayerLocation.
		/// </summary>
		private static BigWorldLevelLoader Loader(LevelScene s, GameObject go, string level)
		{
			var loader = go.AddComponent<BigWorldLevelLoader>();
			loader.myPlayer = s.Player;
			loader.level = level;
			loader.blackFade = HomeScene.Plain("BlackFade");
			loader.blackFade.AddComponent<BlacknessFade>();
			return loader;
		}

		[Fact]
		public void ComingHomeThroughTheMachineSynovoRunsOutHearsTheNewsOfArthurAndTheGameMovesOn()
		{
			// Starting with arrivingBackInShed set shows the broken gnome, motorbike and Arthur
			// music, hides the player, turns clicks off and hides the cursor.
			var garden = Load("FrontGarden", () => GameProgress.current.arrivingBackInShed = true);
			var level = garden.Level;
			var manager = garden.Manager;
			Assert.False(level.Player.activeSelf);
			Assert.True(manager.runningOutOfDoor.activeSelf);
			Assert.True(manager.brokenGnome.activeSelf && manager.motorbike.activeSelf && manager.musicArthur.activeSelf);
			Assert.False(manager.regularGnome.activeSelf || manager.music.activeSelf || level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);

			Assert.True(level.RunUntil(() => manager.talkingAnimation.activeSelf));
			Assert.False(manager.runningOutOfDoor.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "News line 1"));
			Assert.Same(level.Voice.clips[2], level.Voice.talk.clip);
			// The news runs long, so each of these waits allows 30 seconds.
			Assert.True(level.RunUntil(() => level.Subtitle.text == "News line 6", 30f));
			Assert.Equal(manager.desiredNinaCameraPosition, level.Camera.transform.position);
			Assert.True(manager.musicArthurNews.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "News line 10", 30f));
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene", 30f));
			Assert.Equal("HouseLily", GameProgress.current.LevelToLoad);
			Assert.Equal("FrontGarden", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheLetterboxHoldsLettersAPackageATalkingLetterAndArthursCrystal()
		{
			var garden = Load("FrontGarden");
			var level = garden.Level;
			var box = garden.Letterbox;
			var letters = garden.Letters;

			level.Click(box.gameObject);
			Assert.True(level.RunUntil(() => level.Clip == "OpenLetterbox"));
			Assert.Equal(box.desiredPosition, level.Player.transform.position);
			Assert.True(box.Opened);
			Assert.True(level.RunUntil(() => letters.enabled));
			Assert.Equal(LetterView, level.Camera.transform.position);
			// The close-up is expected to change the camera's orthographic size to 147.
			Assert.Equal(147f, level.Camera.GetComponent<Camera>().orthographicSize);
			Assert.False(level.Player.activeSelf);
			Assert.Equal("OpenLid", box.lid.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

			level.Click(letters.hitBox);
			Assert.Equal("Letter line 1", level.Subtitle.text);
			Assert.True(letters.letter1Display.activeSelf);
			Assert.Same(level.Voice.clips[11], level.Voice.talk.clip);
			EngineHost.RunFor(1.3f);
			level.Click(letters.hitBox);
			Assert.Equal("Letter line 2", level.Subtitle.text);
			Assert.True(letters.letter2Display.activeSelf);
			Assert.False(letters.letter1Display.activeSelf);
			EngineHost.RunFor(1.3f);
			level.Click(letters.hitBox);
			Assert.Equal("Letter line 3", level.Subtitle.text);
			Assert.True(letters.packageOpen.activeSelf && letters.packageLetter.activeSelf);
			// The package needs a longer pause, 2.1 seconds, before the next click.
			EngineHost.RunFor(2.1f);

			// The talking letter: 46 seconds of Arthur's voice, in English without subtitles.
			level.Click(letters.hitBox);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			Assert.True(letters.letter3Display.activeSelf);
			Assert.True(letters.crystalHitBox.activeSelf);
			Assert.False(letters.hitBox.activeSelf);
			Assert.Equal(string.Empty, level.Subtitle.text);
			EngineHost.RunFor(10f);
			// This early click on the crystal comes while the letter is still playing, and takes
			// nothing. The second click below, made once the cursor is back, is the one that
			// counts.
			level.Click(letters.crystalHitBox);
			Assert.False(GameProgress.current.hasArthurPiece);
			Assert.True(level.RunUntil(() => !level.Cursor.HideCursor, 40f));

			level.Click(letters.crystalHitBox);
			Assert.True(GameProgress.current.hasArthurPiece);
			Assert.Equal("Letter line 4", level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.NotNull(HomeScene.SlotOf(level, "Cell"));
			// The crystal is in the saved data too, not only in GameProgress.current.
			Assert.True(level.Saved().hasArthurPiece);
			Assert.Equal("FindCrystal", level.Clip);
			Assert.Equal(letters.desiredCameraPosition, level.Camera.transform.position);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Letter line 5"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Letter line 6"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.True(garden.Manager.pathAfterCrystal.activeSelf);
			Assert.False(garden.Manager.pathBeforeCrystal.activeSelf);
			Assert.True(level.Inventory.showingDisplay);
			Assert.False(letters.enabled || level.Cursor.HideCursor);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WithArthursCrystalTakenTheLetterboxStaysOpenAndThePathIsTheOneAfter()
		{
			// With the crystal already taken, the letterbox starts open with its collider and
			// hotspot off, the path is the one after, and the Cell is in slot 0.
			var garden = Load("FrontGarden", () => GameProgress.current.hasArthurPiece = true);
			var manager = garden.Manager;

			Assert.True(garden.Letterbox.Opened);
			Assert.False(garden.Letterbox.GetComponent<Collider>().enabled);
			Assert.False(garden.Letterbox.hotSpot.activeSelf);
			Assert.True(manager.pathAfterCrystal.activeSelf);
			Assert.False(manager.pathBeforeCrystal.activeSelf || manager.inputPopUpLetter.activeSelf);
			Assert.True(manager.regularGnome.activeSelf);
			Assert.True(garden.Level.Player.activeSelf);
			Assert.Equal("Cell", garden.Level.Slots[0].currentItem);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void LilysSwordSmashesTheGnomeAndOpensTheWayOut()
		{
			var garden = Load("FrontGardenLily", () => GameProgress.current.gotSword = true);
			var level = garden.Level;
			var gnome = garden.Gnome;

			// Holds the sword from the inventory and clicks the gnome with it.
			HomeScene.Use(level, "Sword", gnome.gameObject);
			Assert.True(gnome.clickedOn);
			Assert.False(gnome.gnomeTrigger.activeSelf);
			Assert.True(level.RunUntil(() => gnome.objectToAnimate.activeSelf));
			Assert.Equal(gnome.desiredPlayerLocation, level.Player.transform.position);
			Assert.False(level.Player.activeSelf || gnome.gnomeSprite.activeSelf);
			// The inventory is disabled while the swing plays and enabled again once the gnome is
			// broken.
			Assert.False(level.Inventory.enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Hiyah!"));
			Assert.Same(level.Voice.clips[27], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Sorry, gnome."));
			Assert.Equal(gnome.newPlayerPosition, level.Player.transform.position);
			Assert.True(level.Player.activeSelf && gnome.gnomeHeadlessSprite.activeSelf);
			Assert.Same(level.Voice.clips[40], level.Voice.talk.clip);

			// The broken flag, the achievement and the newly opened exit all follow the second
			// line.
			Assert.True(level.RunUntil(() => GameProgress.current.gnomeBroken));
			Assert.True(LevelScene.Unlocked("ChoppedGnome"));
			Assert.Equal("Exit", gnome.Exit.tag);
			Assert.True(gnome.Exit.activeSelf && gnome.exitHotSpot.activeSelf && gnome.gnomeBarrier.activeSelf);
			Assert.Equal("Exit", gnome.exitInputPopUp.GetComponent<InputPopUp>().typeOfObject);
			Assert.Equal("Sentence", gnome.tag);
			Assert.Equal("What's left of the gnome.", gnome.GetComponent<Sentence>().line1);
			Assert.True(level.Inventory.enabled && level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);

			// The opened gate's loader sends the game to SwampBridgePuzzle.
			level.Click(gnome.Exit);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("SwampBridgePuzzle", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
