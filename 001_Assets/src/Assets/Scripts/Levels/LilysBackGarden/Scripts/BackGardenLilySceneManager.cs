/*
 * Sets up the back garden on scene start according to GameProgress.lastLevel. Arriving from the
 * house, or with an empty name, runs FromHouse; arriving from the shed runs FromShed, which also
 * sets speed, layering, camera position and zoom. Both paths finish in ReturnControl, which
 * unfreezes the player and enables either controller movement or point-and-click movement,
 * depending on the input in use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class BackGardenLilySceneManager : MonoBehaviour
{
	public GameObject myLily;
	public Vector3 fromHousePosition;
	public Vector3 fromShedPosition;
	public GameObject fromHouseScaler;
	public GameObject fromShedScaler;
	public GameObject houseClickArea;
	public GameObject shedClickArea;
	public GameObject[] myCameras;
	public GameObject sfx;
	public GameObject[] thingsToActivateFromShed;
	public GameObject walkUpTrigger;
	public GameObject walkDownTrigger;
	public GameObject houseLayerRight;

	private void Start()
	{
		//hide the cursor
		Cursor.visible = false;

		//if this is a new game, set where it is
		if (GameProgress.current == null)
		{
			// It is created here so that the lastLevel read below has an object to read from.
			GameProgress.current = new GameProgress();
		}


		//if the gameobject detailing what level youre in is empty, set it to the house (this is so incase youre in another scene and turned off the game)
		var cameFromLevelName = GameProgress.current.lastLevel;
		// A name that matches no case runs neither setup, so ReturnControl is not called either.
		switch (cameFromLevelName)
		{
			case ("HouseLily"):
				FromHouse();
				break;
			case ("ShedInteriorLily"):
				FromShed();
				break;
			case (""):
				FromHouse();
				break;
		}
	}

	private void FromHouse()
	{
		houseClickArea.SetActive(false);
		shedClickArea.SetActive(true);
		fromHouseScaler.SetActive(true);
		fromShedScaler.SetActive(false);
		myLily.transform.position = fromHousePosition;
		ReturnControl();

	}

	private void FromShed()
	{
		var nav = myLily.GetComponent<NavMeshAgent>();
		nav.speed = 25;
		myLily.GetComponent<NavMeshAgent>().enabled = false;
		myLily.GetComponent<NavMeshAgent>().enabled = true;

		var layering = houseLayerRight.GetComponent<SpriteRenderer>();
		layering.sortingOrder = 2;

		var cursor = Camera.main.GetComponent<CursorManager>();
		var move = myLily.GetComponent<ControllerMovement>();
		move.ChangeSpeed(25);

		walkUpTrigger.SetActive(true);
		walkDownTrigger.SetActive(false);
		var camFollow = Camera.main.GetComponent<CameraFollow>();
		camFollow.followTarget = false;
		Camera.main.transform.position = new Vector3(257, 250f, -87f);
		houseClickArea.SetActive(true);
		shedClickArea.SetActive(false);

		// Parallax stays off while every camera in myCameras gets orthographic size 60. Its
		// rootPosition is set by the coroutine only after it has been switched back on at the end
		// of this block.
		var parallax = Camera.main.GetComponent<tk2dParallaxCamera>();
		parallax.enabled = false;
		StartCoroutine(DelaySettingRootOffsets());
		foreach (GameObject cams in myCameras)
		{
			var camSize = cams.GetComponent<Camera>();
			camSize.orthographicSize = 60;
		}

		parallax.enabled = true;

		fromHouseScaler.SetActive(false);
		fromShedScaler.SetActive(true);

		// Lily's position, the movement script's endDestination and the agent's destination are
		// all set to the same point, so she starts at rest there.
		myLily.transform.position = fromShedPosition;
		var synovoControllerMovement = myLily.GetComponent<SynovoBigWorldMovement>();
		synovoControllerMovement.endDestination = fromShedPosition;
		myLily.GetComponent<NavMeshAgent>().destination = fromShedPosition;

		foreach (GameObject thing in thingsToActivateFromShed)
		{
			thing.SetActive(true);
		}

		if (!cursor.FindIfControllerIsBeingUsed())
		{
			cursor.HideHotSpots();
			cursor.ShowHotSpots();
		}

		ReturnControl();
	}

	//this is there to delay the camera in coming, since setting in backGardenTrans wont work
	IEnumerator DelaySettingRootOffsets()
	{
		// Even a delay this small resumes no earlier than a later frame, so rootPosition is
		// written after FromShed has re-enabled the parallax camera.
		yield return new WaitForSeconds(0.00001f);
		var root = Camera.main.GetComponent<tk2dParallaxCamera>();
		root.rootPosition = new Vector3(66f, 250f, -88.5f);
	}

	/// <summary>
	/// Public, and called at the end of both arrival setups. The controller branch disables the
	/// click-to-move component and re-enables ControllerMovement. The mouse branch unfreezes
	/// through CameraInputChecker and re-enables click-to-move along with the cursor and hotspots.
	/// Both branches clear inputFrozen and autoAnimate first and show the inventory at the end.
	/// </summary>
	public void ReturnControl()
	{
		var cursor = Camera.main.GetComponent<CursorManager>();
		var cameraManager = Camera.main.GetComponent<CameraInputChecker>();
		var playerMovement = myLily.GetComponent<ControllerMovement>();

		playerMovement.inputFrozen = false;
		playerMovement.autoAnimate = false;
		if (cursor.FindIfControllerIsBeingUsed())
		{
			myLily.GetComponent<NavMeshAgent>().enabled = false;
			myLily.GetComponent<NavMeshAgent>().enabled = true;
			var btAgent = myLily.GetComponent<SynovoBigWorldMovement>();
			btAgent.enabled = false;
			playerMovement.inputFrozen = false;
			playerMovement.autoAnimate = false;
			playerMovement.enabled = true;
		}
		else
		{
			cameraManager.UnFreezePlayer();
			cameraManager.UnFreezePlayerInput();
			cameraManager.ReturnAnimationControl();
			var btAgent = myLily.GetComponent<SynovoBigWorldMovement>();
			// endDestination is set to Lily's current spot so click-to-move resumes with no
			// pending walk target.
			myLily.GetComponent<SynovoBigWorldMovement>().endDestination = myLily.transform.position;
			btAgent.enabled = true;
			cursor.enabled = true;
			cameraManager.enabled = true;
			cursor.HideCursor = false;
			cursor.ShowHotSpots();

		}

		cursor.ShowInventoryY(true);
	}
}
