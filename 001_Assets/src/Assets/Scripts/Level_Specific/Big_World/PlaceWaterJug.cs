using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// On the pump that still needs its jug (tag "Pump"). CursorManager sends the player here with the empty jug; nothing else
// sets pumpHasWaterJug, which BackGardenSceneManager, CameraInputChecker.HitPump and the pump pick-up read.
public class PlaceWaterJug : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public GameObject player;
	public Vector3 desiredPos;
	public GameObject sceneManager;
	public GameObject inputPopUp;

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

		if (!tooLateToCancel && Vector3.Distance(player.transform.position, desiredPos) <= 20.0f)
		{
			tooLateToCancel = true;
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
			checker.FreezePlayerInput();
			checker.SetPlayerDestination(desiredPos);
		}

		CheckPlayerClicks();

		if (clickedOn && Vector3.Distance(player.transform.position, desiredPos) <= 5.0f)
		{
			player.transform.position = desiredPos;
			clickedOn = false;
			tooLateToCancel = false;
			PlaceJug();
		}
	}

	void PlaceJug()
	{
		GameProgress.current.pumpHasWaterJug = true;
		GameProgress.current.hasEmptyJug = false;
		cursor.EmptyCurrentSlot();

		sceneManager.GetComponent<BackGardenSceneManager>().SetCorrectPumpAndJugState();

		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = player.GetComponent<ControllerMovement>();
			move.inputFrozen = false;
			move.autoAnimate = false;
			move.nav.ResetPath();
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
			cursor.ShowHotSpots();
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
