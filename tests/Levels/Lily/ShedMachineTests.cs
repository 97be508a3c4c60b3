/*
 * Plays the two shed machine scenes on the engine host and checks that each timed sequence ends by
 * loading the next level. In the first, MachineKeyHole is wired to the level's player, inventory,
 * subtitles, voice, sounds, flashes and fades. Using the key on it runs the climb-in, the lines,
 * the effects and the flashes until LoadingScene comes up with HouseLily as the level to load. In
 * the second, ShedDemoManager runs with its own voice and music sources and must hand on to
 * LabPaxDemo. Blackness builds the fade object that both tests need.
 */
using Game.Tests.Level;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class ShedMachineTests : GameTest
	{
		/// <summary>
		/// A fade component on a fresh object that also carries a mesh renderer.
		/// </summary>
		private static BlacknessFade Blackness()
		{
			var go = new GameObject("BlacknessFade");
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<BlacknessFade>();
		}

		[Fact]
		public void TheKeyInTheKeyholeTakesSynovoIntoTheMachineAndAwayToTheNextLevel()
		{
			MachineKeyHole keyhole = null;
			GameObject scaler = null, effects = null, whiteFlash = null, lilyWaking = null, flash1 = null;
			SFXManager sfx = null;
			var level = LevelScene.Load("ShedInterior", s =>
			{
				// Set before the scene starts; the test expects it to put MachineKey in slot 0.
				GameProgress.current.hasValveKeyForMachine = true;
				var go = LevelScene.Thing("KeyHole", "MachineKeyHole", new Vector3(90f, 30f, -5f), new Vector3(20f, 20f, 10f));
				go.AddComponent<Sentence>();
				keyhole = go.AddComponent<MachineKeyHole>();
				keyhole.myPlayer = s.Player;
				keyhole.desiredPlayerLocation = new Vector3(80f, 0f, -5f);
				keyhole.inventoryManager = s.Inventory.gameObject;
				keyhole.textDisplayBox = s.Subtitle.gameObject;
				keyhole.dialogueHolder = s.Voice.gameObject;
				keyhole.sfxManager = (sfx = LilyScene.Sounds(1)).gameObject;
				keyhole.scaler = scaler = new GameObject("Scaler");
				keyhole.machineEffects = effects = LilyScene.Inactive("MachineEffects");
				keyhole.whiteFlash = whiteFlash = LilyScene.Inactive("WhiteFlash");
				keyhole.flash1 = flash1 = LilyScene.Animation("Flash1", "Flash");
				keyhole.flash2 = LilyScene.Animation("Flash2", "Flash");
				// Both flashes are active from the start but do not play on their own. Playing on
				// flash1 turns true only once the sequence starts it.
				flash1.SetActive(true);
				keyhole.flash2.SetActive(true);
				// A three-second wake-up clip, active from the start, which the test waits on
				// until it is playing.
				keyhole.lilyWakingUp = lilyWaking = LilyScene.Animation("LilyWakingUp", "Lily_WakeFromNap", 3f);
				lilyWaking.SetActive(true);
				keyhole.shaker = s.Camera;
				s.Camera.AddComponent<CustomCameraShake>();
				keyhole.blacknessFade = Blackness().gameObject;
				keyhole.englishLine1 = "Here goes...";
				keyhole.englishLine2 = "Home, here I come.";
				keyhole.levelToLoad = "HouseLily";
			});
			Assert.Equal("MachineKey", level.Slots[0].currentItem);
			LilyScene.Take(level, "MachineKey");

			level.Click(keyhole.gameObject);
			// Once the climb-in clip starts, the key counts as used. The flag is cleared in memory
			// and in the save, no slot is in use, navigation is off and the cursor is hidden.
			Assert.True(level.RunUntil(() => level.Clip == "MachineClimbIn_New"));
			Assert.Equal(new Vector3(77.2f, -2.3f, -100.3f), level.Player.transform.position);
			Assert.Equal(new Vector3(7.8f, 7.8f, 1f), level.Player.transform.localScale);
			Assert.False(level.Nav.enabled);
			Assert.False(scaler.activeSelf);
			Assert.False(GameProgress.current.hasValveKeyForMachine);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.False(level.Saved().hasValveKeyForMachine);
			Assert.True(level.Cursor.HideCursor);

			// 0.8 s into the climb-in, the sound and the first line are under way.
			EngineHost.RunFor(0.8f);
			Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
			Assert.Equal("Here goes...", level.Subtitle.text);
			Assert.Same(level.Voice.clips[12], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Home, here I come."));
			Assert.Same(level.Voice.clips[11], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => effects.activeSelf));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "AHHHHHHHH!"));
			Assert.Same(level.Voice.clips[13], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => flash1.GetComponent<tk2dSpriteAnimator>().Playing));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(level.RunUntil(() => whiteFlash.activeSelf));
			Assert.True(level.RunUntil(() => lilyWaking.GetComponent<tk2dSpriteAnimator>().Playing));
			Assert.Equal(new Vector3(487f, 57f, -82f), level.Camera.transform.position);
			Assert.False(whiteFlash.activeSelf);

			// The test allows 6 s for the move to the loading scene, which must carry HouseLily as
			// the level to load.
			Assert.True(level.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene", 6f));
			Assert.Equal("HouseLily", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheShedDemoSpeaksShakesAndFadesToTheLabDemo()
		{
			DialogueAudio voice = null;
			AudioSource machineNoise = null, music = null;
			GameObject effects = null;
			var level = LevelScene.Load("ShedDemo", s =>
			{
				var go = new GameObject("ShedDemoManager");
				machineNoise = go.AddComponent<AudioSource>();
				machineNoise.clip = EngineHost.NewAudioClip("MachineNoise", 5f);
				voice = go.AddComponent<DialogueAudio>();
				voice.talk = new GameObject("Talk").AddComponent<AudioSource>();
				voice.clips = new[] { EngineHost.NewAudioClip("VO0", 2f), EngineHost.NewAudioClip("VO1", 2f), EngineHost.NewAudioClip("VO2", 2f) };
				music = new GameObject("Music").AddComponent<AudioSource>();
				music.clip = EngineHost.NewAudioClip("Music", 60f);
				// Music is already playing before the manager starts, so the later isPlaying check
				// shows that the manager stopped it.
				music.Play();
				var demo = go.AddComponent<ShedDemoManager>();
				demo.backgroundMusic = music;
				demo.cameraShaker = s.Camera;
				s.Camera.AddComponent<CustomCameraShake>();
				demo.machineEffects = effects = LilyScene.Inactive("MachineEffects");
				demo.FadeOut = Blackness().gameObject;
			});

			// Trace: VO0 plays at 2 s, and VO1 and the machine noise by 5.5 s. The camera has
			// moved by 6.1 s. At 7.6 s come the effects and VO2, and the music has stopped.
			EngineHost.RunFor(2f);
			Assert.Same(voice.clips[0], voice.talk.clip);
			EngineHost.RunFor(3.5f);
			Assert.Same(voice.clips[1], voice.talk.clip);
			Assert.True(machineNoise.isPlaying);
			// Camera position at 5.5 s; a different position 0.6 s later shows the shake is
			// running.
			var rest = level.Camera.transform.position;
			EngineHost.RunFor(0.6f);
			Assert.NotEqual(rest, level.Camera.transform.position);
			EngineHost.RunFor(1.5f);
			Assert.True(effects.activeSelf);
			Assert.Same(voice.clips[2], voice.talk.clip);
			Assert.False(music.isPlaying);

			// Within 5 s the loading scene must come up with LabPaxDemo as the level to load.
			Assert.True(level.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene", 5f));
			Assert.Equal("LabPaxDemo", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
