using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// Arthur's things in the lab. Synovo walks over and the camera goes to a close-up of them, as Letterbox does for the
// letters; there CheckHitOnRelease takes the orb and CameraInputChecker.HitOrb switches the camera's Animator back on,
// moves the camera back and ends first-person mode.
public class ArthursStuff : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject player;
	public Vector3 desiredPlayerLocation;

	public Vector3 desiredCameraPosition;
	public int MinHeight;
	public int MaxHeight;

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
			LookAtStuff();
		}
	}

	void LookAtStuff()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		checker.FreezePlayerInput();
		checker.FreezePlayer();

		Animator cameraAnimator = Camera.main.GetComponent<Animator>();
		if (cameraAnimator != null)
		{
			cameraAnimator.enabled = false;
		}
		Camera.main.transform.position = desiredCameraPosition;

		ControllerMovement move = player.GetComponent<ControllerMovement>();
		move.firstPersonMode = true;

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
