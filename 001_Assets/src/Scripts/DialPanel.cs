/*
 * Shows the shrine's dial panel up close: arriving freezes the player, stores the camera's
 * position and follow setting, and moves the camera to the panel; FreePlayer later puts both back
 * and releases the player. Arrived has to run first, since only it records where the camera
 * returns to. While the panel is shown, Update replaces the base walk-over handling.
 */
using UnityEngine;

// The shrine's dial panel. Synovo walks over and the camera goes to the panel with the back button shown, as
// ArthurMachine does for Arthur's machine; CameraInputChecker's "BackButton" (and Mouse1 or "B", as in
// ArthurRoomMachinePuzzle) calls FreePlayer to come back.
public class DialPanel : WalkOverTo
{
	public Vector3 panelCameraPosition;
	public GameObject backButton;
	public int JoyStickMin;
	public int JoyStickMax;
	public GameObject inputPopUp;

	private bool lookingAtPanel;
	private Vector3 returnCameraPosition;
	private bool cameraWasFollowing;

	protected override void Update()
	{
		if (!lookingAtPanel)
		{
			base.Update();
			return;
		}
		// base.Update does not run while the panel is shown, so clickedOn is cleared each frame;
		// no click made here is still set when the base update resumes.
		clickedOn = false;
		if (_inputWrapper.GetKeyUp(KeyCode.Mouse1) || Input.GetButtonUp("B"))
		{
			FreePlayer();
		}
	}

	protected override void Arrived()
	{
		lookingAtPanel = true;

		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			move.autoAnimate = false;
			move.inputFrozen = true;
			move.enabled = false;
			cursor.XboxController.SetActive(true);
		}
		else
		{
			checker.FreezePlayerInput();
			checker.FreezePlayer();
		}
		move.firstPersonMode = true;

		CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
		// Both are stored before the camera moves, so FreePlayer can restore them.
		cameraWasFollowing = follow.followTarget;
		follow.followTarget = false;
		returnCameraPosition = Camera.main.transform.position;
		Camera.main.transform.position = panelCameraPosition;

		backButton.SetActive(true);
		checker.enabled = true;
		cursor.enabled = true;
		cursor.HideCursor = false;
		cursor.ShowHotSpots();
		cursor.ShowInventoryY(true);
		cursor.SetXboxJoyStickMinAndMax(JoyStickMin, JoyStickMax, JoyStickMin, JoyStickMax);
		cursor.SetXboxCursorToCentre();
	}

	public void FreePlayer()
	{
		// The back button, Mouse1 and "B" can all call this, so only the first call acts.
		if (!lookingAtPanel)
		{
			return;
		}
		lookingAtPanel = false;

		backButton.SetActive(false);
		Camera.main.transform.position = returnCameraPosition;
		Camera.main.GetComponent<CameraFollow>().followTarget = cameraWasFollowing;

		ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
		move.firstPersonMode = false;
		move.enabled = true;
		base.FreePlayer(inputPopUp);
		if (cursor.FindIfControllerIsBeingUsed())
		{
			cursor.enabled = false;
		}
		else
		{
			cursor.SetToNormal();
		}
	}
}
