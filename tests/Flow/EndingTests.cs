using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.App;
using Assets.Scripts.Scenes;
using Pewter.Platform.Interfaces;
using Pewter.Platform.Steam;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Flow
{
	public class EndingTests : FlowTest
	{
		private static GameObject Child(string name, GameObject parent, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		// The scene "EndingCutScene": the ending's lines, video, credits and music, and the loader back to the menu.
		private static void EndingCutScene()
		{
			Make<Camera>("Main Camera").tag = "MainCamera";
			var ending = Make<EndingAnimationScript>("Ending");
			var go = ending.gameObject;
			var dialogue = Make<DialogueAudio>("Dialogue", go);
			dialogue.talk = dialogue.gameObject.AddComponent<AudioSource>();
			dialogue.clips = new[] { EngineHost.NewAudioClip("Ending", 60f) };
			Set(ending, "_dialogueHolder", dialogue.gameObject);
			Set(ending, "_creditsMusic", Child("CreditsMusic", go, false));
			ending.subtitles = Make<Text>("Subtitles", go).gameObject;
			var sfx = Make<SFXManager>("SFX", go);
			sfx.gameObject.AddComponent<AudioSource>();
			sfx.clips = new[] { EngineHost.NewAudioClip("Thud", 1f) };
			ending.sfxManager = sfx.gameObject;
			ending.lines = new string[4];
			ending.englishLines = new[] { "One", "Two", "Three", "Four" };
			ending.germanLines = new[] { "Eins", "Zwei", "Drei", "Vier" };
			ending.blackness2 = Make<MeshRenderer>("Blackness2", go).gameObject;
			ending.blackness2.AddComponent<BlacknessFade>().enabled = false;
			Set(ending, "blackness", Make<MeshRenderer>("Blackness", go).gameObject);
			go.transform.Find("Blackness").gameObject.AddComponent<BlacknessFade>();
			Set(ending, "videoPlane", Make<VideoPlayer>("Video", go).gameObject);
			ending.wordsToFadeIn = new[] { Make<Text>("TheEnd", go).gameObject };
			ending.curveMusic = Child("CurveMusic", go, false);
			Set(ending, "curveCredits", Child("CurveCredits", go, false));
			Set(ending, "endingAnimationMusic", Child("EndingMusic", go));
			Set(ending, "producerLine", Make<Text>("Producer", go).gameObject);

			var loader = Make<BigWorldLevelLoader>("LevelLoader", go);
			loader.level = GameConstants.MenuScene;
			loader.blackFade = Make<MeshRenderer>("LoaderBlackness", go).gameObject;
			loader.blackFade.AddComponent<BlacknessFade>();
			Set(ending, "_levelLoader", loader.gameObject);
		}

		private static bool Unlocked(string achievement)
		{
			bool achieved;
			SteamUserStats.GetAchievement(achievement, out achieved);
			return achieved;
		}

		[Fact]
		public void TheEndingSaysItsLinesPlaysTheVideoAndCreditsUnlocksTheAchievementsItsConditionsHoldForAndGoesBackToTheMenu()
		{
			Platform.InitializeAchievements(new List<IPlatformAchievement>
			{
				new SteamAchievement("NoSolutions", 13), new SteamAchievement("NoHints", 20),
				new SteamAchievement("Speedrun", 22), new SteamAchievement("LittleAcreCompleted", 23)
			});
			GameSettingsContainer.Settings = new GameSettings { CurrentLanguage = Language.German };
			GameProgress.current = new GameProgress { LevelToLoad = "EndingCutScene", usedAtLeastOneHint = true, steamPlaythroughTime = 3000 };
			RegisterLoadingScene();
			EngineHost.RegisterScene("EndingCutScene", () => Build(EndingCutScene));
			EngineHost.RegisterScene(GameConstants.MenuScene, BuildMenu);
			EngineHost.LoadFirstScene(GameConstants.LoadingScene);
			EngineHost.RunFrames(3);
			Assert.Equal("EndingCutScene", Scene);
			Assert.True(GameObject.Find("Dialogue").GetComponent<AudioSource>().isPlaying);

			var subtitles = GameObject.Find("Subtitles").GetComponent<Text>();
			EngineHost.RunFor(7.5f);
			Assert.Equal("Eins", subtitles.text);
			EngineHost.RunFor(2.5f);
			Assert.Equal("Zwei", subtitles.text);
			var video = GameObject.Find("Video").GetComponent<VideoPlayer>();
			EngineHost.RunFor(52.1f);
			Assert.True(video.isPaused);
			Assert.False(Unlocked("LittleAcreCompleted"));
			EngineHost.RunFor(4f);
			Assert.True(video.isPlaying);
			Assert.NotNull(GameObject.Find("CreditsMusic"));
			Assert.True(Unlocked("NoSolutions"));
			Assert.False(Unlocked("NoHints"));
			Assert.True(Unlocked("Speedrun"));
			Assert.True(Unlocked("LittleAcreCompleted"));

			EngineHost.RunFor(131f);
			Assert.NotNull(GameObject.Find("CurveCredits"));
			Assert.Equal(new Vector3(-986, 0, 76.12f), Camera.main.transform.position);
			EngineHost.RunFor(8f);
			Assert.True(GameProgress.current.lastLevelWasEnding);
			Assert.InRange(SecondsUntilLeaving("EndingCutScene"), 1f, 1.3f);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			EngineHost.RunFrames(3);
			Assert.Equal(GameConstants.MenuScene, Scene);
			Assert.NotNull(GameObject.Find("LiftMusic"));
			Assert.Null(GameObject.Find("MenuMusic"));
			Assert.False(GameProgress.current.lastLevelWasEnding);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
