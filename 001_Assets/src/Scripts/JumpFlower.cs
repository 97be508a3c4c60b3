using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

// Name only: CameraInputChecker walks the player onto the flower (tag "JumpFlower"), which throws them to landingLocation.
public class JumpFlower : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;
	public Vector3 landingLocation;

	[Inject]
	private InputWrapper _inputWrapper;

	private CursorManager cursor;

	private void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	private void Update()
	{
		if (!clickedOn)
		{
			return;
		}
		if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
		{
			tooLateToCancel = true;
			CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
			stop.FreezePlayerInput();
			stop.SetPlayerDestination(desiredPlayerLocation);
		}
		CheckPlayerClicks();
		if (clickedOn && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
		{
			clickedOn = false;
			tooLateToCancel = false;
			myPlayer.transform.position = desiredPlayerLocation;
			Jump();
		}
	}

	private void Jump()
	{
		NavMeshAgent nav = myPlayer.GetComponent<NavMeshAgent>();
		nav.enabled = false;
		myPlayer.transform.position = landingLocation;
		nav.enabled = true;
		Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
		FreePlayer();
	}

	private void FreePlayer()
	{
		CameraInputChecker play = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
			move.autoAnimate = false;
			move.usingItemCommand = false;
			move.inputFrozen = false;
		}
		else
		{
			play.UnFreezePlayer();
			play.UnFreezePlayerInput();
			play.enabled = true;
			cursor.HideCursor = false;
		}
		cursor.ShowInventoryY(true);
	}

	private void CheckPlayerClicks()
	{
		Ray ray;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000f) && _inputWrapper.GetKey(KeyCode.Mouse0)
			&& hit.transform.gameObject != gameObject && !tooLateToCancel)
		{
			clickedOn = false;
			StartCoroutine(ResetPlayer());
		}
	}

	private IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<NavMeshAgent>().ResetPath();
	}
}
