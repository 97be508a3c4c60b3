/*
 * Tests Lily's arrival in her house and the close-up of the picture on the wall. House loads
 * HouseLily with a HouseLilySceneManager and a clickable picture. ArriveAgain reloads the same
 * scene with a new last level, so one test can check several arrivals through the same fields.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class HouseTests : GameTest
	{
		/// <summary>
		/// Camera position for every arrival except from the back garden.
		/// </summary>
		private static readonly Vector3 Zoomed = new Vector3(72f, 100f, -27.6f);

		private HouseLilySceneManager _house;
		private GameObject _bumper, _small, _big, _zoomOut, _zoomIn, _rightBumper;
		private Camera _farCamera;
		private WalkOverAnimateAndSpeak _picture;
		private string _lastLevel;

		// The house as the scene holds it; the scene stands Lily at the front-garden door.
		private LevelScene House(string lastLevel)
		{
			// Kept in a field that the setup reads, so ArriveAgain can change the last level
			// before the scene loads again.
			_lastLevel = lastLevel;
			return LilyScene.Load("HouseLily", s =>
			{
				GameProgress.current.lastLevel = _lastLevel;
				// Lily starts at the front-garden door, and the manager records that spot as
				// fromFrontGardenPlayerPosition.
				s.Player.transform.position = s.Walker.endDestination = new Vector3(80f, 90f, -5f);
				_house = new GameObject("SceneManager").AddComponent<HouseLilySceneManager>();
				_house.myPlayer = s.Player;
				_house.fromFrontGardenPlayerPosition = s.Player.transform.position;
				_house.fromArthursRoom = new Vector3(40f, 100f, -5f);
				_house.fromBackGarden = new Vector3(150f, 100f, -5f);
				_house.textDisplayBox = s.Subtitle.gameObject;
				_house.cameraBumpers = new[] { _bumper = new GameObject("CameraBumper") };
				_farCamera = new GameObject("ParallaxCamera").AddComponent<Camera>();
				_house.cameras = new[] { s.Camera, _farCamera.gameObject };
				_house.clickCheckerSmall = _small = new GameObject("ClickCheckerSmall");
				_house.clickCheckerBig = _big = new GameObject("ClickCheckerBig");
				_house.inventoryManager = s.Inventory.gameObject;
				_house.cameraZoomOut = _zoomOut = new GameObject("CameraZoomOut");
				_house.cameraZoomIn = _zoomIn = LilyScene.Inactive("CameraZoomIn");
				_house.bumperAreaRight = _rightBumper = new GameObject("BumperAreaRight");

				var picture = LevelScene.Thing("Picture", "WalkOverAndAnimate", new Vector3(100f, 110f, -5f), new Vector3(20f, 20f, 10f));
				picture.AddComponent<Sentence>();
				_picture = picture.AddComponent<WalkOverAnimateAndSpeak>();
				_picture.myPlayer = s.Player;
				_picture.desiredPlayerLocation = new Vector3(100f, 95f, -5f);
				_picture.textDisplayBox = s.Subtitle.gameObject;
				_picture.inventoryManager = s.Inventory.gameObject;
				_picture.Case = "CutToPictureLily";
				_picture.sceneManager = _house.gameObject;
				_house.picture = picture;
			});
		}

		/// <summary>
		/// Reloads HouseLily with a new last level and runs three frames, so the arrival is set up
		/// before the test checks it.
		/// </summary>
		private void ArriveAgain(string lastLevel)
		{
			_lastLevel = lastLevel;
			SceneManager.LoadScene("HouseLily");
			EngineHost.RunFrames(3);
		}

		[Fact]
		public void LilyArrivesInHerHouseFromArthursRoomTheBackGardenOrTheFrontGardenAsTheLastLevelSays()
		{
			var level = House("ArthursRoomLily");
			Assert.Equal(_house.fromArthursRoom, level.Player.transform.position);
			Assert.Equal(_house.fromArthursRoom, level.Walker.endDestination);
			Assert.Equal(Zoomed, level.Camera.transform.position);
			Assert.Equal(72f, _farCamera.orthographicSize);
			Assert.Equal(Zoomed, level.Camera.GetComponent<tk2dParallaxCamera>().rootPosition);
			Assert.False(_bumper.activeSelf);
			Assert.Same(_small, level.Inventory.ClickSpot);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(Cursor.visible);

			// From the back garden the camera stays unzoomed, the bumpers swap, the big click
			// checker is used, zoom in replaces zoom out and the cursor offset is 35 by 42.
			ArriveAgain("BackGardenLily");
			Assert.Equal(_house.fromBackGarden, level.Player.transform.position);
			Assert.Equal(new Vector3(133f, 100f, 1f), level.Camera.transform.position);
			Assert.True(_bumper.activeSelf);
			Assert.False(_rightBumper.activeSelf);
			Assert.Same(_big, level.Inventory.ClickSpot);
			Assert.False(_zoomOut.activeSelf);
			Assert.True(_zoomIn.activeSelf);
			Assert.Equal(35, level.Cursor.cursorOffSetx);
			Assert.Equal(42, level.Cursor.cursorOffSety);

			// Each of these last levels, the empty one included, is handled as an arrival from the
			// front garden.
			foreach (var fromFront in new[] { "FrontGardenLily", "", "HouseLily", "Menu", "SwampBridgePuzzle", "SwampOutsideLab", "MerrArea" })
			{
				ArriveAgain(fromFront);
				Assert.Equal(_house.fromFrontGardenPlayerPosition, level.Player.transform.position);
				Assert.Equal(Zoomed, level.Camera.transform.position);
				Assert.Equal(72f, _farCamera.orthographicSize);
				Assert.False(_bumper.activeSelf);
				Assert.True(_rightBumper.activeSelf);
				Assert.Same(_small, level.Inventory.ClickSpot);
			}
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ThePictureOnTheWallCutsToItsCloseUpForThreeSecondsThenGivesLilyBackHerControls()
		{
			var level = House("");

			level.Click(_picture.gameObject);
			// Lily walks to the picture and the camera cuts to the close-up.
			Assert.True(level.RunUntil(() => level.Camera.transform.position == new Vector3(60f, 100f, 397f)));
			Assert.Equal(_picture.desiredPlayerLocation, level.Player.transform.position);

			// The close-up holds at 2.5 seconds and has gone by 3.1, with the camera at the
			// back-garden view, all controls returned and used still false.
			EngineHost.RunFor(2.5f);
			Assert.Equal(new Vector3(60f, 100f, 397f), level.Camera.transform.position);
			EngineHost.RunFor(0.6f);
			Assert.Equal(new Vector3(133f, 100f, 1f), level.Camera.transform.position);
			Assert.False(_picture.used);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.Cursor.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
