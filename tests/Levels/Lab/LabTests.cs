/*
 * Tests the lab's scene manager in three parts. In the opening, Synovo comes out of the machine.
 * The orb on Arthur's stuff gives the PowerGlobe. Of the two orb slots, the orange one turns the
 * lights on, and the blue one opens the door only while they are on. Lab builds the manager with
 * its objects, two OrbSlot props and two achievements, and Orb adds the orb prop. Place and
 * TakeBack move the globe through the inventory and wait for a slot's tag to change between
 * "LabMachine" and "OrbInSlot", which is how these tests tell whether an orb sits in it. Flags set
 * before Lab is called choose the state the manager restores.
 */
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class LabTests : GameTest
	{
		// The lab as its scene holds it: the manager with its lines, lights, music and effects, and the two orb slots.
		private static LabSceneManager Lab(LevelScene s)
		{
			// These are the two achievements the tests check with LevelScene.Unlocked.
			s.Achievements(new SteamAchievement("OrbAchievement", 5), new SteamAchievement("WelcomeToClonfira", 24));
			var lab = new GameObject("LabSceneManager").AddComponent<LabSceneManager>();
			lab.synovo = s.Player;
			lab.dialogueAudioHolder = s.Voice.gameObject;
			lab.textDisplayBox = s.Subtitle.gameObject;
			lab.englishLine1 = "Where am I?";
			lab.englishLine5 = "Better look around.";
			lab.englishLine6 = "Oof!";
			lab.labSlotOrange = OrbSlot(s, "LabSlotOrange", -100f, lab.gameObject);
			// The blue slot serves as both labSlotBlue and blueSlotMachine.
			lab.labSlotBlue = lab.blueSlotMachine = OrbSlot(s, "LabSlotBlue", 100f, lab.gameObject);
			// The exit starts off; opening the door shows it.
			lab.exit = LevelScene.Thing("Exit", "Exit", new Vector3(0f, 80f, -5f), new Vector3(20f, 20f, 10f));
			lab.exit.SetActive(false);
			// The glow-button objects only exist after Wired creates them, so the slots are linked
			// to them after this call.
			LabScene.Wired<LabSceneManager>(lab.gameObject);
			lab.labSlotOrange.GetComponent<LabMachineSlot>().glowButtons = lab.glowButtonsOrange;
			lab.labSlotBlue.GetComponent<LabMachineSlot>().glowButtons = lab.blueGlowButtons;
			LabScene.Sounds(lab.SFX);
			lab.synovoFromMachine.SetActive(false);
			// It is switched off first. When the manager shows it, the two-second FromMachine clip
			// (20 frames) plays on its own.
			LabScene.Animation(lab.synovoFromMachine, "FromMachine", 2f, true);
			LabScene.Animation(lab.machineDoor, "MachineDoorOpen");
			LabScene.Animation(lab.doorOpeningEffects, "DoorEffects");
			lab.shaker.AddComponent<CustomCameraShake>();
			lab.picturesOfLights.AddComponent<Animator>();
			lab.backupLights.AddComponent<Animator>();
			lab.glowButtonsOrange.AddComponent<SpriteRenderer>();
			foreach (var music in new[] { lab.labMusicProgress, lab.labMusicFinished, lab.Ambience, lab.Ambience2 })
			{
				music.AddComponent<AudioSource>().mute = true;
			}
			lab.Ambience.AddComponent<AmbienceNoise>();
			lab.Ambience2.AddComponent<AmbienceNoise>();
			// Everything the manager shows later starts off, so the checks reflect what the
			// manager itself turned on.
			foreach (var hidden in new[] { lab.labMusic, lab.exitTalkTrigger, lab.floorLights, lab.ArthursStuffAfterOrbTaken, lab.orbInOrange, lab.orbInBlue, lab.glowButtons, lab.doorFXFail, lab.doorFXStarting })
			{
				hidden.SetActive(false);
			}
			return lab;
		}

		/// <summary>
		/// Each slot carries two components: LabMachineSlot, which takes the globe in, and a
		/// disabled ItemPickUp, which gives it back. Both send the player to the same spot below
		/// the slot. orbInPlace is the orb drawn while the globe sits there.
		/// </summary>
		private static GameObject OrbSlot(LevelScene s, string name, float x, GameObject manager)
		{
			var go = LevelScene.Thing(name, "LabMachine", new Vector3(x, 40f, -5f), new Vector3(20f, 20f, 10f));
			go.AddComponent<Sentence>();
			var slot = go.AddComponent<LabMachineSlot>();
			slot.myPlayer = s.Player;
			slot.desiredPlayerLocation = new Vector3(x, 20f, -5f);
			slot.labSceneManager = manager;
			slot.orbInPlace = new GameObject(name + "Orb");
			slot.orbInPlace.AddComponent<MeshRenderer>();
			slot.orbInPlace.SetActive(false);
			var pickUp = go.AddComponent<ItemPickUp>();
			pickUp.myPlayer = s.Player;
			pickUp.desiredPlayerLocation = slot.desiredPlayerLocation;
			pickUp.ItemName = "PowerGlobe";
			pickUp.InteractionAnimationToPlay = "OrbPickUp";
			pickUp.itemTexture = slot.orbInPlace;
			pickUp.inventoryManager = s.Inventory.gameObject;
			pickUp.textDisplayBox = s.Subtitle.gameObject;
			pickUp.labSceneManager = manager;
			pickUp.keepCollider = true;
			pickUp.enabled = false;
			return go;
		}

		[Fact]
		public void OnFirstArrivalSynovoFliesOutOfTheMachineGetsUpOnAClickSpeaksAndIsGivenControl()
		{
			LabSceneManager lab = null;
			var level = LabScene.Load("Lab", s => lab = Lab(s));
			// The arrival flag is set at load, while the player is still hidden and clicks are
			// off.
			Assert.True(GameProgress.current.arrivedInLab);
			Assert.False(level.Player.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);

			// After 3.1 seconds Synovo is coming out of the machine on FromMachine.
			EngineHost.RunFor(3.1f);
			Assert.True(lab.synovoFromMachine.activeSelf);
			Assert.Equal("FromMachine", lab.synovoFromMachine.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Oof!"));
			// A click during the fall is ignored, and the clip stays FromMachine.
			level.ClickAt(Vector3.zero);
			Assert.Equal("FromMachine", lab.synovoFromMachine.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

			// Face down on the floor three seconds after the landing, until the player clicks.
			EngineHost.RunFor(6f);
			level.ClickAt(Vector3.zero);
			// Once he is lying on the floor, a click plays GetUpFromFall, shows "Where am I?" and
			// starts the lab music.
			Assert.Equal("GetUpFromFall", lab.synovoFromMachine.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.Equal("Where am I?", level.Subtitle.text);
			Assert.True(lab.labMusic.activeSelf);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal("FreakOut", level.Clip);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "Better look around."));
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Equal(string.Empty, level.Subtitle.text);
			// At the end of the opening, WelcomeToClonfira is unlocked, and the cursor and walker
			// are released.
			Assert.True(LevelScene.Unlocked("WelcomeToClonfira"));
			Assert.False(level.Cursor.HideCursor);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// The orb on Arthur's stuff: an empty-handed click says its lines and gives the PowerGlobe.
		private static CheckHitOnRelease Orb(LevelScene s, LabSceneManager lab)
		{
			// The orb carries CheckHitOnRelease with two lines and a ListHolder that swaps
			// Arthur's stuff for its emptied version.
			var go = LevelScene.Thing("Orb", "Orb", new Vector3(0f, 60f, -5f), new Vector3(20f, 20f, 10f));
			var orb = go.AddComponent<CheckHitOnRelease>();
			orb.englishLine1 = "A glowing orb.";
			orb.englishLine2 = "I'll take it.";
			orb.textDisplayBox = s.Subtitle.gameObject;
			orb.dialogueHolder = s.Voice.gameObject;
			orb.sfxManager = lab.SFX;
			var list = go.AddComponent<ListHolder>();
			list.objectsToActivate = new[] { lab.ArthursStuffAfterOrbTaken };
			list.objectsToDeActivate = new[] { lab.ArthursStuff };
			go.AddComponent<Sentence>();
			return orb;
		}

		/// <summary>
		/// Selects the PowerGlobe from the inventory, clicks the slot, and waits until the slot's
		/// tag reads OrbInSlot.
		/// </summary>
		private static void Place(LevelScene s, GameObject slot)
		{
			LabScene.Hold(s, "PowerGlobe");
			s.Click(slot);
			Assert.True(s.RunUntil(() => slot.tag == "OrbInSlot"));
			EngineHost.RunFor(0.5f);
		}

		/// <summary>
		/// An empty-handed click takes the globe back. The slot counts as done when its tag is
		/// LabMachine again, clicks are on, and the globe is back in a slot.
		/// </summary>
		private static void TakeBack(LevelScene s, GameObject slot)
		{
			s.Click(slot);
			Assert.True(s.RunUntil(() => slot.tag == "LabMachine" && s.Clicks.enabled));
			Assert.Contains(s.Slots, item => item.inUse && item.currentItem == "PowerGlobe");
		}

		[Fact]
		public void TheOrbGivesThePowerGlobeWhichLightsTheOrangeSlotAndOpensTheDoorFromTheBlueOne()
		{
			LabSceneManager lab = null;
			CheckHitOnRelease orb = null;
			var level = LabScene.Load("Lab", s =>
			{
				GameProgress.current.arrivedInLab = true;
				lab = Lab(s);
				orb = Orb(s, lab);
			});

			// The first line plays on voice clip 15, and clicks stay off until both lines are
			// over. The player then plays OrbPickUp, the globe fills the first slot, and the orb's
			// component is disabled.
			level.Click(orb.gameObject);
			Assert.Equal("A glowing orb.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[15], level.Voice.talk.clip);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "I'll take it."));
			Assert.True(level.RunUntil(() => GameProgress.current.hasLabDoorKey));
			Assert.Equal("PowerGlobe", level.Slots[0].currentItem);
			Assert.True(lab.ArthursStuffAfterOrbTaken.activeSelf);
			Assert.False(lab.ArthursStuff.activeSelf);
			Assert.Equal("OrbPickUp", level.Clip);
			Assert.False(orb.enabled);

			// In the orange slot the globe turns the lights on and clears hasLabDoorKey. A Hat
			// then shows up in the inventory.
			Place(level, lab.labSlotOrange);
			Assert.True(GameProgress.current.labDoorKeyInOrangeSlot);
			Assert.False(GameProgress.current.hasLabDoorKey);
			Assert.True(lab.lightsAreOn);
			Assert.True(lab.picturesOfLights.GetComponent<Animator>().GetBool("LightsOn"));
			Assert.True(lab.labSlotOrange.GetComponent<LabMachineSlot>().orbInPlace.activeSelf);
			Assert.DoesNotContain(level.Slots, item => item.currentItem == "PowerGlobe");
			Assert.Contains(level.Slots, item => item.currentItem == "Hat");

			// Taken out, the orb leaves the lights on for a few seconds: long enough to reach the blue slot.
			TakeBack(level, lab.labSlotOrange);
			Assert.False(GameProgress.current.labDoorKeyInOrangeSlot);
			// Placed in the blue slot while the lights are still on, the globe opens the door. The
			// exit and its collider come on, the blue slot's collider goes off, and the
			// achievement unlocks and is saved.
			Place(level, lab.labSlotBlue);
			Assert.True(GameProgress.current.labDoorKeyInBlueSlot);
			Assert.True(GameProgress.current.labDoorOpen);
			Assert.True(lab.exit.activeSelf);
			Assert.True(lab.exit.GetComponent<Collider>().enabled);
			Assert.False(lab.labSlotBlue.GetComponent<Collider>().enabled);
			Assert.True(LevelScene.Unlocked("OrbAchievement"));
			Assert.True(level.Saved().labDoorOpen);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackInTheLabTheOrbsSitInTheirSlotsTheLightsAreOnAndTheDoorIsOpenAsTheFlagsSay()
		{
			LabSceneManager lab = null;
			var level = LabScene.Load("Lab", s =>
			{
				GameProgress.current.arrivedInLab = true;
				GameProgress.current.labDoorKeyInOrangeSlot = true;
				GameProgress.current.labDoorKeyInBlueSlot = true;
				GameProgress.current.labDoorOpen = true;
				lab = Lab(s);
			});

			// With all four flags set, the lab is restored already solved: both slots hold orbs,
			// have only their pick-up active, and the lights are on.
			Assert.True(level.Player.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.True(lab.labMusic.activeSelf);
			Assert.False(lab.machineDoor.activeSelf);
			foreach (var slot in new[] { lab.labSlotOrange, lab.labSlotBlue })
			{
				Assert.Equal("OrbInSlot", slot.tag);
				Assert.False(slot.GetComponent<LabMachineSlot>().enabled);
				Assert.True(slot.GetComponent<ItemPickUp>().enabled);
			}
			Assert.True(lab.orbInOrange.activeSelf);
			Assert.True(lab.orbInBlue.activeSelf);
			Assert.True(lab.lightsAreOn);
			Assert.True(lab.exit.activeSelf);
			Assert.True(lab.ArthursStuffAfterOrbTaken.activeSelf);
			Assert.False(lab.labMusicFinished.GetComponent<AudioSource>().mute);
			// Restoring the solved lab does not unlock the achievement again.
			Assert.False(LevelScene.Unlocked("OrbAchievement"));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheBlueSlotOpensNothingWithTheLightsOffAndADoorOpenedAfterASecondLightingGivesNoAchievement()
		{
			LabSceneManager lab = null;
			var level = LabScene.Load("Lab", s =>
			{
				GameProgress.current.arrivedInLab = true;
				// hasLabDoorKey is set without the orb being clicked, so Arthur's stuff starts off
				// and the lights start dark.
				GameProgress.current.hasLabDoorKey = true;
				lab = Lab(s);
			});
			Assert.False(lab.ArthursStuff.activeSelf);
			Assert.False(lab.lightsAreOn);

			Place(level, lab.labSlotBlue);
			// With the lights off, the blue slot only plays the failed door effect, which is gone
			// within two seconds.
			Assert.True(lab.doorFXFail.activeSelf);
			Assert.True(GameProgress.current.labDoorKeyInBlueSlot);
			Assert.False(GameProgress.current.labDoorOpen);
			Assert.False(lab.exit.activeSelf);
			EngineHost.RunFor(2f);
			Assert.False(lab.doorFXFail.activeSelf);

			// This sequence lights the lab a second time through the orange slot. The door then
			// opens, but the achievement stays locked.
			TakeBack(level, lab.labSlotBlue);
			Place(level, lab.labSlotOrange);
			TakeBack(level, lab.labSlotOrange);
			Place(level, lab.labSlotOrange);
			TakeBack(level, lab.labSlotOrange);
			Place(level, lab.labSlotBlue);
			Assert.True(GameProgress.current.labDoorOpen);
			Assert.True(lab.exit.activeSelf);
			Assert.False(LevelScene.Unlocked("OrbAchievement"));

			// Without the orb the orange slot's glow runs down and the lights go out.
			Assert.True(level.RunUntil(() => !lab.lightsAreOn));
			Assert.False(lab.picturesOfLights.GetComponent<Animator>().GetBool("LightsOn"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
