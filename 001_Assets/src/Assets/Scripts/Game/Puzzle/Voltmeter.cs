using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// Picked up in Arthur's machine view: ArthurRoomMachinePuzzle gives the cursor its picture and switches this on.
// The next click puts it on the volt spot (the state SetState restores once the cell works: spot shown, this hidden)
// and lets the puzzle's sliders move; a click anywhere else puts it back.
public class Voltmeter : MonoBehaviour
{
	public bool holding;
	public GameObject voltSpot;

	private bool waitingForRelease;
	private CursorManager cursor;

	[Inject]
	private InputWrapper _inputWrapper;

	public void PickedUp()
	{
		cursor = Camera.main.GetComponent<CursorManager>();
		holding = true;
		waitingForRelease = true;
		SetVisible(false);
	}

	void Update()
	{
		if (!holding)
		{
			enabled = false;
			return;
		}

		if (waitingForRelease)
		{
			if (!_inputWrapper.GetKey(KeyCode.Mouse0) && !Input.GetButton("A"))
			{
				waitingForRelease = false;
			}
			return;
		}

		if (_inputWrapper.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A"))
		{
			RaycastHit hit;
			if (Physics.Raycast(_inputWrapper.GetPointerRay(cursor), out hit, 1000.0f) && hit.transform.gameObject == voltSpot)
			{
				PlaceOnVoltSpot();
			}
			else
			{
				PutBack();
			}
		}
	}

	void PlaceOnVoltSpot()
	{
		Drop();
		voltSpot.SetActive(true);
		Animator spotAnimator = voltSpot.GetComponent<Animator>();
		if (spotAnimator != null)
		{
			spotAnimator.enabled = true;
		}
		Camera.main.GetComponent<ArthurRoomMachinePuzzle>().VoltSpotActive();
		gameObject.SetActive(false);
	}

	void PutBack()
	{
		Drop();
		SetVisible(true);
		GetComponent<Collider>().enabled = true;
	}

	void Drop()
	{
		holding = false;
		enabled = false;
		cursor.holdingItem = false;
		cursor.SetToNormal();
	}

	void SetVisible(bool visible)
	{
		Renderer myRenderer = GetComponent<Renderer>();
		if (myRenderer != null)
		{
			myRenderer.enabled = visible;
		}
	}
}
