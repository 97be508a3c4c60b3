/*
 * Builds the bedroom level in a test scene and plays its morning puzzle through clicks and
 * inventory uses, checking subtitles, voice clips, pose objects and progress flags. Load passes
 * LevelScene.Load a setup callback that puts a MorningPuzzleManager on the camera and wires it to
 * the subtitle box, voice, sound effects, hints, blackness fade, the pose objects from Poses and
 * DougalPoses, and plain placeholder objects; the callback also fills a Bedroom holder. One test
 * takes the whole dressing order through to the exit and the loading scene. The other clicks
 * things too early and checks that nothing changes. Before each click, the tests wait with
 * RunUntil for the puzzle to be idle, not talking and showing the cursor.
 */
using System.Collections.Generic;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class BedroomTests : GameTest
	{
		// Synovo's and Dougal's poses are sprites that take each other's place; each pose with a clip plays it when shown.
		private static readonly Dictionary<string, string> Poses = new Dictionary<string, string>
		{
			{ "SynovoShirtGrab", "GrabShirt" }, { "SynovoGiveMeStick", "Dialogue_GiveMeStick" },
			{ "SynovoTrouserReachFail", "SynovoTrouserReachFail" }, { "SynovoTrouserReachFailNoShirt", "SynovoTrousersReachFailNoShirt" },
			{ "SynovoTrouserReachWithStick", "SynovoTrouserReachSuccess" }, { "SynovoFindSandwich", "SynovoFindSandwich" },
			{ "SynovoPutSandwichAway", "SynovoPutAwaySandwich" }, { "SynovoStickGrab", "GrabStick" },
			{ "SynovoBootsGrab", "GrabBootsWithShirt" }, { "SynovoBootsGrabWithSweater", "GrabBootsWithSweater" },
			{ "SynovoSandwichFind", "FindSandwich" }, { "SynovoSpinDougal", "SynovoSpinDougal" },
			{ "SynovoSpinDougal2", "SynovoSpinDougal2" }, { "SynovoGiveDougalSandwich", "GiveSandwich" },
			{ "SynovoThrowingSandwich", "ThrowSandwich" }, { "SynovoTakingSweater", "GrabSweater" },
			{ "SynovoLeaving", "GetOutOfBed" }, { "DougalEatSandwich", "DougalChewingSandwich" },
			{ "DougalRollLeft", "DougalSpinToLeft" }, { "DougalBiteSweater", "DougalGrabSweater" },
			{ "DougalRollWithSweaterRight", "DougalSpinToRight" }, { "DougalLostSweaterGainStick", "DougalLostSweaterGainStick" },
			{ "DougalLeave", "DougalLeave" }
		};

		// Dougal's clickable poses, all on the bunk where he lies.
		private static readonly string[] DougalPoses =
		{
			"DougalUnderShirt", "DougalChewingStick", "DougalStickYawn", "DougalNoStick", "DougalBadBreatheRight", "DougalOnHisBack",
			"DougalChewSweaterLeft", "DougalChewSweaterRight", "DougalChewSweaterYawn", "DougalSleepWithStick"
		};

		/// <summary>
		/// The objects the tests read after Load returns; the setup callback fills these fields.
		/// </summary>
		private sealed class Bedroom
		{
			public LevelScene Level;
			public MorningPuzzleManager Puzzle;
			public SFXManager Sfx;
			public BlacknessFade Blackness;
		}

		/// <summary>
		/// The tests read bedroom.Puzzle and bedroom.Level straight after this returns, so the
		/// callback's assignments are expected to be in place by then.
		/// </summary>
		private static Bedroom Load()
		{
			var bedroom = new Bedroom();
			bedroom.Level = LevelScene.Load("Bedroom", s =>
			{
				// The bedroom's items (Stick, Sandwich) are its own: its inventory is not the one GameData rebuilds from
				// the flags (tag "Inventory"), which would drop them whenever a slot is emptied.
				s.Inventory.gameObject.tag = "Untagged";
				// Registers the achievement that the first test checks with LevelScene.Unlocked at
				// the exit.
				s.Achievements(new SteamAchievement("FinishedBedroom", 25));
				// Runs before the puzzle components are added, because Prepare hands the pad
				// movement its animator.
				HomeScene.Prepare(s);
				var puzzle = bedroom.Puzzle = s.Camera.AddComponent<MorningPuzzleManager>();
				puzzle.inventory = s.Inventory.gameObject;
				puzzle.textDisplayBox = s.Subtitle.gameObject;
				HomeScene.Lines(s.Subtitle.gameObject, "Bedroom line", 44);
				puzzle.dialogueAudio = s.Voice.gameObject;
				puzzle.sfxManager = (bedroom.Sfx = HomeScene.Sfx()).gameObject;
				puzzle.hintManager = HomeScene.Hints().gameObject;
				puzzle.cursorTextHolder = s.CursorLabel.gameObject;
				// The blackness object starts active, and a BlacknessFade is added to it.
				puzzle.blackness = HomeScene.Plain("Blackness", true);
				bedroom.Blackness = puzzle.blackness.AddComponent<BlacknessFade>();

				// Each entry becomes an inactive clip object named by its key, playing the clip
				// named by its value, and is set on the puzzle field of the same name; e.g.
				// SynovoStickGrab plays GrabStick.
				foreach (var pose in Poses)
				{
					LevelScene.Set(puzzle, pose.Key, HomeScene.Clip(pose.Key, pose.Value));
				}
				foreach (var name in DougalPoses)
				{
					// All of Dougal's poses share the tag DougalBedroom, the position (100, 40,
					// -10) and the cursor text "Dougal". Only DougalUnderShirt starts active,
					// which is the state the first click expects.
					LevelScene.Set(puzzle, name, HomeScene.Thing(name, "DougalBedroom", new Vector3(100f, 40f, -10f), name == "DougalUnderShirt", "Dougal"));
				}
				// The two yawn poses get an animator with an empty library.
				puzzle.DougalStickYawn.AddComponent<tk2dSpriteAnimator>().Library = new tk2dSpriteAnimation();
				puzzle.DougalChewSweaterYawn.AddComponent<tk2dSpriteAnimator>().Library = new tk2dSpriteAnimation();
				// Every other object the puzzle reads is a plain, inactive sprite object set on
				// the field of the same name.
				foreach (var name in new[] { "SynovoIdleWithShirt", "SynovoIdleWithSweater", "SynovoTouchFloor", "DougalChewingStickHotSpot",
					"DougalChewSweaterHotSpot", "Dougal", "lilyRollLeft", "lilyAnnoyed", "monologue", "sandwich", "XboxController", "sweaterHotSpot",
					"lilyHotSpot", "bootsHotSpot", "trousersHotSpot", "loopingLilySounds", "loopingDougalChewingStick",
					"loopingDougalChewJumperAndYawn", "loopingDougalBadBreathe", "stickOnFloor" })
				{
					LevelScene.Set(puzzle, name, HomeScene.Plain(name));
				}
				// Unlike the plain objects above, these two idle poses start active.
				puzzle.SynovoIdle = HomeScene.Plain("SynovoIdle", true);
				puzzle.lilyIdleLeft = HomeScene.Plain("lilyIdleLeft", true);
				puzzle.dougalsHotSpot = HomeScene.HotSpot("DougalsHotSpot");
				// The stick and chewSweater start inactive. The sweater is active but not drawn,
				// so the half sandwich can still be used on it.
				puzzle.Lily = HomeScene.Thing("Lily", "Lily", new Vector3(-100f, 40f, -10f), true, "Lily");
				puzzle.stick = HomeScene.Thing("Stick", "Untagged", new Vector3(140f, 0f, -10f), false, "Stick");
				puzzle.sweater = HomeScene.Thing("Sweater", "Untagged", new Vector3(-100f, 0f, -10f), true, "Sweater");
				puzzle.sweater.GetComponent<Renderer>().enabled = false;
				puzzle.chewSweater = HomeScene.Thing("ChewSweater", "Untagged", new Vector3(60f, 40f, -10f), false, "Sweater");
				// Trousers, boots and exit are not puzzle fields, so the tests look them up by
				// name through Find.
				HomeScene.Thing("Trousers", "Untagged", new Vector3(-60f, -40f, -10f), true, "Trousers");
				HomeScene.Thing("Boots", "Untagged", new Vector3(-20f, -40f, -10f), true, "Boots");
				HomeScene.Thing("Exit", "Untagged", new Vector3(150f, -40f, -10f), true, "Door");
			});
			return bedroom;
		}

		/// <summary>
		/// GameObject.Find only returns active objects, so a null result after the trousers are
		/// taken means they are gone or hidden.
		/// </summary>
		private static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}

		[Fact]
		public void GettingDressedInOrderWithoutWakingLilyFinishesTheBedroomAndLoadsTheHouse()
		{
			var bedroom = Load();
			var level = bedroom.Level;
			var puzzle = bedroom.Puzzle;
			var progress = GameProgress.current;
			EngineHost.RunFor(1f);
			Assert.Equal("Bedroom line 0", level.Subtitle.text);
			Assert.Same(level.Voice.clips[10], level.Voice.talk.clip);
			// Allows up to 20 seconds for the opening to finish.
			Assert.True(level.RunUntil(() => puzzle.idle, 20f));
			Assert.True(puzzle.SynovoTouchFloor.activeSelf);
			Assert.Equal("I need to get dressed without waking Lily.", puzzle.hintManager.GetComponent<HintManager>().currentProblem.GetComponent<UnityEngine.UI.Text>().text);

			// The shirt: Dougal sleeps under it, and chews a stick once it is off him.
			level.Click(puzzle.DougalUnderShirt);
			// The shirt flag is already set when the click returns, without waiting.
			Assert.True(progress.hasShirt);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 36"));
			Assert.True(puzzle.DougalChewingStick.activeSelf);
			// The stick can only be taken while Dougal yawns, so this waits for the yawn pose as
			// well as for idle.
			Assert.True(level.RunUntil(() => puzzle.DougalStickYawn.activeSelf && puzzle.idle && !puzzle.talking));

			// The stick, while he yawns.
			level.Click(puzzle.stick);
			Assert.True(progress.hasStick);
			Assert.Equal("Bedroom line 43", level.Subtitle.text);
			// The Stick slot fills some time after the click, so this waits for it.
			Assert.True(level.RunUntil(() => HomeScene.SlotOf(level, "Stick") != null));
			Assert.True(puzzle.DougalNoStick.activeSelf);
			Assert.True(level.RunUntil(() => level.Inventory.showingDisplay && puzzle.idle && !puzzle.talking));

			// The trousers, hooked with the stick; a sandwich was in their pocket.
			HomeScene.Use(level, "Stick", Find("Trousers"));
			Assert.True(progress.hasTrousers);
			Assert.True(level.RunUntil(() => HomeScene.SlotOf(level, "Sandwich") != null));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 37"));
			// Allows 15 seconds for the sandwich scene to finish before going on.
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor, 15f));
			Assert.True(Find("Trousers") == null);

			// The sandwich to Dougal: half of it comes back, and so does his bad breath.
			HomeScene.Use(level, "Sandwich", puzzle.DougalNoStick);
			Assert.True(progress.dougalHasBadBreath);
			// The Sandwich slot is emptied and a Half Sandwich slot appears, while the Stick stays
			// in its slot.
			Assert.Null(HomeScene.SlotOf(level, "Sandwich"));
			Assert.NotNull(HomeScene.SlotOf(level, "Half Sandwich"));
			Assert.NotNull(HomeScene.SlotOf(level, "Stick"));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 13"));
			Assert.Same(level.Voice.clips[28], level.Voice.talk.clip);
			// Waits until the subtitle is cleared to string.Empty and the bad-breath pose is
			// showing.
			Assert.True(level.RunUntil(() => puzzle.DougalBadBreatheRight.activeSelf && level.Subtitle.text == string.Empty && puzzle.idle && !level.Cursor.HideCursor));

			// The stick turns him over: Lily rolls off the sweater.
			HomeScene.Use(level, "Stick", puzzle.DougalBadBreatheRight);
			Assert.True(level.RunUntil(() => progress.jumperIsFree));
			Assert.True(puzzle.lilyRollLeft.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 25"));
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));

			// The half sandwich on the sweater: Dougal bites it and chews the sweater.
			HomeScene.Use(level, "Half Sandwich", puzzle.sweater);
			Assert.Equal("Bedroom line 35", level.Subtitle.text);
			Assert.Null(HomeScene.SlotOf(level, "Half Sandwich"));
			Assert.True(level.RunUntil(() => progress.dougalChewingJumper));
			Assert.True(puzzle.chewSweater.activeSelf);

			// The stick for the sweater, while he yawns.
			Assert.True(level.RunUntil(() => puzzle.DougalChewSweaterYawn.activeSelf && puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));
			HomeScene.Use(level, "Stick", puzzle.chewSweater);
			// Using the stick on the chewed sweater gives it up: its slot is gone before the
			// sweater flag is set.
			Assert.Null(HomeScene.SlotOf(level, "Stick"));
			Assert.True(level.RunUntil(() => progress.hasJumper));
			Assert.True(level.RunUntil(() => puzzle.DougalSleepWithStick.activeSelf && puzzle.idle && !level.Cursor.HideCursor));

			// The boots: dressed, and Dougal leaves.
			level.Click(Find("Boots"));
			Assert.True(progress.hasBoots);
			Assert.Equal("Bedroom line 42", level.Subtitle.text);
			Assert.True(level.RunUntil(() => progress.fullyDressed));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 41"));
			Assert.True(puzzle.lilyAnnoyed.activeSelf);
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));

			// The door.
			level.Click(Find("Exit"));
			Assert.True(puzzle.SynovoLeaving.activeSelf);
			// The achievement is unlocked as soon as the exit click returns, before the scene
			// changes.
			Assert.True(LevelScene.Unlocked("FinishedBedroom"));
			// Leaving goes through LoadingScene, with "House" as the level to load.
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("House", progress.LevelToLoad);
			Assert.True(progress.hasShirt && progress.hasStick && progress.hasTrousers && progress.hasBoots && progress.hasJumper);
			// EngineHost.Exceptions stays empty only if nothing threw during the whole run.
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TooEarlyTheTrousersAreOutOfReachTheDoorIsRefusedAndLilyIsOnlyDescribed()
		{
			var bedroom = Load();
			var level = bedroom.Level;
			var puzzle = bedroom.Puzzle;
			Assert.True(level.RunUntil(() => puzzle.idle, 20f));

			level.Click(Find("Trousers"));
			Assert.True(puzzle.SynovoTrouserReachFailNoShirt.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 40"));
			Assert.Same(level.Voice.clips[25], level.Voice.talk.clip);
			Assert.True(puzzle.SynovoIdle.activeSelf);
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));

			level.Click(Find("Exit"));
			Assert.Equal("Bedroom line 33", level.Subtitle.text);
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));

			level.Click(puzzle.Lily);
			Assert.Equal("Bedroom line 3", level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bedroom line 4"));
			Assert.True(level.RunUntil(() => puzzle.idle && !puzzle.talking && !level.Cursor.HideCursor));

			// None of these clicks set a flag, removed the trousers or started the leaving pose.
			Assert.False(GameProgress.current.hasTrousers || GameProgress.current.hasShirt || puzzle.SynovoLeaving.activeSelf);
			Assert.True(Find("Trousers") != null);
			Assert.Equal("Bedroom", SceneManager.GetActiveScene().name);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
