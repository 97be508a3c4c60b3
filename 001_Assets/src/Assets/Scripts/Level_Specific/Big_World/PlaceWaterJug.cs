using UnityEngine;

// On the pump that still needs its jug (tag "Pump"). CursorManager sends the player here with the empty jug; nothing else
// sets pumpHasWaterJug, which BackGardenSceneManager, CameraInputChecker.HitPump and the pump pick-up read.
public class PlaceWaterJug : WalkOverTo
{
	public GameObject sceneManager;

	public Vector3 desiredPos
	{
		get { return desiredPlayerLocation; }
	}

	protected override void Arrived()
	{
		GameProgress.current.pumpHasWaterJug = true;
		GameProgress.current.hasEmptyJug = false;
		cursor.EmptyCurrentSlot();
		sceneManager.GetComponent<BackGardenSceneManager>().SetCorrectPumpAndJugState();
		FreePlayer();
	}
}
