using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

// "LabSlotOrange" or "LabSlotBlue": the PowerGlobe goes in here; with it in place the slot's ItemPickUp takes it back.
public class LabMachineSlot : MonoBehaviour
{
	public bool clickedOn;
	public bool tooLateToCancel;
	public bool interactedWith;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;

	public GameObject labSceneManager;
	public GameObject inputPopUp;
	public GameObject orbInPlace;
	public GameObject glowButtons;

	[Inject]
	private InputWrapper _inputWrapper;

	private CursorManager cursor;
	private RaycastHit hit;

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
		if (clickedOn && !interactedWith && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
		{
			interactedWith = true;
			myPlayer.transform.position = desiredPlayerLocation;
			PlaceOrb();
		}
	}

	public void ClickedOnWithPowerGlobe()
	{
		clickedOn = true;
	}

	// With the orb in place the pad prompt picks it up again; ItemPickUp turns it back into "Sentence" when the orb is taken.
	public void ChangeInputPopUp()
	{
		if (inputPopUp)
		{
			inputPopUp.GetComponent<InputPopUp>().typeOfObject = "PickUp";
		}
	}

	private void PlaceOrb()
	{
		bool orangeSlot = transform.name == "LabSlotOrange";
		GameProgress.current.hasLabDoorKey = false;
		if (orangeSlot)
		{
			GameProgress.current.labDoorKeyInOrangeSlot = true;
		}
		else
		{
			GameProgress.current.labDoorKeyInBlueSlot = true;
		}
		cursor.EmptyCurrentSlot();

		orbInPlace.SetActive(true);
		transform.tag = "OrbInSlot";
		ChangeInputPopUp();
		if (cursor.UsingXboxController && inputPopUp)
		{
			inputPopUp.GetComponent<InputPopUp>().Restore();
			inputPopUp.SetActive(true);
		}
		ReadyOrbPickUp();

		// As LabSceneManager.Start restores a placed orb: the orange slot turns the lights on, the blue one opens the door
		// while they are on. The door effects are the manager's, which itself only hides doorFXHold as the lights go out.
		LabSceneManager manager = labSceneManager.GetComponent<LabSceneManager>();
		if (orangeSlot)
		{
			manager.StopDelayLightsOff();
			ShowGlowButtons();
			manager.TurnOnTheLights();
		}
		else if (manager.lightsAreOn)
		{
			ShowGlowButtons();
			ShowFor(manager.doorFXStarting, 2f);
			if (manager.doorFXHold)
			{
				manager.doorFXHold.SetActive(true);
			}
			manager.CheckIfDoorCanOpen();
		}
		else
		{
			ShowFor(manager.doorFXFail, 2f);
		}

		SaveLoad.Save(GameConstants.SaveGameName);
		FreePlayer();
		enabled = false;
	}

	// The slot's ItemPickUp ran once already when the orb was last taken out; set it up to take the orb again.
	private void ReadyOrbPickUp()
	{
		ItemPickUp pickUp = GetComponent<ItemPickUp>();
		if (!pickUp)
		{
			return;
		}
		pickUp.enabled = true;
		pickUp.clickedOn = false;
		pickUp.tooLateToCancel = false;
		pickUp.interactedWith = false;
		pickUp.pickedUp = false;
		pickUp.endAnimationChecked = false;
		if (pickUp.itemTexture && pickUp.itemTexture.GetComponent<Renderer>())
		{
			pickUp.itemTexture.GetComponent<Renderer>().enabled = true;
		}
		GetComponent<Collider>().enabled = true;
	}

	private void ShowGlowButtons()
	{
		if (glowButtons)
		{
			glowButtons.SetActive(true);
		}
	}

	private void ShowFor(GameObject effect, float time)
	{
		if (effect)
		{
			effect.SetActive(true);
			StartCoroutine(HideAfter(effect, time));
		}
	}

	private IEnumerator HideAfter(GameObject effect, float time)
	{
		yield return new WaitForSeconds(time);
		effect.SetActive(false);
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
			cursor.ShowHotSpots();
		}
		cursor.ShowInventoryY(true);
		clickedOn = false;
		tooLateToCancel = false;
		interactedWith = false;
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
