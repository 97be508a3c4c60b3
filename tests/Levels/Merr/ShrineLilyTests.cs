/*
 * Loads the ShrineLily level with a ShrineLilySceneManager built over the staged player, subtitle,
 * voice and inventory, and plays Lily's part in four stages. Each test sets GameProgress flags
 * inside the load callback, so the scene opens at a later stage: no flag for the pool film,
 * sawSynovoFightMerr for the radio, lilyTalkedToNina for the glove, and gotLilyGlove for the exit.
 * The shared Load helper stores the manager in a field, and each test adds its own hotspots
 * through addObjects before Fill(shrine) runs.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using Xunit;
using static Game.Tests.Levels.Merr.MerrScene;

namespace Game.Tests.Levels.Merr
{
	// The shrine as Lily: the player object of these scenes is Lily. The manager moves the camera to the game's
	// own positions; the hotspots clicked after that stand in front of it there.
	public class ShrineLilyTests : GameTest
	{
		/// <summary>
		/// Set anew by every Load call, so each test reads the manager of the scene it loaded.
		/// </summary>
		private ShrineLilySceneManager shrine;

		private LevelScene Load(Action<LevelScene> addObjects)
		{
			return LevelScene.Load("ShrineLily", s =>
			{
				Staging(s);
				shrine = new GameObject("SceneManager").AddComponent<ShrineLilySceneManager>();
				shrine.lily = s.Player;
				shrine.textDisplayBox = s.Subtitle.gameObject;
				shrine.dialogueHolder = s.Voice.gameObject;
				shrine.inventory = s.Inventory.gameObject;
				s.Inventory.playingAsLily = true;
				// The subtitles awaited below run from L0 up to L17, the last of these eighteen
				// lines.
				shrine.lines = new string[18];
				shrine.englishLines = Lines(18);
				shrine.parralaxCam = new GameObject("ParallaxCamera");
				shrine.parralaxCam.AddComponent<Camera>();
				shrine.cameraText = new GameObject("TextCamera");
				shrine.cameraText.AddComponent<Camera>();
				shrine.videoPlane = Inactive("VideoPlane");
				shrine.videoPlane.AddComponent<VideoPlayer>();
				shrine.lilyByPool = Anim("LilyByPool", "PeerPoolReturn", 2f);
				shrine.gloveTakenMusic = new GameObject("GloveTakenMusic");
				// Starts muted; the exit test checks that having the glove unmutes it.
				shrine.gloveTakenMusic.AddComponent<AudioSource>().mute = true;
				shrine.soundsToKillForCutScene = new[] { new GameObject("Waterfall") };
				// Starts inactive; the end of the film turns it on, and the end of the Nina talk
				// turns it off again.
				shrine.trappingBarriers = new[] { Inactive("Barrier") };
				shrine.poolInteract = new GameObject("PoolInteract");
				shrine.radioBeforeKnock = new GameObject("RadioBeforeKnock");
				shrine.exit = LevelScene.Thing("Exit", "Exit", new Vector3(-40f, 290f, 300f), new Vector3(30f, 30f, 10f));
				// With its collider disabled the exit cannot be clicked at first; the exit test
				// checks that the glove state enables it.
				shrine.exit.GetComponent<Collider>().enabled = false;
				shrine.exit.AddComponent<Sentence>();
				var exit = shrine.exit.AddComponent<BigWorldLevelLoader>();
				exit.level = "MerrArea";
				exit.myPlayer = s.Player;
				exit.desiredPlayerLocation = new Vector3(-30f, 0f, 120f);
				exit.blackFade = Fade("ExitFade");
				// Runs each test's own setup after the shared objects exist, so its hotspots can
				// point at the manager's gameObject, and before Fill(shrine), which comes last.
				addObjects(s);
				Fill(shrine);
			});
		}

		[Fact]
		public void PeeringIntoThePoolPlaysTheFilmOfSynovoFightingMerrThenLilyIsBackBesideThePool()
		{
			WalkOverAnimateAndSpeak pool = null;
			var level = Load(s =>
			{
				var go = LevelScene.Thing("Pool", "WaterCutScene", new Vector3(-120f, 20f, -5f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				pool = go.AddComponent<WalkOverAnimateAndSpeak>();
				pool.myPlayer = s.Player;
				pool.desiredPlayerLocation = new Vector3(-90f, 0f, -5f);
				pool.textDisplayBox = s.Subtitle.gameObject;
				pool.animationToPlayOnArrival = "PeerIntoPool";
				pool.sceneManager = shrine.gameObject;
			});
			// Before any click, the opening line already plays voice clip 0.
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);

			level.Click(pool.gameObject);
			Assert.True(level.RunUntil(() => level.Clip == "PeerIntoPool"));
			Assert.True(level.RunUntil(() => shrine.videoPlane.activeSelf));
			var video = shrine.videoPlane.GetComponent<VideoPlayer>();
			Assert.True(video.isPlaying);
			Assert.False(pool.gameObject.activeSelf);
			Assert.True(shrine.cutSceneAudio.activeSelf);
			Assert.False(shrine.soundsToKillForCutScene[0].activeSelf);
			Assert.Same(level.Voice.clips[12], level.Voice.talk.clip);
			// During the film the camera is widened to an orthographic size of 180; after the Nina
			// talk it is back at 150.
			Assert.Equal(180f, level.Camera.GetComponent<Camera>().orthographicSize);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L0", 25f));
			// The flag stays false while the film's subtitles run and becomes true only after the
			// video pauses, within 3 more after the pause.
			Assert.False(GameProgress.current.sawSynovoFightMerr);

			Assert.True(level.RunUntil(() => video.isPaused, 30f));
			Assert.True(level.RunUntil(() => GameProgress.current.sawSynovoFightMerr, 3f));
			Assert.True(shrine.newProjection.activeSelf);
			Assert.True(shrine.soundsToKillForCutScene[0].activeSelf);
			Assert.True(shrine.waterfallDescriber.activeSelf);
			// While lilyByPool plays Lily's return, the player object is hidden and clicks are
			// off.
			Assert.False(level.Player.activeSelf);
			Assert.Equal("PeerPoolReturn", Clip(shrine.lilyByPool));
			Assert.Equal("L2", level.Subtitle.text);
			Assert.False(level.Clicks.enabled);

			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(shrine.lilyByPool.activeSelf);
			// The test never sets this spot; the scene puts Lily here beside the pool once the
			// player object comes back.
			Assert.Equal(new Vector3(53.26f, -2.92f, 194.51f), level.Player.transform.position);
			Assert.True(shrine.trappingBarriers[0].activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// After the film Lily knocks the radio over; when it has fallen Nina talks through it (the radio's and
		// Lily's animations end in the manager's NinaTalk and FinishedTalkingToNina, which no code calls).
		[Fact]
		public void AfterTheFilmLilyKnocksTheRadioOverAndTalksToNinaThroughIt()
		{
			WalkOverAnimateAndSpeak radio = null;
			GameObject talking = null;
			var level = Load(s =>
			{
				// Setting the flag inside the callback makes the scene open after the film, with
				// gloveTakeFail shown.
				GameProgress.current.sawSynovoFightMerr = true;
				var go = LevelScene.Thing("Radio", "WalkOverAndAnimate", new Vector3(100f, 320f, 300f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				radio = go.AddComponent<WalkOverAnimateAndSpeak>();
				radio.myPlayer = s.Player;
				radio.desiredPlayerLocation = new Vector3(90f, 0f, 200f);
				radio.textDisplayBox = s.Subtitle.gameObject;
				radio.sceneManager = shrine.gameObject;
				radio.Case = "NinaTalk";

				// The 53 here and the 55 limit for reaching L17 below keep the wait longer than
				// the talk clip.
				talking = Anim("LilyTalkingToNina", "TalkToNina", 53f);
				talking.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				var talked = talking.AddComponent<AnimationEndAction>();
				talked.messageReceiver = shrine.gameObject;
				talked.messageToSend = "FinishedTalkingToNina";
				talked.objectsToDeActivate = new[] { talking };
				shrine.radioAfterKnock = Anim("RadioAfterKnock", "RadioFalls", 1f);
				shrine.radioAfterKnock.AddComponent<StartBehaviours>().playAnimationOnEnable = true;
				var fallen = shrine.radioAfterKnock.AddComponent<AnimationEndAction>();
				fallen.messageReceiver = shrine.gameObject;
				fallen.messageToSend = "NinaTalk";
				fallen.objectsToActivate = new[] { talking };
				// Hiding the player when the radio has fallen leaves the talking object to show
				// Lily; the player returns once lilyTalkedToNina is set.
				fallen.objectsToDeActivate = new[] { s.Player };
			});
			Assert.True(GameProgress.current.sawSynovoFightMerr);
			Assert.True(level.RunUntil(() => level.Player.activeSelf && level.Clicks.enabled));
			Assert.True(shrine.gloveTakeFail.activeSelf);

			level.Click(radio.gameObject);
			Assert.True(level.RunUntil(() => shrine.radioAfterKnock.activeSelf));
			Assert.False(shrine.radioBeforeKnock.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L3"));
			Assert.Same(level.Voice.clips[5], level.Voice.talk.clip);
			Assert.False(level.Player.activeSelf);
			Assert.True(talking.activeSelf);
			Assert.True(shrine.trappingBarriers[0].activeSelf);
			// L3 starts the talk and L17 ends it; after that the subtitle is cleared and the
			// barrier drops.
			Assert.True(level.RunUntil(() => level.Subtitle.text == "L17", 55f));
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			Assert.False(shrine.trappingBarriers[0].activeSelf);
			Assert.Equal(150f, level.Camera.GetComponent<Camera>().orthographicSize);

			Assert.True(level.RunUntil(() => GameProgress.current.lilyTalkedToNina));
			Assert.True(level.Player.activeSelf);
			Assert.Equal(new Vector3(-30.9f, -2.92f, 128.5f), level.Player.transform.position);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void HavingTalkedToNinaLilyTakesHerGlove()
		{
			ItemPickUp glove = null;
			var level = Load(s =>
			{
				GameProgress.current.sawSynovoFightMerr = true;
				GameProgress.current.lilyTalkedToNina = true;
				shrine.gloveTake = LevelScene.Thing("GloveTake", "Glove", new Vector3(30f, 320f, 250f), new Vector3(30f, 30f, 10f));
				shrine.gloveTake.AddComponent<MeshRenderer>();
				shrine.gloveTake.AddComponent<Sentence>();
				glove = shrine.gloveTake.AddComponent<ItemPickUp>();
				glove.myPlayer = s.Player;
				glove.desiredPlayerLocation = new Vector3(20f, 0f, 120f);
				glove.ItemName = "LilyGlove";
				glove.textDisplayBox = s.Subtitle.gameObject;
				glove.dialogueHolder = s.Voice.gameObject;
				glove.inventoryManager = s.Inventory.gameObject;
				// Made inactive here; the first assert shows the scene turns it back on because
				// lilyTalkedToNina is already true.
				shrine.gloveTake.SetActive(false);
			});
			Assert.True(shrine.gloveTake.activeSelf);
			Assert.False(shrine.gloveTakeFail.activeSelf);
			Assert.True(shrine.radioAfterNinaTalk.activeSelf);
			Assert.True(shrine.ninaAndLilyTalkMusic.activeSelf);
			// Opening after the Nina talk puts Lily at this spot near the glove.
			Assert.Equal(new Vector3(11f, -1f, 113f), level.Player.transform.position);
			Assert.False(GameProgress.current.gotLilyGlove);

			level.Click(shrine.gloveTake);
			Assert.True(level.RunUntil(() => GameProgress.current.gotLilyGlove));
			Assert.Equal("LilyGlove", level.Slots[0].currentItem);
			// The null check lets RunUntil keep waiting while Saved() has nothing to read yet.
			Assert.True(level.RunUntil(() => level.Saved() != null && level.Saved().gotLilyGlove));
			Assert.Empty(EngineHost.Exceptions);
		}

		// With the glove the machine's glove is gone and the exit opens: it leads back to the Merr area.
		[Fact]
		public void WithTheGloveTheExitLeadsBackToTheMerrArea()
		{
			var level = Load(s =>
			{
				GameProgress.current.sawSynovoFightMerr = true;
				GameProgress.current.lilyTalkedToNina = true;
				GameProgress.current.gotLilyGlove = true;
				shrine.gloveOnMachine = new GameObject("GloveOnMachine");
				shrine.objectsToHideAfterGlove = new[] { new GameObject("GlovePanel") };
			});
			// With gotLilyGlove set before load, the glove on the machine and its panel are hidden
			// straight away.
			Assert.False(shrine.gloveOnMachine.activeSelf);
			Assert.False(shrine.objectsToHideAfterGlove[0].activeSelf);
			Assert.False(shrine.gloveTakenMusic.GetComponent<AudioSource>().mute);
			Assert.True(shrine.exit.GetComponent<Collider>().enabled);
			Assert.True(shrine.exitHotSpot.activeSelf);
			Assert.Equal("LilyGlove", level.Slots[0].currentItem);

			level.Click(shrine.exit);
			Assert.True(level.RunUntil(() => Loading("MerrArea")));
			// Leaving records ShrineLily as the last level for the MerrArea load.
			Assert.Equal("ShrineLily", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
