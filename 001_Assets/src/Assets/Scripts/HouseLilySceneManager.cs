/*
 * Places the player and camera in the Lily house scene depending on which scene was left last, and
 * sets the matching cursor, click area and parallax values. Start hides the system cursor, clears
 * the text box, and then calls UseDataToSetPosition, which sends each known previous scene to an
 * arrival method. GoToPicture moves the camera to a picture view, and a coroutine brings it back
 * after three seconds and hands control back to the player through either the controller path or
 * the mouse path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HouseLilySceneManager : MonoBehaviour
{
	public GameObject myPlayer;
	public Vector3 fromBackGarden;
	public Vector3 fromFrontGardenPlayerPosition;
	public Vector3 fromArthursRoom;
	public GameObject textDisplayBox;
	/// <summary>
	/// Objects switched off when the player arrives from Arthur's room or the front garden.
	/// </summary>
	public GameObject[] cameraBumpers;
	public GameObject[] cameras;
	/// <summary>
	/// Two click-area objects. The zoomed-in arrivals give InventoryManager the small one, and the
	/// back-garden arrival gives it the big one.
	/// </summary>
	public GameObject clickCheckerSmall;
	public GameObject clickCheckerBig;
	public GameObject inventoryManager;
	public GameObject pCamera1;
	public GameObject pCamera2;
	public GameObject cameraText;
	public GameObject cameraZoomOut;
	public GameObject cameraZoomIn;
	
	Text text;

	public GameObject picture;
	public GameObject bumperAreaRight;

	void Start()
	{
		Cursor.visible = false;
		text = textDisplayBox.GetComponent<Text>();
		text.text = string.Empty;
		UseDataToSetPosition();

		SetUpSceneBasedOnProgress();
	}

	/// <summary>
	/// When lastLevel is null, or names a scene not listed, nothing is moved and the scene's editor
	/// positions stay. Most of the listed names, including an empty string, lead to the
	/// front-garden arrival.
	/// </summary>
	void UseDataToSetPosition()
	{
		if (GameProgress.current == null)
		{
		 	GameProgress.current = new GameProgress();
		}
		var lastLevel = GameProgress.current.lastLevel;
		if (lastLevel != null)
		{
			if (lastLevel == "ArthursRoomLily")
			{
				FromArthursRoom();
			}
			else if (lastLevel == "BackGardenLily")
			{
				FromBackGarden();
			}
			else if (lastLevel == "FrontGardenLily")
			{
				FromFrontGarden();
			}
			else if (lastLevel == string.Empty)
			{
				FromFrontGarden();
			}
			else if (lastLevel == "HouseLily")
			{
				FromFrontGarden();
			}
			else if (lastLevel == "Menu")
			{
				FromFrontGarden();
			}
			else if (lastLevel == "SwampBridgePuzzle")
			{
				FromFrontGarden();
			}
			else if (lastLevel == "SwampOutsideLab")
			{
				FromFrontGarden();
			}
			else if (lastLevel == "MerrArea")
			{
				FromFrontGarden();
			}
		}
	}

	void SetUpSceneBasedOnProgress()
	{
	}

	void FromArthursRoom()
	{
		// Starts the parallax coroutine before the player is moved. Its body runs only after the
		// 0.01 s wait, after this method has finished.
		SetCameraToZoomedIn();
		
		StartCoroutine(DelaySetOffSets());

		myPlayer.transform.position = fromArthursRoom;
		// The NavMeshAgent is turned off and on again right after the teleport, so the agent
		// starts again from the new position.
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
		
		// Setting the movement target to the arrival point stops the player from walking back to
		// an earlier destination.
		myPlayer.GetComponent<SynovoBigWorldMovement>().endDestination = fromArthursRoom;

		foreach (var item in cameraBumpers)
		{
			item.SetActive(false);
		}

		var im = inventoryManager.GetComponent<InventoryManager>();
		im.ClickSpot = clickCheckerSmall;
	}

	void FromBackGarden()
	{
		StartCoroutine(DelaySetOffSets());

		// The back-garden arrival uses a different camera position and limits from the zoomed-in
		// arrivals. It also sets the joystick cursor bounds and offsets for this view.
		Camera.main.transform.position = new Vector3(133, 100, 1f);

		bumperAreaRight.SetActive(false);
		myPlayer.transform.position = fromBackGarden;
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

		var mcm = Camera.main.GetComponent<CursorManager>();
		mcm.SetXboxJoyStickMinAndMax(-166, 169, -166, 169);
		mcm.cursorOffSetx = 35;
		mcm.cursorOffSety = 42;
		mcm.cursorTextOffsetx = 35;
		mcm.cursorTextOffsety = 15;
		


		var im = inventoryManager.GetComponent<InventoryManager>();
		im.ClickSpot = clickCheckerBig;

		cameraZoomOut.SetActive(false);
		cameraZoomIn.SetActive(true);

		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
	}

	void FromFrontGarden()
	{
		SetCameraToZoomedIn();

		StartCoroutine(DelaySetOffSets());
		
		myPlayer.transform.position = fromFrontGardenPlayerPosition;

		foreach (var item in cameraBumpers)
		{
			item.SetActive(false);
		}

		var im = inventoryManager.GetComponent<InventoryManager>();
		im.ClickSpot = clickCheckerSmall;
	}

	void SetCameraToZoomedIn()
	{
		Camera.main.transform.position = new Vector3(72, 100, -27.6f);
		foreach (var item in cameras)
		{
			item.GetComponent<Camera>().orthographicSize = 72;
		}
	}

	/// <summary>
	/// Waits a short time and then sets the parallax camera's root to the zoomed-in coordinates,
	/// which are the ones used in SetCameraToZoomedIn, whichever arrival method started it.
	/// </summary>
	IEnumerator DelaySetOffSets()
	{
		yield return new WaitForSeconds(0.01f);

		var behind = Camera.main.GetComponent<tk2dParallaxCamera>();
		behind.rootPosition = new Vector3(72, 100, -27.6f);
	}

	/// <summary>
	/// Moves the camera to the picture and hides the hotspots while the picture is shown.
	/// ReturnFromPicture undoes both after three seconds.
	/// </summary>
	public void GoToPicture()
	{
		Camera.main.transform.position = new Vector3(60, 100, 397f);
		Camera.main.GetComponent<CursorManager>().HideHotSpots();

		StartCoroutine(ReturnFromPicture());
	}

	IEnumerator ReturnFromPicture()
	{
		yield return new WaitForSeconds(3);
		// Clears the used flag so the picture can be triggered again, then moves the camera back
		// to the back-garden view position.
		picture.GetComponent<WalkOverAnimateAndSpeak>().used = false;
		Camera.main.transform.position = new Vector3(133, 100, 1f);

		ReturnControl();

		// The hotspots come back 0.1 s after control is restored. The mouse path of ReturnControl
		// also calls ShowHotSpots straight away.
		yield return new WaitForSeconds(0.1f);

		Camera.main.GetComponent<CursorManager>().ShowHotSpots();
	}

	void ReturnControl()
	{
		var cm = Camera.main.GetComponent<CursorManager>();
		var cic = Camera.main.GetComponent<CameraInputChecker>();
		// With a controller, movement goes to ControllerMovement: the agent's path is cleared and
		// point-and-click movement is turned off. With a mouse, the cursor manager and input
		// checker are turned back on and the player is unfrozen.
		if (cm.FindIfControllerIsBeingUsed())
		{
			var cc = cic.Synovo.GetComponent<ControllerMovement>();
			cc.inputFrozen = false;
			cc.autoAnimate = false;

			cc.enabled = true;
			cic.Synovo.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
			cic.Synovo.GetComponent<SynovoBigWorldMovement>().enabled = false;
		}
		else
		{
			cm.enabled = true;
			cm.HideCursor = false;
			cic.ReturnAnimationControl();
			cic.UnFreezePlayer();
			cic.UnFreezePlayerInput();
			cm.ShowHotSpots();
			cic.enabled = true;
		}

		cm.ShowInventoryY(true);
	}
}
