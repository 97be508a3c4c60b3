using Action = System.Action;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Flow
{
	public class LevelExitTests : FlowTest
	{
		private static readonly Vector3 FromFrontGarden = new Vector3(-80, 0, 0);
		private static readonly Vector3 FromArthursRoom = new Vector3(90, 0, 0);

		// Lily's house: its scene manager puts the player where the level she came from leads in.
		private static void HouseLily()
		{
			var manager = Make<HouseLilySceneManager>("SceneManager");
			manager.myPlayer = GameObject.FindGameObjectWithTag("Player");
			manager.fromFrontGardenPlayerPosition = FromFrontGarden;
			manager.fromArthursRoom = FromArthursRoom;
			manager.textDisplayBox = Make<Text>("TextDisplayBox").gameObject;
			manager.inventoryManager = GameObject.FindGameObjectWithTag("Inventory");
			manager.cameras = new GameObject[0];
			manager.cameraBumpers = new GameObject[0];
			Camera.main.gameObject.AddComponent<tk2dParallaxCamera>();
		}

		// A door of the level: its loader walks the player to the spot before it, fades to black and leaves for the level.
		private static BigWorldLevelLoader Door(string level)
		{
			var door = Make<BoxCollider>("Door");
			door.tag = "Exit";
			door.size = new Vector3(10, 10, 10);
			door.transform.position = new Vector3(50, 0, 10);
			var loader = door.gameObject.AddComponent<BigWorldLevelLoader>();
			loader.level = level;
			loader.desiredPlayerLocation = new Vector3(40, 0, 0);
			loader.myPlayer = GameObject.FindGameObjectWithTag("Player");
			loader.blackFade = Make<MeshRenderer>("Blackness").gameObject;
			loader.blackFade.AddComponent<BlacknessFade>();
			loader.animationToPlay = loader.restingAnimation = loader.walkOffAnimation = string.Empty;
			return loader;
		}

		[Fact]
		public void ClickingTheExitWalksThereFadesAndLeavesThroughTheLoadingSceneForTheLevelThatPlacesThePlayerByWhereTheyCameFrom()
		{
			EngineHost.RegisterScene("HouseLily", Level(HouseLily));
			Enter("FrontGardenLily", () => Door("HouseLily"));
			Assert.Equal("FrontGardenLily", Scene);

			EngineHost.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(50, 0, 10));
			EngineHost.SetMouseButton(0, true);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, false);
			EngineHost.RunFor(1f);
			var blackness = GameObject.Find("Blackness").GetComponent<Renderer>().material;
			Assert.Equal("FrontGardenLily", Scene);
			Assert.True(Object.FindObjectOfType<BigWorldLevelLoader>().fadeBlack);
			Assert.Equal(new Vector3(40, 0, 0), GameObject.FindGameObjectWithTag("Player").transform.position);

			for (int frame = 0; frame < 60 && Scene == "FrontGardenLily"; frame++)
			{
				Assert.True(blackness.color.a < 1f);
				EngineHost.RunFrame();
			}
			Assert.True(blackness.color.a >= 1f);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.Equal("FrontGardenLily", GameProgress.current.lastLevel);
			Assert.Equal("HouseLily", GameProgress.current.LevelToLoad);
			EngineHost.RunFrames(2);
			Assert.Equal("HouseLily", Scene);
			Assert.Equal("HouseLily", GameProgress.current.currentLevel);
			EngineHost.RunFrame();
			// Placed there at Start; the walker may already have taken its first step back to its old destination.
			Assert.InRange(Vector3.Distance(FromFrontGarden, GameObject.FindGameObjectWithTag("Player").transform.position), 0f, 2f);
			Assert.Empty(EngineHost.Exceptions);
		}
	
		[Fact]
		public void WalkingIntoALevelChangerFadesToBlackAndLoadsItsLevelThroughTheLoadingScene()
		{
			EngineHost.RegisterScene("HouseLily", BuildLevel);
			Enter("ArthursRoomLily", () =>
			{
				var changer = Trigger<LevelChanger>("LevelChanger");
				changer.nameOfLevelToLoad = "HouseLily";
				changer.TriggerEnterChange = true;
				changer.myPlayer = GameObject.FindGameObjectWithTag("Player");
				changer.blackness = Make<MeshRenderer>("Blackness").gameObject;
				changer.blackness.AddComponent<BlacknessFade>();
			});
			var blackness = GameObject.Find("Blackness").GetComponent<Renderer>().material;
			EngineHost.RunFor(2f);
			Assert.True(blackness.color.a <= 0f);

			WalkInto(GameObject.Find("LevelChanger"));
			Assert.True(GameObject.Find("Blackness").GetComponent<BlacknessFade>().fadeOutCommand);
			Assert.InRange(SecondsUntilLeaving("ArthursRoomLily"), 1.1f, 1.5f);
			Assert.True(blackness.color.a > 1f);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.Equal("HouseLily", GameProgress.current.LevelToLoad);
			EngineHost.RunFrames(2);
			Assert.Equal("HouseLily", Scene);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheCutSceneTriggerShowsItsTextThenLeavesForTheDamExterior()
		{
			EngineHost.RegisterScene("DamExterior", BuildLevel);
			Enter("DamInterior", () =>
			{
				var trigger = Trigger<CutSceneTrigger>("CutSceneTrigger");
				trigger.playingAnimationText = new GameObject("PlayingAnimation");
				trigger.playingAnimationText.SetActive(false);
			});

			WalkInto(GameObject.Find("CutSceneTrigger"));
			Assert.NotNull(GameObject.Find("PlayingAnimation"));
			Assert.InRange(SecondsUntilLeaving("DamInterior"), 3.6f, 4f);
			Assert.Equal(GameConstants.LoadingScene, Scene);
			Assert.Equal("DamInterior", GameProgress.current.lastLevel);
			EngineHost.RunFrames(2);
			Assert.Equal("DamExterior", Scene);
			Assert.Equal("DamExterior", GameProgress.current.currentLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheDebugLevelSelectGoesToTheLevelOfItsButtonThroughTheLoadingSceneAndTheDebugLoaderStraight()
		{
			EngineHost.RegisterScene("DamInterior", BuildLevel);
			Enter("House", () =>
			{
				var select = new GameObject("DebugLevelSelect");
				select.SetActive(false);
				select.AddComponent<DebugLevelSelect>().menu = Make<UnityEngine.UI.Button>("DamInterior", select).gameObject;
				select.SetActive(true);
				Make<DebugLevelLoader>("DebugLevelLoader");
			});

			var select = Object.FindObjectOfType<DebugLevelSelect>();
			select.LoadLevel(GameObject.Find("DamInterior"));
			EngineHost.RunFrame();
			Assert.Equal(GameConstants.LoadingScene, Scene);
			EngineHost.RunFrames(2);
			Assert.Equal("DamInterior", Scene);
			Assert.Same(select, Object.FindObjectOfType<DebugLevelSelect>());

			EngineHost.RegisterScene("House", BuildLevel);
			new GameObject("DebugLevelLoader").AddComponent<DebugLevelLoader>().LoadThisLevel("House");
			EngineHost.RunFrame();
			Assert.Equal("House", Scene);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
