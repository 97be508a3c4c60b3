using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// The shrine's dial panel. Synovo walks over and the camera goes to the panel with the back button shown, as
// ArthurMachine does for Arthur's machine; CameraInputChecker's "BackButton" (and Mouse1 or "B", as in
// ArthurRoomMachinePuzzle) calls FreePlayer to come back.
public class DialPanel : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject player;
	public Vector3 desiredPlayerLocation;

	public Vector3 panelCameraPosition;
	public GameObject backButton;
	public int JoyStickMin;
	public int JoyStickMax;
	public GameObject inputPopUp;

	private bool lookingAtPanel;
	private Vector3 returnCameraPosition;
	private bool cameraWasFollowing;
	private CursorManager cursor;
	private RaycastHit hit;

	[Inject]
	private InputWrapper _inputWrapper;

	void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	void Update()
	{
		if (lookingAtPanel)
		{
			clickedOn = false;
			if (_inputWrapper.GetKeyUp(KeyCode.Mouse1) || Input.GetButtonUp("B"))
			{
				FreePlayer();
			}
			return;
		}

		if (!clickedOn)
		{
			return;
		}

		if (!tooLateToCancel && Vector3.Distance(player.transform.position, desiredPlayerLocation) <= 20.0f)
		{
			tooLateToCancel = true;
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
			checker.FreezePlayerInput();
			checker.SetPlayerDestination(desiredPlayerLocation);
		}

		CheckPlayerClicks();

		if (clickedOn && Vector3.Distance(player.transform.position, desiredPlayerLocation) <= 5.0f)
		{
			player.transform.position = desiredPlayerLocation;
			clickedOn = false;
			tooLateToCancel = false;
			LookAtPanel();
		}
	}

	void LookAtPanel()
	{
		lookingAtPanel = true;

		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		ControllerMovement move = player.GetComponent<ControllerMovement>();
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
		if (!lookingAtPanel)
		{
			return;
		}
		lookingAtPanel = false;

		backButton.SetActive(false);
		Camera.main.transform.position = returnCameraPosition;
		Camera.main.GetComponent<CameraFollow>().followTarget = cameraWasFollowing;

		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		ControllerMovement move = player.GetComponent<ControllerMovement>();
		move.firstPersonMode = false;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			move.inputFrozen = false;
			move.enabled = true;
			move.nav.ResetPath();
			cursor.enabled = false;
			if (inputPopUp)
			{
				inputPopUp.GetComponent<InputPopUp>().Restore();
			}
		}
		else
		{
			checker.UnFreezePlayer();
			checker.UnFreezePlayerInput();
			checker.enabled = true;
			cursor.HideCursor = false;
			cursor.SetToNormal();
		}
		cursor.ShowInventoryY(true);
	}

	void CheckPlayerClicks()
	{
		Ray ray;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
			ray = Camera.main.ScreenPointToRay(screenPosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}

		if (Physics.Raycast(ray, out hit, 1000.0f) && _inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}
}
