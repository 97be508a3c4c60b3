/*
 * Tests how the Lily back garden places Lily and sets up the scene according to
 * GameProgress.lastLevel. Garden stores the last level in a field that the setup callback reads,
 * so a test can change _lastLevel, reload BackGardenLily with SceneManager, and have the same
 * callback run again with the new value. The callback wires the manager's positions, scalers,
 * click areas, cameras, triggers and house layer. It also freezes the walker, so the test can see
 * the manager unfreeze it.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class BackGardenTests : GameTest
	{
		/// <summary>
		/// Read inside the load callback at each scene load rather than captured once, which is
		/// what lets a reload take a new value.
		/// </summary>
		private string _lastLevel;
		private BackGardenLilySceneManager _garden;
		private GameObject _fromHouseScaler, _fromShedScaler, _houseClickArea, _shedClickArea, _shedThing, _walkUp, _walkDown, _houseLayer;
		private Camera _farCamera;

		// The scene stands Lily at the house door.
		private LevelScene Garden(string lastLevel)
		{
			_lastLevel = lastLevel;
			return LilyScene.Load("BackGardenLily", s =>
			{
				GameProgress.current.lastLevel = _lastLevel;
				s.Camera.GetComponent<CameraFollow>().followTarget = true;
				s.Camera.GetComponent<CameraFollow>().target = s.Player;
				_garden = new GameObject("SceneManager").AddComponent<BackGardenLilySceneManager>();
				_garden.myLily = s.Player;
				// One chained assignment puts Lily, her walk target and the manager's house
				// position at the same point, so arriving from the house leaves her standing still
				// there.
				_garden.fromHousePosition = s.Player.transform.position = s.Walker.endDestination = new Vector3(-120f, -20f, -5f);
				_garden.fromShedPosition = new Vector3(130f, 40f, -5f);
				// Scalers and click areas start in the opposite state to the one the house arrival
				// leaves them in, so each assert shows a change the manager made.
				_garden.fromHouseScaler = _fromHouseScaler = LilyScene.Inactive("FromHouseScaler");
				_garden.fromShedScaler = _fromShedScaler = new GameObject("FromShedScaler");
				_garden.houseClickArea = _houseClickArea = new GameObject("HouseClickArea");
				_garden.shedClickArea = _shedClickArea = LilyScene.Inactive("ShedClickArea");
				_farCamera = new GameObject("ParallaxCamera").AddComponent<Camera>();
				_garden.myCameras = new[] { s.Camera, _farCamera.gameObject };
				_garden.thingsToActivateFromShed = new[] { _shedThing = LilyScene.Inactive("ShedDoorOpen") };
				_garden.walkUpTrigger = _walkUp = LilyScene.Inactive("WalkUpTrigger");
				_garden.walkDownTrigger = _walkDown = new GameObject("WalkDownTrigger");
				_garden.houseLayerRight = _houseLayer = new GameObject("HouseLayerRight");
				_houseLayer.AddComponent<SpriteRenderer>();
				s.Walker.frozen = true;
			});
		}

		/// <summary>
		/// Arriving from HouseLily turns the house-side objects on and unfreezes Lily, with her
		/// destination at her own spot; clicks are enabled and the system cursor hidden, and the
		/// shed door stays shut. Reloading with ShedInteriorLily moves her to the shed spot and
		/// sets nav speed 25, house layer order 2, flipped walk triggers, camera following off,
		/// fixed camera and parallax root positions, a far-camera size of 60, and the shed-side
		/// objects. An empty last level puts her back at the house position with the shed click
		/// area active.
		/// </summary>
		[Fact]
		public void LilyComesIntoTheBackGardenFromTheHouseOrFromTheShedAndGetsHerControlsBack()
		{
			var level = Garden("HouseLily");
			Assert.Equal(_garden.fromHousePosition, level.Player.transform.position);
			Assert.False(_houseClickArea.activeSelf);
			Assert.True(_shedClickArea.activeSelf);
			Assert.True(_fromHouseScaler.activeSelf);
			Assert.False(_fromShedScaler.activeSelf);
			Assert.False(level.Walker.frozen);
			Assert.Equal(level.Player.transform.position, level.Walker.endDestination);
			Assert.True(level.Clicks.enabled);
			Assert.False(_shedThing.activeSelf);
			Assert.False(Cursor.visible);

			_lastLevel = "ShedInteriorLily";
			SceneManager.LoadScene("BackGardenLily");
			// Three frames let the reloaded scene and its setup run before the checks.
			EngineHost.RunFrames(3);
			Assert.Equal(_garden.fromShedPosition, level.Player.transform.position);
			Assert.Equal(25f, level.Nav.speed);
			Assert.Equal(2, _houseLayer.GetComponent<SpriteRenderer>().sortingOrder);
			Assert.True(_walkUp.activeSelf);
			Assert.False(_walkDown.activeSelf);
			Assert.False(level.Camera.GetComponent<CameraFollow>().followTarget);
			Assert.Equal(new Vector3(257f, 250f, -87f), level.Camera.transform.position);
			Assert.Equal(new Vector3(66f, 250f, -88.5f), level.Camera.GetComponent<tk2dParallaxCamera>().rootPosition);
			Assert.Equal(60f, _farCamera.orthographicSize);
			Assert.True(_houseClickArea.activeSelf);
			Assert.False(_shedClickArea.activeSelf);
			Assert.False(_fromHouseScaler.activeSelf);
			Assert.True(_fromShedScaler.activeSelf);
			Assert.True(_shedThing.activeSelf);
			Assert.False(level.Walker.frozen);
			Assert.True(level.Clicks.enabled);

			_lastLevel = "";
			SceneManager.LoadScene("BackGardenLily");
			EngineHost.RunFrames(3);
			Assert.Equal(_garden.fromHousePosition, level.Player.transform.position);
			Assert.True(_shedClickArea.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
