using System.Collections;
using Assets.Scripts;
using UnityEngine;

// "LabSlotOrange" or "LabSlotBlue": the PowerGlobe goes in here; with it in place the slot's ItemPickUp takes it back.
public class LabMachineSlot : WalkOverTo
{
	public GameObject labSceneManager;
	public GameObject inputPopUp;
	public GameObject orbInPlace;
	public GameObject glowButtons;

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

	protected override void Arrived()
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
}
