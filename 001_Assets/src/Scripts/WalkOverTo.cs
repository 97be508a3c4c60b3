using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

// The walk of the props that callers send the player to by setting clickedOn (or through ClickedOn) and walking them to
// desiredPlayerLocation, as MachineKeyHole and BlindButton do: within 20 units the input freezes and the destination is
// set, a click elsewhere before then cancels, and within 5 units the player stands there and the prop's Arrived runs.
public abstract class WalkOverTo : MonoBehaviour
{
	public bool clickedOn;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;

	[Inject]
	protected InputWrapper _inputWrapper;

	protected CursorManager cursor;
	private bool tooLateToCancel;

	protected virtual void Start()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
	}

	protected virtual void Update()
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
			Arrived();
		}
	}

	protected abstract void Arrived();

	// For an arrival that plays out: the player stands still, without cursor, hotspots or inventory.
	protected void FreezePlayer()
	{
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
			move.inputFrozen = true;
			move.autoAnimate = false;
		}
		else
		{
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
			checker.FreezePlayerInput();
			checker.FreezePlayer();
		}
		cursor.HideCursor = true;
		cursor.HideHotSpots();
		cursor.HideInventoryY(true);
	}

	// Gives the player back; a prop reached through an InputPopUp brings its prompt back.
	protected void FreePlayer(GameObject inputPopUp = null)
	{
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = myPlayer.GetComponent<ControllerMovement>();
			move.autoAnimate = false;
			move.usingItemCommand = false;
			move.inputFrozen = false;
			move.nav.ResetPath();
			if (inputPopUp)
			{
				inputPopUp.GetComponent<InputPopUp>().Restore();
			}
		}
		else
		{
			CameraInputChecker play = Camera.main.GetComponent<CameraInputChecker>();
			play.UnFreezePlayer();
			play.UnFreezePlayerInput();
			play.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();
		}
		cursor.ShowInventoryY(true);
	}

	private void CheckPlayerClicks()
	{
		RaycastHit hit;
		if (Physics.Raycast(_inputWrapper.GetPointerRay(cursor), out hit, 1000f) && _inputWrapper.GetKey(KeyCode.Mouse0)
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
