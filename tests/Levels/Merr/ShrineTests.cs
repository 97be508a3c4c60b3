/*
 * Loads the Shrine level with a ShrineSceneManager and plays Synovo's part there. The tests cover
 * the state restored on return, breaking the glyphs for the crystal and putting it in Merr's
 * machine, the baby birrel hiding in its pot, and Merr's working loop ending in his bite. Each
 * test sets GameProgress flags and builds its hotspots inside Load's callback, before
 * Fill(shrine). Clicks, item use and RunUntil waits then drive the scene. The asserts read back
 * GameProgress, the saved copy from Saved(), the inventory slots and which objects are active.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	public class ShrineTests : GameTest
	{
		/// <summary>
		/// Reassigned by each Load, so every test reads the manager of its own scene.
		/// </summary>
		private ShrineSceneManager shrine;

		private LevelScene Load(Action<LevelScene> addObjects)
		{
			return LevelScene.Load("Shrine", s =>
			{
				Staging(s);
				shrine = new GameObject("SceneManager").AddComponent<ShrineSceneManager>();
				shrine.glyphs = new GameObject("Glyphs");
				shrine.flower = new GameObject("Flower");
				shrine.dialogueHolder = s.Voice.gameObject;
				// The sorry line at the crystal is checked to play voice clip 9, the number set
				// here.
				shrine.sorryDialogueNumber = 9;
				addObjects(s);
				Fill(shrine);
			});
		}

		// A hotspot the player walks to; on arrival the walk-over plays its clip on the player (or its own object).
		private static WalkOverAnimateAndSpeak Spot(LevelScene s, string name, string tag, float x, string clip)
		{
			var go = LevelScene.Thing(name, tag, new Vector3(x, 30f, -5f), new Vector3(30f, 30f, 10f));
			go.AddComponent<Sentence>();
			var walk = go.AddComponent<WalkOverAnimateAndSpeak>();
			walk.myPlayer = s.Player;
			// The player stops 30 to the right of the hotspot: the glyphs spot at -150 sends the
			// player to (-120, 0, -5), and the machine at 60 sends the player to (90, 0, -5).
			walk.desiredPlayerLocation = new Vector3(x + 30f, 0f, -5f);
			walk.textDisplayBox = s.Subtitle.gameObject;
			walk.inventoryManager = s.Inventory.gameObject;
			walk.animationToPlayOnArrival = clip;
			return walk;
		}

		[Fact]
		public void BackInTheShrineWhatWasDoneThereIsStillDone()
		{
			Load(s =>
			{
				// These flags stand for an earlier visit; the manager shows the matching finished
				// objects and sets hasEnteredShrine by itself.
				GameProgress.current.crystalInMerrMachine = true;
				GameProgress.current.flowerStabbed = true;
				GameProgress.current.hatOnStand = true;
			});
			Assert.True(GameProgress.current.hasEnteredShrine);
			Assert.False(shrine.glyphs.activeSelf);
			Assert.True(shrine.brokenGlyphs.activeSelf);
			Assert.True(shrine.crystalInMachine.activeSelf);
			Assert.False(shrine.flower.activeSelf);
			Assert.True(shrine.stabbedFlower.activeSelf);
			Assert.True(shrine.hatOnStand.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheGloveBreaksTheGlyphsForTheCrystalWhichGoesIntoMerrsMachineAndSynovoSaysSorry()
		{
			WalkOverAnimateAndSpeak glyphs = null, machine = null, crystal = null;
			var level = Load(s =>
			{
				// With hasGlove set, the inventory starts with Glove in slot 0.
				GameProgress.current.hasGlove = true;
				glyphs = Spot(s, "GlyphsSpot", "Glyphs", -150f, "");
				// The glyphs spot plays no clip; using the glove on it ends with hasShrineCrystal
				// set and the glove gone from every slot.
				glyphs.Case = "BrokeGlyphs";
				glyphs.sceneManager = shrine.gameObject;
				machine = Spot(s, "MerrMachine", "MerrMachine", 60f, "UseGloveOnMachine");
				machine.sceneManager = shrine.gameObject;
				crystal = Spot(s, "CrystalInMachine", "Shrine", 120f, "Crystal_SynovoGet");
				crystal.sceneManager = shrine.gameObject;
				crystal.speakAfterAnimation = true;
				crystal.englishLineAfter1 = "Sorry, Merr.";
				crystal.lineAfter1Timer = 1f;
			});
			Assert.True(GameProgress.current.hasEnteredShrine);
			Assert.Equal("Glove", level.Slots[0].currentItem);

			Use(level, "Glove", glyphs.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.hasShrineCrystal));
			Assert.False(shrine.glyphs.activeSelf);
			Assert.True(shrine.brokenGlyphs.activeSelf);
			Assert.False(GameProgress.current.hasGlove);
			Assert.Equal("ShrineCrystal", level.Slots[0].currentItem);
			Assert.DoesNotContain(level.Slots, slot => slot.currentItem == "Glove");
			Assert.True(level.Saved().hasShrineCrystal);
			Assert.True(level.Inventory.showingDisplay);

			// The crystal is used on the machine spot, and the player then plays that spot's
			// arrival clip, UseGloveOnMachine.
			Use(level, "ShrineCrystal", machine.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.crystalInMerrMachine));
			Assert.Equal("UseGloveOnMachine", level.Clip);
			Assert.False(GameProgress.current.hasShrineCrystal);
			Assert.True(shrine.crystalInMachine.activeSelf);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(level.Saved().crystalInMerrMachine);
			// Clicks come back within 5 after the machine clip, and by then no slot is left in
			// use.
			Assert.True(level.RunUntil(() => level.Clicks.enabled, 5f));

			level.Click(crystal.gameObject);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Sorry, Merr."));
			Assert.Same(level.Voice.clips[9], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			// Once clicks return, the sorry line has been cleared.
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		// The baby birrel flies into its pot as Synovo comes near and back out when he leaves; once the flower is
		// stabbed with the screwdriver and the hat is on its stand, it stays in the pot.
		[Fact]
		public void TheBirrelHidesInItsPotUntilTheStabbedFlowerAndTheHatOnItsStandKeepItThere()
		{
			BabyBirrelManager birrel = null;
			WaterPlant flower = null;
			WalkOverAnimateAndSpeak stand = null;
			GameObject placeHat = null;
			var level = Load(s =>
			{
				GameProgress.current.hasScrewdriver = true;
				GameProgress.current.hasHat = true;
				// Created inactive so that filling and activation come after every field is set;
				// components on an inactive object get no Awake until it is activated.
				birrel = Inactive("BabyBirrel").AddComponent<BabyBirrelManager>();
				birrel.BirrelBlink = Anim("BirrelBlink", "Blink", 2f);
				birrel.BirrelLeftTwitch = Anim("BirrelLeftTwitch", "LeftTwitch", 2f);
				birrel.BirrelNibble = Anim("BirrelNibble", "Nibble", 2f);
				birrel.BirrelRightTwitch = Anim("BirrelRightTwitch", "RightTwitch", 2f);
				birrel.BirrelSneeze = Anim("BirrelSneeze", "Sneeze", 2f);
				birrel.BirrelFlyAway = Anim("BirrelFlyAway", "FlyAway", 1f);
				birrel.BirrelFlyBack = Anim("BirrelFlyBack", "FlyBack", 1f);
				birrel.clonfiraClues = new GameObject("ClonfiraClues");
				Fill(birrel);
				birrel.gameObject.SetActive(true);
				// The trigger sits at x = 150, where ClickAt later sends the player; -100 lies
				// well away from it, so walking there leaves the area.
				var area = Trigger("BirrelArea", new Vector3(150f, 0f, 0f), Vector3.one);
				area.transform.localScale = new Vector3(115f, 15f, 64f);
				area.AddComponent<BabyBirrelTrigger>().babyBirrelManager = birrel.gameObject;

				var go = LevelScene.Thing("WaterFlower", "WaterFlower", new Vector3(-60f, 30f, -5f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				flower = go.AddComponent<WaterPlant>();
				flower.myPlayer = s.Player;
				flower.useToolPlayerPosition = new Vector3(-40f, 0f, -5f);
				// The stab is shown by this object while the player object is hidden, as the
				// asserts after the screwdriver use check.
				flower.stabAnimation = Anim("StabFlower", "EndWalkDown", 2f);
				flower.sceneManager = shrine.gameObject;

				stand = Spot(s, "HatStand", "HatStand", -160f, "");
				stand.sceneManager = shrine.gameObject;
				// The chained assignment keeps a reference to the hat animation for the asserts.
				stand.objectToAnimate = placeHat = Anim("PlaceHatOnStand", "PlaceHat", 1f);
				// This is a second clip on the same animator: after hatOnStand is set, the object
				// plays ReactToHat, the line follows, and then the object deactivates.
				AddClip(placeHat.GetComponent<tk2dSpriteAnimator>(), "ReactToHat", 2f);
				stand.englishLineAfter1 = "He likes it.";
				stand.lineAfter1Timer = 1f;
			});
			// At load the birrel is out of the pot, blinking, with its own describer shown.
			Assert.True(birrel.BirrelBlink.activeSelf);
			Assert.True(birrel.birrelDescriber.activeSelf);

			level.ClickAt(new Vector3(150f, 0f, 0f));
			Assert.True(level.RunUntil(() => birrel.BirrelFlyAway.activeSelf));
			Assert.True(birrel.hatStandDescriber.activeSelf);
			Assert.False(birrel.birrelDescriber.activeSelf);
			// The fly-away ends with inPot true and its clip object off; walking out reverses this
			// through FlyBack.
			Assert.True(level.RunUntil(() => birrel.inPot));
			Assert.False(birrel.BirrelFlyAway.activeSelf);
			level.ClickAt(new Vector3(-100f, 0f, 0f));
			Assert.True(level.RunUntil(() => birrel.BirrelFlyBack.activeSelf));
			Assert.True(level.RunUntil(() => !birrel.inPot));
			Assert.True(birrel.birrelDescriber.activeSelf);

			Use(level, "Screwdriver", flower.gameObject);
			Assert.True(level.RunUntil(() => flower.stabAnimation.activeSelf));
			Assert.False(level.Player.activeSelf);
			Assert.True(level.RunUntil(() => GameProgress.current.flowerStabbed));
			Assert.True(level.Player.activeSelf);
			// Stabbing uses up the screwdriver, swaps the flower for the stabbed one, and the save
			// records it.
			Assert.False(GameProgress.current.hasScrewdriver);
			Assert.False(shrine.flower.activeSelf);
			Assert.True(shrine.stabbedFlower.activeSelf);
			Assert.True(level.Saved().flowerStabbed);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));

			Use(level, "Hat", stand.gameObject);
			Assert.True(level.RunUntil(() => placeHat.activeSelf));
			Assert.True(level.RunUntil(() => GameProgress.current.hatOnStand));
			Assert.False(GameProgress.current.hasHat);
			Assert.True(shrine.hatOnStand.activeSelf);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.Equal("ReactToHat", Clip(placeHat));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "He likes it."));
			Assert.True(level.RunUntil(() => !placeHat.activeSelf));
			Assert.True(level.Saved().hatOnStand);

			// With the flower stabbed and the hat on its stand, entering the area again hides
			// clonfiraClues and shows the cubes describer instead.
			level.ClickAt(new Vector3(150f, 0f, 0f));
			Assert.True(level.RunUntil(() => birrel.inPot));
			Assert.False(birrel.clonfiraClues.activeSelf);
			Assert.True(birrel.cubesWithoutClueDescriber.activeSelf);
			level.ClickAt(new Vector3(-100f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Walker.idle));
			// Two more after the player is idle outside the area, the birrel is still in the pot
			// and FlyBack has not started.
			EngineHost.RunFor(2f);
			Assert.True(birrel.inPot);
			Assert.False(birrel.BirrelFlyBack.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		// Merr works on at random (working, picking up his tool, dropping it); walking up to him hides the Merrs for
		// his bite, and the bite cuts to the shed.
		[Fact]
		public void MerrWorksOnUntilHisBiteCutsToTheShed()
		{
			MerrWorkingLoopManager loop = null;
			WalkOverAnimateAndSpeak merr = null;
			var level = Load(s =>
			{
				// Created inactive and activated only after allMerrs is filled, so the loop starts
				// with every field and list entry in place.
				loop = Inactive("MerrLoop").AddComponent<MerrWorkingLoopManager>();
				loop.sceneManager = shrine.gameObject;
				loop.sfxHolder = Sounds();
				loop.toolOnFloor = new GameObject("ToolOnFloor");
				loop.merrWorking = Anim("MerrWorking", "WorkingLoop", 2f);
				loop.merrPickUpTool = Anim("MerrPickUpTool", "MerrPickUpTool", 1f);
				loop.merrDroppingTool = Anim("MerrDroppingTool", "MerrDropTool", 1f);
				// allMerrs holds the machine Merr and the three loop states, and the bite hides
				// them all.
				shrine.allMerrs.Add(new GameObject("MerrAtTheMachine"));
				shrine.allMerrs.Add(loop.merrWorking);
				shrine.allMerrs.Add(loop.merrPickUpTool);
				shrine.allMerrs.Add(loop.merrDroppingTool);
				loop.gameObject.SetActive(true);

				merr = Spot(s, "Merr", "WalkOverAndAnimate", 100f, "");
				merr.sceneManager = shrine.gameObject;
				// checkCaseOnArrival with Case HideMerrs hides every Merr when the player arrives,
				// before the bite clip plays.
				merr.checkCaseOnArrival = true;
				merr.Case = "HideMerrs";
				merr.objectToAnimate = Anim("MerrBite", "Bite_Up", 2f);
			});
			var workers = new[] { loop.merrWorking, loop.merrPickUpTool, loop.merrDroppingTool };
			// At load only the working loop shows; the machine Merr is already hidden.
			Assert.False(shrine.allMerrs[0].activeSelf);
			Assert.True(loop.merrWorking.activeSelf);
			// The loop runs at random, so each step gets its own time limit: up to 20 for picking
			// up the tool, 20 for dropping it, and 5 for the tool to be back on the floor.
			Assert.True(level.RunUntil(() => !loop.toolOnFloor.activeSelf, 20f));
			Assert.True(loop.merrPickUpTool.activeSelf);
			Assert.True(level.RunUntil(() => loop.merrDroppingTool.activeSelf, 20f));
			Assert.True(level.RunUntil(() => loop.toolOnFloor.activeSelf, 5f));
			// Exactly one of the three loop objects is active at a time.
			Assert.Single(workers, worker => worker.activeSelf);

			level.Click(merr.gameObject);
			Assert.True(level.RunUntil(() => merr.objectToAnimate.activeSelf));
			Assert.All(shrine.allMerrs, m => Assert.False(m.activeSelf));
			Assert.Equal("Bite_Up", Clip(merr.objectToAnimate));
			// The bite ends by going through LoadingScene with ShedInterior queued, and it flags
			// both the attack and the return to the shed.
			Assert.True(level.RunUntil(() => Application.loadedLevelName == "LoadingScene"));
			Assert.Equal("ShedInterior", GameProgress.current.LevelToLoad);
			Assert.True(GameProgress.current.merrAttacked);
			Assert.True(GameProgress.current.arrivingBackInShed);
			Assert.Equal("Shrine", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
