using Assets.Scripts.Utils;
using UnityEngine;
using Zenject;

// On the main camera, switched on by LilyPuzzleReceiver.GoToPuzzleBox once Lily has danced and the camera shows the box.
// The symbols are entered in the order of Lily's dance (the hint: "Enter the correct symbols in order based on Lily's
// dance moves"). Solving it hands on to LilyPuzzleReceiver.GotTheKey, which nothing else reaches (its "GivePuzzleBox"
// handler is never registered). Leaving unsolved (back button, Mouse1 or "B") sets clickedExit, which
// CameraInputChecker's "BackButton" also answers, and makes Lily's next try her second one.
public class PuzzleBoxInputChecker : MonoBehaviour
{
	public bool clickedExit;
	public GameObject lilyPuzzleReceiver;
	public Vector3 roomCameraPosition;

	public GameObject[] symbols;
	public int[] correctOrder;

	private int enteredCount;

	[Inject]
	private InputWrapper _inputWrapper;

	void OnEnable()
	{
		enteredCount = 0;
	}

	void Update()
	{
		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		if (cursor.inventoryOnDisplay || cursor.InputBlocked)
		{
			return;
		}

		if (_inputWrapper.GetKeyUp(KeyCode.Mouse1) || Input.GetButtonUp("B"))
		{
			clickedExit = true;
			ReturnUnSolved();
			return;
		}

		if (_inputWrapper.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A"))
		{
			RaycastHit hit;
			if (Physics.Raycast(_inputWrapper.GetPointerRay(cursor), out hit, 1000.0f))
			{
				if (hit.transform.tag == "BackButton")
				{
					clickedExit = true;
					ReturnUnSolved();
					return;
				}

				int symbol = System.Array.IndexOf(symbols, hit.transform.gameObject);
				if (symbol >= 0)
				{
					EnterSymbol(symbol);
				}
			}
		}
	}

	void EnterSymbol(int symbol)
	{
		if (correctOrder.Length == 0)
		{
			return;
		}

		if (symbol == correctOrder[enteredCount])
		{
			enteredCount++;
			if (enteredCount == correctOrder.Length)
			{
				LeaveBox();
				lilyPuzzleReceiver.SendMessage("GotTheKey");
			}
		}
		else
		{
			enteredCount = symbol == correctOrder[0] ? 1 : 0;
		}
	}

	public void ReturnUnSolved()
	{
		if (!enabled)
		{
			return;
		}

		LilyPuzzleReceiver receiver = lilyPuzzleReceiver.GetComponent<LilyPuzzleReceiver>();
		receiver.secondTimeAsking = true;
		receiver.ChangeToSecondTimePuzzleUse();
		LeaveBox();
	}

	void LeaveBox()
	{
		enabled = false;

		CursorManager cursor = Camera.main.GetComponent<CursorManager>();
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		LilyPuzzleReceiver receiver = lilyPuzzleReceiver.GetComponent<LilyPuzzleReceiver>();

		cursor.Inventory.GetComponent<InventoryManager>().backButton.SetActive(false);
		Camera.main.transform.position = roomCameraPosition;

		receiver.danceReaction.SetActive(false);
		receiver.secondDanceReaction.SetActive(false);
		receiver.myPlayer.SetActive(true);

		if (cursor.FindIfControllerIsBeingUsed())
		{
			ControllerMovement move = receiver.myPlayer.GetComponent<ControllerMovement>();
			move.inputFrozen = false;
			move.autoAnimate = false;
			move.enabled = true;
			cursor.enabled = false;
			cursor.HideCursor = true;
		}
		else
		{
			checker.UnFreezePlayer();
			checker.UnFreezePlayerInput();
			checker.ReturnAnimationControl();
			checker.enabled = true;
			cursor.HideCursor = false;
			cursor.SetToNormal();
		}
		cursor.ShowHotSpots();
		cursor.ShowInventoryY(true);
	}
}
