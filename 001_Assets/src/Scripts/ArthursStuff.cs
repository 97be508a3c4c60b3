using UnityEngine;

// Arthur's things in the lab. Synovo walks over and the camera goes to a close-up of them, as Letterbox does for the
// letters; there CheckHitOnRelease takes the orb and CameraInputChecker.HitOrb switches the camera's Animator back on,
// moves the camera back and ends first-person mode.
public class ArthursStuff : WalkOverTo
{
	public Vector3 desiredCameraPosition;
	public int MinHeight;
	public int MaxHeight;

	protected override void Arrived()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		checker.FreezePlayerInput();
		checker.FreezePlayer();

		Camera.main.GetComponent<Animator>().enabled = false;
		Camera.main.transform.position = desiredCameraPosition;

		myPlayer.GetComponent<ControllerMovement>().firstPersonMode = true;

		cursor.SetXboxJoyStickMinAndMax(MinHeight, MaxHeight, MinHeight, MaxHeight);
		cursor.SetXboxCursorToCentre();
		cursor.ShowHotSpots();
		cursor.HideInventoryY(true);
		cursor.HideCursor = false;
		cursor.enabled = true;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			cursor.XboxController.SetActive(true);
		}
	}
}
