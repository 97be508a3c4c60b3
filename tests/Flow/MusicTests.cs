/*
 * Drives level changes through the loading scene and checks the game's music components across
 * them: volumes of layered tracks, which music objects live on and which are destroyed. Each test
 * registers scenes, loads the first, advances game time and asserts what it hears. The last test
 * stays in one scene for a MusicTrigger fade, ambience and a spoken line.
 */
using Action = System.Action;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Flow
{
	public class MusicTests : FlowTest
	{
		/// <summary>
		/// Every source starts its 10 s looping clip when it is built, so all tracks in one scene
		/// share a loop position.
		/// </summary>
		private static AudioSource Source(string name, GameObject parent = null)
		{
			var source = Make<AudioSource>(name, parent);
			source.clip = EngineHost.NewAudioClip(name, 10f);
			source.loop = true;
			source.Play();
			return source;
		}

		// The scene's music player: a basic track and two layers that come in at 2 s or go out at 3 s of their
		// 10 s loop; the camera's SceneMusicInfo says which layer the scene wants.
		private static MusicManager Music(int wanted)
		{
			// The wanted index points into allTracks: 1 or 2 names a layer; 0 is the basic track.
			Camera.main.gameObject.AddComponent<SceneMusicInfo>().tracksWanted = new[] { wanted };
			var manager = Make<MusicManager>("MusicManager");
			manager.allTracks = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				var track = Source("Track" + i, manager.gameObject);
				// The basic track plays at full volume, and the layers start silent until their
				// TrackTimer brings them in.
				track.volume = i == 0 ? 1f : 0f;
				var timer = track.gameObject.AddComponent<TrackTimer>();
				timer.enterTimes = new[] { 2f };
				timer.exitTimes = new[] { 3f };
				timer.desiredVolume = 0.8f;
				manager.allTracks[i] = track.gameObject;
			}
			// Only the layers go in this list, so the basic track is never taken out.
			manager.allTracksExceptBasic = new[] { manager.allTracks[1], manager.allTracks[2] };
			return manager;
		}

		private static float Volume(string track)
		{
			// Finds by name, so it reads whichever manager's track is in the world; in the first
			// test the second manager is destroyed, which leaves only the first's.
			return GameObject.Find(track).GetComponent<AudioSource>().volume;
		}

		[Fact]
		public void MusicManagerBringsInTheLayersEachScenesMusicInfoWantsAndTakesOutTheOthers()
		{
			RegisterLoadingScene();
			MusicManager first = null, second = null;
			EngineHost.RegisterScene("House", Level(() => first = Music(1)));
			EngineHost.RegisterScene("BackGarden", Level(() => second = Music(2)));
			EngineHost.LoadFirstScene("House");
			// 2.1 s is past the 2 s enter time of the first loop, so layer 1 is at its desired 0.8
			// and layer 2 is still silent.
			EngineHost.RunFor(2.1f);
			Assert.Equal(0.8f, Volume("Track1"));
			Assert.Equal(0f, Volume("Track2"));

			GameProgress.current.LevelToLoad = "BackGarden";
			SceneManager.LoadScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(3);
			Assert.Equal("BackGarden", Scene);
			// The House manager carries over as Instance, and the one BackGarden built is
			// destroyed, as Unity's null check on destroyed objects shows.
			Assert.Same(first, MusicManager.Instance);
			Assert.True(second == null);
			// About 3.1 s into the loop: past layer 1's 3 s exit, and too late for layer 2's 2 s
			// entry in this loop.
			EngineHost.RunFor(1f);
			Assert.Equal(0f, Volume("Track1"));
			Assert.Equal(0f, Volume("Track2"));
			// About 12.1 s is 2.1 s into the second loop, so layer 2 comes in at 0.8 while the
			// basic track stays at 1.
			EngineHost.RunFor(9f);
			Assert.Equal(0f, Volume("Track1"));
			Assert.Equal(0.8f, Volume("Track2"));
			Assert.Equal(1f, Volume("Track0"));
			Assert.Empty(EngineHost.Exceptions);
		}
	
		private static AudioSource MusicFollowingTheSettings(string name)
		{
			var source = Source(name);
			var adjuster = source.gameObject.AddComponent<SettingsBasedVolumeAdjuster>();
			// With "music" set, the adjuster keeps the source's volume at the settings' music
			// volume; the tests change MusicVolume and read it back.
			Set(adjuster, "music", true);
			return source;
		}

		[Fact]
		public void HeldMusicStaysInItsLevelsAndMusicThatFadesOnLoadFadesIntoTheLoadingSceneAndIsGoneAtTheMenu()
		{
			// Each level load runs the builder again, so index 0 holds House's objects and index 1
			// BackGarden's.
			var holders = new List<MusicHolder>();
			var fades = new List<AudioSource>();
			Action music = () =>
			{
				var holder = Source("HeldMusic").gameObject.AddComponent<MusicHolder>();
				holder.allowedLevels = new[] { "House", "BackGarden" };
				holders.Add(holder);
				var fade = MusicFollowingTheSettings("FadingMusic");
				fade.gameObject.AddComponent<MusicFadeOnLoad>();
				fades.Add(fade);
			};
			RegisterLoadingScene();
			EngineHost.RegisterScene("House", Level(music));
			EngineHost.RegisterScene("BackGarden", Level(music));
			EngineHost.RegisterScene(GameConstants.MenuScene, BuildMenu);
			EngineHost.LoadFirstScene("House");
			EngineHost.RunFrame();
			Assert.Equal(0.5f, fades[0].volume);

			GameProgress.current.LevelToLoad = "BackGarden";
			SceneManager.LoadScene(GameConstants.LoadingScene);
			EngineHost.RunFrame();
			Assert.True(holders[0] != null);
			// One frame into the loading scene the fade owns the volume, so the settings adjuster
			// must be off.
			Assert.False(fades[0].GetComponent<SettingsBasedVolumeAdjuster>().enabled);
			EngineHost.RunFrames(2);
			Assert.Equal("BackGarden", Scene);
			Assert.True(holders[0] != null);
			// House's held music lives on, and the copy BackGarden built is destroyed.
			Assert.True(holders[1] == null);
			// The fading source came through the load and is already below its 0.5 start.
			Assert.InRange(fades[0].volume, 0.45f, 0.49f);
			EngineHost.RunFor(1.7f);
			Assert.True(fades[0] == null);

			GameSettingsContainer.Settings.MusicVolume = 0.2f;
			Assert.Equal(0.2f, fades[1].volume);
			SceneManager.LoadScene(GameConstants.MenuScene);
			EngineHost.RunFrame();
			Assert.True(holders[0] == null);
			// The menu is not in allowedLevels, so the held music is destroyed there, as is
			// BackGarden's fading music.
			Assert.True(fades[1] == null);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void MusicTriggerFadesItsTracksUpToTheMusicVolumeAmbienceAndLinesPlayAtTheirVolumes()
		{
			GameSettingsContainer.Settings = new GameSettings { MusicVolume = 0.3f, SfxVolume = 0.4f };
			EngineHost.RegisterScene("Swamp", Level(() =>
			{
				var track = MusicFollowingTheSettings("SwampTrack");
				track.volume = 0f;
				// Silent, with its adjuster off, so only the trigger's fade raises it.
				track.GetComponent<SettingsBasedVolumeAdjuster>().enabled = false;
				Trigger<MusicTrigger>("MusicTrigger").TracksToTurnOn = new[] { track.gameObject };
				var ambience = Make<AudioSource>("Ambience").gameObject.AddComponent<AmbienceNoise>();
				ambience.ambientClip = EngineHost.NewAudioClip("Frogs", 20f);
				ambience.playFromStart = true;
				Make<AudioLineHolder>("Lines").talk = Make<AudioSource>("Talk");
			}));
			EngineHost.LoadFirstScene("Swamp");
			EngineHost.RunFrame();
			var ambient = GameObject.Find("Ambience").GetComponent<AudioSource>();
			Assert.True(ambient.isPlaying);
			Assert.Equal("Frogs", ambient.clip.name);
			// Ambience plays at the sound-effects volume, not the music volume.
			Assert.Equal(0.4f, ambient.volume);

			var swampTrack = GameObject.Find("SwampTrack").GetComponent<AudioSource>();
			WalkInto(GameObject.Find("MusicTrigger"));
			// Right after the walk-in the fade has started but not reached 0.3.
			Assert.InRange(swampTrack.volume, 0.01f, 0.29f);
			EngineHost.RunFor(1f);
			Assert.Equal(0.3f, swampTrack.volume, 2);
			// When the fade ends the adjuster is on again, so later setting changes apply at once.
			Assert.True(swampTrack.GetComponent<SettingsBasedVolumeAdjuster>().enabled);

			GameSettingsContainer.Settings.MusicVolume = 0.6f;
			GameSettingsContainer.Settings.SfxVolume = 0.1f;
			Assert.Equal(0.6f, swampTrack.volume);
			Assert.Equal(0.1f, ambient.volume);

			var line = EngineHost.NewAudioClip("CrackOfDawn", 2f);
			Object.FindObjectOfType<AudioLineHolder>().PlayFile(line);
			Assert.True(GameObject.Find("Talk").GetComponent<AudioSource>().isPlaying);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
