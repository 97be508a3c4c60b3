/*
 * Tests Lily's front garden, where she hangs in a belt on a branch, gives Dougal a bone to be
 * swung over the wall into a shop, and later leaves the shop with the sword. Garden builds the
 * scene with a DougalBoneWaiting on Dougal, a HangingBelt, a FrontGardenLilySceneManager and an
 * ExitShop. The belt holds Dougal's object and Dougal holds the belt and its animations, so a
 * click on one changes the other. Each test picks its starting GameProgress flags through the
 * flags callback, then clicks and checks animations, camera values, subtitles, voice clips and
 * saved progress.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class FrontGardenTests : GameTest
	{
		/// <summary>
		/// A point with no clickable on it; clicking there makes Lily leave the belt.
		/// </summary>
		private static readonly Vector3 Background = new Vector3(-20f, 60f, 0f);

		private HangingBelt _belt;
		private DougalBoneWaiting _dougal;
		private FrontGardenLilySceneManager _garden;
		private SFXManager _sfx;
		/// <summary>
		/// Filled by Garden on every load and read by the tests.
		/// </summary>
		private GameObject _enter, _fail, _exit, _beltHanging, _beltHotSpot, _takeBone, _branch, _running, _arrive, _talking, _lilyTalking;
		private GameObject _boneOnFloor, _music, _shopMusic, _fromAfar, _bumper, _shopLily, _idleRight;
		private Camera _farCamera, _pCamera3;

		// Lily's front garden with Dougal by the wall, the hanging belt on the branch and the shop over the wall.
		private LevelScene Garden(Action flags)
		{
			return LilyScene.Load("FrontGardenLily", s =>
			{
				// flags runs first inside the setup, so each test's GameProgress values are set
				// while the objects below are created.
				flags();
				_sfx = LilyScene.Sounds(5);
				var dougal = LevelScene.Thing("Dougal", "Sentence", new Vector3(-120f, -30f, -5f), new Vector3(30f, 30f, 10f));
				dougal.AddComponent<Sentence>().englishLine1 = "Good boy, Dougal.";
				_dougal = dougal.AddComponent<DougalBoneWaiting>();
				_dougal.textDisplayBox = s.Subtitle.gameObject;
				_dougal.dialogueHolder = s.Voice.gameObject;
				_dougal.SFX = _sfx.gameObject;
				// Six English lines; the second test expects the first and the last as subtitles
				// in the shop.
				_dougal.englishLines = new[] { "A shop!", "Under the wall?", "Look at all this.", "Hello?", "Wings!", "Let's go." };
				_dougal.lines = new string[6];
				_dougal.dougalIdleRight = _idleRight = new GameObject("DougalIdleRight");
				_dougal.dougalIdleLeft = new GameObject("DougalIdleLeft");
				_dougal.dougalFromAfar = _fromAfar = new GameObject("DougalFromAfar");
				_dougal.dougalAndLilyTakeBone = _takeBone = LilyScene.Animation("DougalAndLilyTakeBone", "OverWall", 5f, true);
				_dougal.branchAnimation = _branch = LilyScene.Animation("Branch", "BranchBend");
				// The branch starts active; the bone makes its animator play.
				_branch.SetActive(true);
				_dougal.runningToShop = _running = LilyScene.Animation("RunningToShop", "GoToShop", 4f, true);
				_dougal.arriveInShopAnimation = _arrive = LilyScene.Animation("ArriveInShop", "ArriveInShop", 2f, true);
				_dougal.talkingInShop = _talking = LilyScene.Inactive("TalkingInShop");
				_dougal.lilyTalkingInShop = _lilyTalking = LilyScene.Animation("LilyTalkingInShop", "TalkInShop", 26f, true);
				// The talking Lily is a child of TalkingInShop and active herself, so she shows
				// whenever the parent is switched on.
				_lilyTalking.transform.SetParent(_talking.transform, false);
				_lilyTalking.SetActive(true);
				_dougal.boneOnFloor = _boneOnFloor = LilyScene.Inactive("BoneOnFloor");
				// After the bone clip the camera sits at x 600 to 601, and one second into the
				// shop talk it reaches the end position.
				_dougal.CameraStartPosition = new Vector3(600f, 0f, -100f);
				_dougal.CameraEndPosition = new Vector3(900f, 0f, -100f);
				_farCamera = new GameObject("ParallaxCamera").AddComponent<Camera>();
				_dougal.cameras = new[] { s.Camera, _farCamera.gameObject };
				_dougal.pCamera3 = (_pCamera3 = new GameObject("PCamera3").AddComponent<Camera>()).gameObject;
				// Three parallax layers, so the second test can read the speed the scene gives
				// layers[1].
				s.Camera.GetComponent<tk2dParallaxCamera>().layers = new[] { new tk2dParallaxLayer(), new tk2dParallaxLayer(), new tk2dParallaxLayer() };
				_dougal.backgroundLeft = new GameObject("BackgroundLeft");
				_dougal.backgroundRight = new GameObject("BackgroundRight");
				_dougal.layersToMove = new GameObject("LayersToMove");
				_dougal.bumperToDestroy = _bumper = new GameObject("Bumper");
				_dougal.hangingBeltDougalPopUp = new GameObject("DougalPopUp");
				_dougal.musicHolder = _music = new GameObject("Music");
				_dougal.musicShop = _shopMusic = LilyScene.Inactive("ShopMusic");

				var belt = LevelScene.Thing("HangingBelt", "HangingBelt", new Vector3(100f, 40f, -5f), new Vector3(20f, 40f, 10f));
				belt.AddComponent<Sentence>().englishCursorString = "Belt";
				_belt = belt.AddComponent<HangingBelt>();
				_belt.myPlayer = s.Player;
				_belt.desiredPlayerLocation = new Vector3(90f, 10f, -5f);
				_belt.exitBeltPlayerPosition = new Vector3(75f, 5f, -5f);
				_belt.inventoryManager = s.Inventory.gameObject;
				_belt.dougalIdle = dougal;
				_belt.HangingBeltObject = _beltHanging = new GameObject("BeltOnBranch");
				_belt.EnterBeltAnimation = _enter = LilyScene.Animation("EnterBelt", "Belt_Enter", 2f);
				_belt.FailAttemptBeltAnimation = _fail = LilyScene.Animation("FailAttempt", "Belt_Fail", 2f);
				_belt.ExitBeltAnimation = _exit = LilyScene.Animation("ExitBelt", "Belt_Exit", 1f);
				_belt.myHotSpot = _beltHotSpot = new GameObject("BeltHotSpot");
				_belt.textDisplayBox = s.Subtitle.gameObject;
				_belt.dialogueHolder = s.Voice.gameObject;
				_belt.sfx = _sfx.gameObject;
				_belt.dougalDescriberPopUp = LilyScene.Inactive("DougalDescriberPopUp");
				_belt.englishLine1 = "Dougal! Help me over!";
				_belt.englishLine2 = "I can't swing high enough.";
				// Dougal gets the belt and Lily's enter and fail animations, which the bone
				// switches off.
				_dougal.hangingBeltController = belt;
				_dougal.lilyInBelt = _enter;
				_dougal.lilyBeltFail = _fail;

				_garden = new GameObject("SceneManager").AddComponent<FrontGardenLilySceneManager>();
				_garden.myLily = s.Player;
				// When the wings scene starts the player is switched on and the shop talk switched
				// off.
				_garden.objectsToActivateForWings = new[] { s.Player };
				_garden.objectsToDeActivateForWings = new[] { _talking };
				_dougal.SceneManager = _garden.gameObject;

				_shopLily = new GameObject("LilyInShop");
				var exit = LevelScene.Thing("ShopExit", "ExitShop", new Vector3(-150f, 60f, -5f), new Vector3(20f, 20f, 10f));
				var exitShop = exit.AddComponent<ExitShop>();
				exitShop.Lily = s.Player;
				exitShop.lilyInShop = _shopLily;
				exitShop.cams = new[] { s.Camera, _farCamera.gameObject };
				exitShop.lid = new GameObject("Lid");
				exitShop.boxSprite = new GameObject("Box");
				exitShop.ClimbingTreeLayer = new GameObject("ClimbingTreeLayer");
				exitShop.Inventory = s.Inventory.gameObject;
			});
		}

		/// <summary>
		/// Puts Lily in the belt and waits until it accepts either Dougal or a click elsewhere.
		/// </summary>
		private void Hang(LevelScene level)
		{
			level.Click(_belt.gameObject);
			Assert.True(level.RunUntil(() => _belt.waitingForDougalOrExitClick));
		}

		[Fact]
		public void LilyHangsInTheBeltForDougalWhoIsAskedForHelpAndABackgroundClickLetsHerDown()
		{
			var level = Garden(() => GameProgress.current.usedTimingBelt = true);

			// Entering the belt hides the player at the belt's spot, retags Dougal to wait for the
			// bone, and switches off the belt, its hot spot, its collider and general clicks.
			level.Click(_belt.gameObject);
			Assert.True(level.RunUntil(() => _enter.activeSelf));
			Assert.False(level.Player.activeSelf);
			Assert.Equal(_belt.desiredPlayerLocation, level.Player.transform.position);
			Assert.Equal("DougalBoneWaiting", _dougal.tag);
			Assert.True(_dougal.waitingOnBone);
			Assert.True(_sfx.GetComponent<AudioSource>().isPlaying);
			Assert.False(_beltHanging.activeSelf);
			Assert.False(_beltHotSpot.activeSelf);
			Assert.False(_belt.GetComponent<Collider>().enabled);
			Assert.False(level.Clicks.enabled);

			Assert.True(level.FinishClip(_enter.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(_fail.activeSelf);
			Assert.Same(level.Voice.clips[12], level.Voice.talk.clip);
			Assert.True(level.FinishClip(_fail.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(_enter.activeSelf);
			Assert.Equal("I can't swing high enough.", level.Subtitle.text);
			EngineHost.RunFor(2.6f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(_belt.waitingForDougalOrExitClick);

			level.Click(_dougal.gameObject);
			Assert.Equal("Dougal! Help me over!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[41], level.Voice.talk.clip);
			EngineHost.RunFor(3f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			EngineHost.RunFor(1.5f);

			// A background click plays the exit and restores Dougal's tag; when it ends Lily
			// stands at the exit position facing up-right and the belt and controls are back.
			level.ClickAt(Background);
			Assert.True(_exit.activeSelf);
			Assert.False(_enter.activeSelf);
			Assert.Equal("Sentence", _dougal.tag);
			Assert.True(level.FinishClip(_exit.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(level.Player.activeSelf);
			Assert.Equal(_belt.exitBeltPlayerPosition, level.Player.transform.position);
			Assert.Equal("Idle_UpRight", level.Clip);
			Assert.False(_dougal.waitingOnBone);
			Assert.False(_exit.activeSelf);
			Assert.True(_beltHanging.activeSelf);
			Assert.True(_beltHotSpot.activeSelf);
			Assert.True(_belt.GetComponent<Collider>().enabled);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.Walker.enabled);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheBoneThrownToDougalFromTheBeltSwingsLilyOverTheWallToTheShopWhereTheWingsSceneStarts()
		{
			var level = Garden(() =>
			{
				GameProgress.current.usedTimingBelt = true;
				GameProgress.current.gotBone = true;
			});
			Hang(level);
			// Take puts the bone on the cursor, so the next click on Dougal gives it to him.
			LilyScene.Take(level, "Bone");
			Assert.Equal("Bone", level.Cursor.currentItem);

			// The bone starts the swing at once: the belt and Dougal's idle animations and the
			// bumper go, the branch and sound play and the cursor hides.
			level.Click(_dougal.gameObject);
			Assert.True(_takeBone.activeSelf);
			Assert.False(_enter.activeSelf);
			Assert.False(_fail.activeSelf);
			Assert.False(_idleRight.activeSelf);
			Assert.False(_fromAfar.activeSelf);
			Assert.False(_bumper.activeSelf);
			Assert.False(_belt.waitingForDougalOrExitClick);
			Assert.True(_branch.GetComponent<tk2dSpriteAnimator>().Playing);
			Assert.True(_sfx.GetComponent<AudioSource>().isPlaying);
			Assert.True(level.Cursor.HideCursor);
			EngineHost.RunFor(1.5f);
			Assert.Same(level.Voice.clips[(int)SoundVOEffects.VOSounds.DougalLilyHitBranch4], level.Voice.talk.clip);

			// When the swing clip ends the camera and parallax values are set for the run to the
			// shop.
			Assert.True(level.FinishClip(_takeBone.GetComponent<tk2dSpriteAnimator>()));
			Assert.InRange(level.Camera.transform.position.x, 600f, 601f);
			Assert.Equal(263f, _farCamera.orthographicSize);
			Assert.Equal(3f, _pCamera3.depth);
			Assert.Equal(1.3f, level.Camera.GetComponent<tk2dParallaxCamera>().layers[1].speed);
			Assert.True(level.RunUntil(() => _running.activeSelf));
			Assert.False(_music.activeSelf);
			Assert.Same(level.Voice.clips[(int)SoundVOEffects.VOSounds.DougalLilyHitBranch2], level.Voice.talk.clip);
			Assert.True(_shopMusic.activeSelf);
			Assert.True(level.RunUntil(() => _boneOnFloor.activeSelf));
			Assert.True(level.RunUntil(() => _arrive.activeSelf));
			Assert.False(_running.activeSelf);

			// The shop talk replaces the arrival and runs from "A shop!" to "Let's go." within 30
			// seconds.
			Assert.True(level.RunUntil(() => _talking.activeSelf));
			Assert.False(_arrive.activeSelf);
			Assert.Equal("A shop!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[(int)SoundVOEffects.VOSounds.DougalLilyInShop], level.Voice.talk.clip);
			EngineHost.RunFor(1f);
			Assert.Equal(_dougal.CameraEndPosition, level.Camera.transform.position);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Let's go.", 30f));
			Assert.Same(level.Voice.clips[(int)SoundVOEffects.VOSounds.DougalLilyInShop9], level.Voice.talk.clip);

			// Within 10 seconds the wings are given; no slot is in use, the saved progress has the
			// used bone and the controls are back.
			Assert.True(level.RunUntil(() => GameProgress.current.gotWings, 10f));
			Assert.True(GameProgress.current.usedBone);
			Assert.True(GameProgress.current.lilyInShop);
			Assert.False(_talking.activeSelf);
			Assert.True(level.Player.activeSelf);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(level.Saved().usedBone);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void LeavingTheShopBringsLilyBackToTheGardenWithTheSwordSavedAndShowsHerInventoryOnce()
		{
			var level = Garden(() =>
			{
				GameProgress.current.usedTimingBelt = true;
				GameProgress.current.gotBone = true;
				GameProgress.current.usedBone = true;
				GameProgress.current.gotWings = true;
			});
			// The exit is pressed and released frame by frame, so the test can see the player move
			// on the press and the cameras, lid and tree layer move on the release.
			var exit = GameObject.Find("ShopExit");
			level.PointAt(exit);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, true);
			EngineHost.RunFrame();
			Assert.Equal(new Vector3(-381.9f, -45.7f, -185.3f), level.Player.transform.position);
			EngineHost.SetMouseButton(0, false);
			EngineHost.RunFrame();
			Assert.Equal(new Vector3(-358f, 597f, -8f), level.Camera.transform.position);
			Assert.Equal(245f, _farCamera.orthographicSize);
			Assert.Equal(-19.9f, GameObject.Find("Lid").transform.localPosition.y);
			Assert.Equal(156f, GameObject.Find("ClimbingTreeLayer").transform.localPosition.y);
			// The sword becomes the only item in use and the inventory display opens; saving
			// catches up within RunUntil's wait.
			Assert.True(GameProgress.current.gotSword);
			Assert.Equal(new[] { "Sword" }, Array.ConvertAll(Array.FindAll(level.Slots, slot => slot.inUse), slot => slot.currentItem));
			Assert.True(level.Inventory.showingDisplay);
			Assert.True(level.RunUntil(() => level.Saved() != null && level.Saved().gotSword));

			EngineHost.SetKey(KeyCode.I, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.I, false);
			EngineHost.RunFor(1f);
			Assert.False(level.Inventory.showingDisplay);
			Assert.False(level.Walker.frozen);
			level.Click(exit);
			Assert.NotEqual(new Vector3(-381.9f, -45.7f, -185.3f), level.Player.transform.position);
			Assert.Single(Array.FindAll(level.Slots, slot => slot.inUse));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
