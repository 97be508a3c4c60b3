/*
 * Drives camera behaviour through the engine host while Synovo walks. The first test loads a level
 * with a gradual-zoom trigger and walks Synovo into it twice, checking that input is frozen and
 * then released, and that the zoom is reached on each entry. The second test builds a level with
 * `SceneryScene` and stages a follow camera, a click-driven zoom trigger, a bumper, an arrow that
 * moves to another area, a custom close-up, a shake and bobbing. It then walks through them in
 * order, since each step depends on the state left by the one before.
 */
using System;
using Assets.Scripts.App;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Scenery.SceneryScene;

namespace Game.Tests.Scenery
{
	public class CameraStagingTests : GameTest
	{
		[Fact]
		public void AGradualZoomTakesControlUntilItHasZoomedEachTimeSynovoWalksIntoIt()
		{
			var level = LevelScene.Load("FrontGarden", s =>
			{
				s.Camera.AddComponent<CameraFollow>();
				// The trigger is 10 units wide and centred at x 60, so walking to x 60 enters it
				// and walking to x -60 leaves it.
				var trigger = LevelScene.Thing("CloseIn", "Untagged", new Vector3(60f, 0f, 0f), new Vector3(10f, 200f, 200f));
				trigger.GetComponent<BoxCollider>().isTrigger = true;
				var zoom = trigger.AddComponent<CameraZoomChangeTrigger>();
				zoom.takeControlAway = true;
				zoom.gradualZoomIn = true;
				zoom.desiredCameraSize = 30;
				zoom.zoomSpeed = 20f;
				// An empty `Case` is set explicitly on the trigger.
				zoom.Case = "";
			});
			var camera = level.Camera.GetComponent<Camera>();

			// Two passes check that the zoom runs again on every entry, not only the first time.
			for (int entry = 0; entry < 2; entry++)
			{
				// The size is reset to 40 on each pass, so reaching 30 again proves that the zoom
				// ran once more.
				camera.orthographicSize = 40f;
				level.Walker.SetDistinationWithoutRay(new Vector3(60f, 0f, 0f));
				Assert.True(level.RunUntil(() => level.Walker.inputFrozen));
				// Input must be frozen while the zoom runs and given back within 2 seconds, by
				// which time the size has reached 30.
				Assert.True(level.RunUntil(() => !level.Walker.inputFrozen, 2f));
				Assert.Equal(30f, camera.orthographicSize);
				level.Walker.SetDistinationWithoutRay(new Vector3(-60f, 0f, 0f));
				// Walking past x -50 takes Synovo clear of the trigger box before the next entry.
				Assert.True(level.RunUntil(() => level.Player.transform.position.x < -50f));
			}
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheCameraFollowsZoomsBumpsAndChangesAreaAsSynovoWalksThroughTheLevel()
		{
			Camera camera;
			var synovo = SceneryScene.Level(out camera);
			var follow = camera.GetComponent<CameraFollow>();
			// These limits bound the follow camera on x to the range -100 to 40, which the check
			// at 320 relies on.
			follow.left = -100f;
			follow.right = 40f;
			follow.bottom = -10f;
			follow.top = 10f;
			// The HUD starts at half scale; the check at 321 expects the scaler to restore it to
			// one.
			var hud = Add<TitleSafeAreaScaler>("HUD", h => h.transform.localScale = new Vector3(0.5f, 0.5f, 1f));
			var nav = synovo.GetComponent<NavMeshAgent>();

			var parallax = Add<Camera>("ParallaxCamera2");
			var pCamera3 = Add<Camera>("ParallaxCamera3", c => c.depth = 3f);
			var scaler = new GameObject("Scaler");
			// Both scalers start inactive; the zoom trigger turns `scaler` on (331), and the arrow
			// turns it off and `newScaler` on (346, 347).
			scaler.SetActive(false);
			var newScaler = new GameObject("NewScaler");
			newScaler.SetActive(false);
			var arrow = Add<ChangeCameraPlayer>("ArrowToSideOfHouse", a =>
			{
				a.desiredPlayerLocation = new Vector3(230f, 0f, 0f);
				a.ChangeScaler = true;
				a.originalScaler = scaler;
				a.newScaler = newScaler;
				a.changePlayerSpeed = true;
				a.newPlayerSpeed = 25;
				a.myPlayer = synovo.gameObject;
				a.newCameraPosition = new Vector3(400f, 0f, 0f);
				a.changeZoom = true;
				a.newCameraZoom = 25;
				a.cameras = new[] { camera.gameObject, parallax.gameObject };
				a.movePlayer = true;
				a.newPlayerPosition = new Vector3(400f, 0f, 0f);
				a.specialCase = "SideOfHouse";
				a.pCamera3 = pCamera3.gameObject;
				a.thingsToActivateOnArrival = new[] { new GameObject("HouseSide") };
				a.thingsToActivateOnArrival[0].SetActive(false);
				a.thingsToActivate = new GameObject[0];
				a.thingsToDestroy = new GameObject[0];
				// The arrow starts inactive and is activated only by the bumper (340).
				a.gameObject.SetActive(false);
			}, "ArrowArea");
			Box(arrow, new Vector3(260f, 0f, 50f), 10f, true);
			var zoom = Add<CameraZoomChangeTrigger>("ToGarden", z =>
			{
				z.requiresClick = true;
				z.desiredWalkToPosition = new Vector3(100f, 0f, 0f);
				z.adjustParametersOfCamera = true;
				z.left = 150f;
				z.right = 300f;
				z.desiredCameraPosition = new Vector3(200f, 0f, 0f);
				z.desiredCameraSize = 30;
				z.otherCamera1 = parallax.gameObject;
				z.Scaler = scaler;
				z.realTimeScalerNeeded = true;
				z.movePlayer = true;
				z.desiredPlayerPos = new Vector3(150f, 0f, 0f);
				z.desiredPlayerSize = new Vector3(1.5f, 1.5f, 1.5f);
				z.adjustPlayerSpeed = true;
				z.desiredPlayerSpeed = 10f;
				z.Case = "";
			}, "TriggerChange");
			Box(zoom, new Vector3(100f, 0f, 50f), 10f, true);
			var bumper = Add<CameraBumpMove>("Bumper", b =>
			{
				b.desiredCameraPosition = new Vector3(260f, 0f, 0f);
				b.lengthInTimeOfBump = 1f;
				b.ArrowArea = zoom.gameObject;
				b.OtherArrowArea = arrow.gameObject;
				b.triggerCase = "";
			});
			Box(bumper, new Vector3(180f, 0f, 0f), 10f, true);
			var customMove = Add<CameraCustomMove>("CloseUp", m =>
			{
				m.triggerBased = true;
				m.desiredPosition = new Vector3(450f, 0f, 0f);
				m.moveSpeed = 60f;
				m.zoomIn = true;
				m.desiredZoom = 20;
				m.zoomSpeed = 10f;
				m.usingParallax = true;
				m.cameras = new[] { parallax.gameObject };
			});
			Box(customMove, new Vector3(420f, 0f, 0f), 10f, true);

			// Follow: the camera keeps to Synovo inside its limits.
			synovo.SetDistinationWithoutRay(new Vector3(60f, 0f, 0f));
			Assert.True(RunUntil(() => synovo.transform.position.x > 55f, 5f));
			EngineHost.RunFrame();
			// Synovo is past x 55, but the camera stops at the right limit: a target near x 60
			// leaves the camera at x 40.
			Assert.Equal(new Vector3(40f, 0f, 0f), camera.transform.position);
			Assert.Equal(Vector3.one, hud.transform.localScale);

			// A click on the zoom trigger: Synovo walks over, then the camera, limits, scaler, speed and Synovo change.
			Click(zoom);
			// Exact equality holds because the trigger places Synovo at `desiredPlayerPos` rather
			// than walking him there.
			Assert.True(RunUntil(() => synovo.transform.position.x == 150f, 5f));
			Assert.Equal(new Vector3(200f, 0f, 0f), camera.transform.position);
			Assert.Equal(30f, camera.orthographicSize);
			Assert.Equal(30f, parallax.orthographicSize);
			// The zoom trigger turns following off and replaces the limits, so the left limit is
			// now 150.
			Assert.False(follow.followTarget);
			Assert.Equal(150f, follow.left);
			Assert.True(scaler.activeSelf);
			Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), synovo.transform.localScale);
			Assert.Equal(10f, nav.speed);

			// Walking into the bumper slides the camera over, swaps the arrows and retires the bumper.
			synovo.SetDistinationWithoutRay(new Vector3(180f, 0f, 0f));
			// The bumper deactivating itself is the signal that the slide is over.
			Assert.True(RunUntil(() => !bumper.gameObject.activeSelf, 10f));
			Assert.Equal(new Vector3(260f, 0f, 0f), camera.transform.position);
			Assert.False(zoom.gameObject.activeSelf);
			Assert.True(arrow.gameObject.activeSelf);
			// The follow component keeps the bumper that last moved it.
			Assert.Same(bumper.gameObject, follow.currentBumper);

			// A click on the arrow: Synovo walks to it and is taken round the side of the house.
			Click(arrow);
			Assert.True(RunUntil(() => !arrow.gameObject.activeSelf, 5f));
			Assert.False(scaler.activeSelf);
			Assert.True(newScaler.activeSelf);
			Assert.Equal(25f, nav.speed);
			Assert.Equal(new Vector3(400f, 0f, 0f), camera.transform.position);
			Assert.Equal(new Vector3(400f, 0f, 0f), synovo.transform.position);
			Assert.Equal(25f, camera.orthographicSize);
			// The arrow lowers the third parallax camera's depth from 3 to 2.
			Assert.Equal(2f, pCamera3.depth);
			var layers = camera.GetComponent<tk2dParallaxCamera>().layers;
			Assert.Equal(1f, layers[1].speed);
			Assert.Equal(0.9f, layers[2].speed);
			Assert.True(arrow.thingsToActivateOnArrival[0].activeSelf);
			// Input is handed back after the move to the side of the house.
			Assert.False(synovo.inputFrozen);

			// A close-up: the camera glides and zooms in with the parallax camera, then the trigger is done.
			synovo.SetDistinationWithoutRay(new Vector3(420f, 0f, 0f));
			// The close-up deactivates its own object when it finishes.
			Assert.True(RunUntil(() => !customMove.gameObject.activeSelf, 5f));
			Assert.Equal(new Vector3(450f, 0f, 0f), camera.transform.position);
			Assert.Equal(20f, camera.orthographicSize);
			Assert.Equal(20f, parallax.orthographicSize);

			// A shake jolts the camera and leaves it where it was; bobbing drifts it a little.
			var shake = camera.gameObject.AddComponent<CustomCameraShake>();
			shake.ShakeSetUp(0.5f, 0f, 2f);
			EngineHost.RunFrame();
			Assert.NotEqual(new Vector3(450f, 0f, 0f), camera.transform.position);
			// On the first shaken frame the camera moves off x 450 but stays within 2 units of it.
			Assert.InRange(camera.transform.position.x, 448f, 452f);
			EngineHost.RunFor(0.5f);
			// Half a second later the camera is back at x 450 to three decimal places.
			Assert.Equal(450f, camera.transform.position.x, 3);
			Add<CameraBobbing>("Bobbing", b => b.bobSpeed = 2f);
			EngineHost.RunFor(0.3f);
			Assert.NotEqual(450f, camera.transform.position.x);
			// Bobbing moves the camera, but by less than one unit on x.
			Assert.InRange(camera.transform.position.x, 449f, 451f);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
