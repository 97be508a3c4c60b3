/*
 * Makes an object a walk-to target that changes the camera and the scene once the player reaches
 * it. While clickedOn is true, Update watches the player's distance to desiredPlayerLocation.
 * Within 20 units the approach is committed and routed through ControllerMovement or
 * CameraInputChecker, depending on whether a controller is in use. Within 5 units the player is
 * snapped onto the point and ArrivedAtPoint applies the configured changes. A trigger entry can
 * start the same flow, and customWalkToPosition adds a second leg to desiredWalkToPosition, whose
 * arrival Update also checks so it can give input back.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class ChangeCameraPlayer : MonoBehaviour {
	#region Bools
	/// <summary>
	/// clickedOn marks an approach in progress; tooLateToCancel is set once the player is within 20
	/// units, after which clicks elsewhere no longer cancel it.
	/// </summary>
	public bool clickedOn;
	public bool interactedWith;
	public bool tooLateToCancel;
	public GameObject myPlayer;
	public bool noNeedToSetDestination;
	public Vector3 desiredPlayerLocation;
	public bool movePlayer;
	public bool changePlayerSpeed;
	public int newPlayerSpeed;
	public Vector3 newPlayerPosition;
	private RaycastHit hit;
	private CursorManager cursor;
	/// <summary>
	/// Cached once in Start; the other methods ask CursorManager afresh each time.
	/// </summary>
	private bool usingXbox;

	public Vector3 newCameraPosition;
	public bool changeZoom;
	public int newCameraZoom;
	public GameObject[] cameras;
	public bool changeOffSets;
	public Vector3 newOffSets;
	public bool resetOffSets;

	public Texture2D arrow;
	public int cursorOffSetX;
	public int cursorOffSetY;
	public GameObject[] thingsToActivate;
	public GameObject[] thingsToDestroy;
	public bool changeInventoryClickArea;
	public GameObject newClickArea;
	public GameObject inventoryManager;
	
	public bool leaveOn;
	public bool ChangeScaler;
	public GameObject originalScaler;
	public GameObject newScaler;
	public bool alsoTriggerBased;
	public bool onlyTriggerBased;
	public bool changeControllerCursorOffSets;
	public int controllerCursorMin;
	public int controllerCursorMax;
	/// <summary>
	/// Selects one of the fixed tweaks in CheckSpecialCase; an empty string skips both those tweaks
	/// and thingsToActivateOnArrival.
	/// </summary>
	public string specialCase;
	public GameObject bg_foreground;
	public GameObject pCamera3;
	public bool customWalkToPosition;
	public Vector3 desiredWalkToPosition;
	public bool changeCursorSpeed;
	public int newCursorSpeed;
	public GameObject[] thingsToActivateOnArrival;
	public GameObject[] thingsToDeActivateOnArrival;
	/// <summary>
	/// Set by ArrivedAtPoint when a second walk leg starts; Update then checks each frame for
	/// arrival at desiredWalkToPosition.
	/// </summary>
	public bool stateCheckOnceArrivedAtCustomWalkSpot;
	public bool hideCursorAndAllUntilArriveAtCustomPoint;
	public bool removeTriggerOnceArrived;
	public GameObject walkwayRailings;
	public GameObject foregroundRailings;
	public GameObject tempBarrier;
	public bool changeFootStepsNoiseToWood;
	public GameObject footStepsHolder;
	public GameObject walkwayClickSetter;
    public bool changeCursorTextOffSet;
    public float xCursorOffSet;
    public float yCursorOffSet;
    public GameObject cursorTextHolder;

    /// <summary>
    /// Supplies mouse position and button state to CheckPlayerClicks; filled by Zenject.
    /// </summary>
    [Inject]
    private InputWrapper _inputWrapper;
	#endregion

	#region StartMethods
	void Start () {
		cursor = Camera.main.GetComponent<CursorManager> ();
		if (cursor.FindIfControllerIsBeingUsed()) {
			usingXbox = true;
		}
	}
	#endregion

	#region UpdateMethods
	void Update() {
		// Second-leg arrival: within 5 units, and only while
		// hideCursorAndAllUntilArriveAtCustomPoint is still set, the player is snapped onto the
		// spot and input is restored. Clearing that flag makes this happen once, even though the
		// outer check stays on.
		if (stateCheckOnceArrivedAtCustomWalkSpot) {
			if (Vector3.Distance (myPlayer.transform.position, desiredWalkToPosition) <= 5f) {
				if (hideCursorAndAllUntilArriveAtCustomPoint) {
					CameraInputChecker camera= Camera.main.GetComponent<CameraInputChecker>();
					myPlayer.transform.position = desiredWalkToPosition;
					if (cursor.FindIfControllerIsBeingUsed ()) {
						ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
						controlls.autoAnimate = false;
						controlls.inputFrozen = false;
						controlls.idle = false;
						StartCoroutine (DelayReset ());
					} else {
						camera.UnFreezePlayerInput ();
						ShowCursor();
					}
					hideCursorAndAllUntilArriveAtCustomPoint = false;
					if(tempBarrier)tempBarrier.SetActive (true);
				}
			}
		}
		if (clickedOn) {
			if (!tooLateToCancel) {
				CheckPlayerClicks ();
				// Commit point at 20 units, so a player 18 units away can no longer cancel. With
				// noNeedToSetDestination the arrival happens here at once instead of after the
				// last stretch; otherwise the player is sent to the exact point, with mouse input
				// frozen on the way.
				if (Vector3.Distance (myPlayer.transform.position, desiredPlayerLocation) <= 20f) {
					tooLateToCancel = true;
					CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker> ();
					if (cursor.FindIfControllerIsBeingUsed ()) {
						ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
						controlls.nav.enabled = true;
						if (!noNeedToSetDestination) {
							controlls.SetCustomDestination (desiredPlayerLocation);
						} else {
							ArrivedAtPoint ();
							clickedOn = false;
							tooLateToCancel = false;
						}
					} else {
						if (!noNeedToSetDestination) {
							checker.FreezePlayerInput ();
							checker.SetPlayerDestination (desiredPlayerLocation);
						} else {
							ArrivedAtPoint ();
							clickedOn = false;
							tooLateToCancel = false;
						}
					}
				}
			}
			// Final snap at 5 units: the player is placed exactly on the point and arrival runs,
			// then both flags clear so the next approach starts fresh.
			if (Vector3.Distance (myPlayer.transform.position, desiredPlayerLocation) <= 5f) {
				myPlayer.transform.position = desiredPlayerLocation;
				ArrivedAtPoint ();			
				clickedOn = false;
				tooLateToCancel = false;
			}
		}
	}
	#endregion

	#region IEnumerators
	/// <summary>
	/// 0.1 s after arrival, and only with a controller, unfreezes movement, toggles the nav agent
	/// and clears its path so the player does not keep walking to an old destination, then shows
	/// the inventory.
	/// </summary>
	IEnumerator DelayReset(){
		yield return new WaitForSeconds (0.1f);
		if (cursor.FindIfControllerIsBeingUsed ()) {
			ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
			controlls.inputFrozen = false;
			controlls.autoAnimate = false;
			controlls.nav.enabled = false;
			controlls.nav.enabled = true;
			controlls.nav.ResetPath ();
			cursor.ShowInventoryY (true);
		}
	}
	#endregion

	#region OnTriggerEnter
	/// <summary>
	/// Works only with alsoTriggerBased and the Player-tagged object. With a custom walk it starts
	/// an approach like a click and leaves arrival to Update; without one it arrives at once and,
	/// for a controller, unfreezes movement.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (alsoTriggerBased) {
			if (other.gameObject.tag == "Player") {
				CameraInputChecker camera= Camera.main.GetComponent<CameraInputChecker>();
				if (customWalkToPosition) {
					clickedOn = true;
					if (!cursor.FindIfControllerIsBeingUsed ()) {
						camera.SetPlayerDestination (desiredPlayerLocation);
					} else {
						ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
						controlls.autoAnimate = true;
						controlls.inputFrozen = true;
						controlls.SetCustomDestination (desiredPlayerLocation);
					}
				} else {
					ArrivedAtPoint ();
					if (!cursor.FindIfControllerIsBeingUsed ())
						return;
					ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
					controlls.autoAnimate = false;
					controlls.inputFrozen = false;
				}
			}
		}
	}
	#endregion

	#region AfterCustomWalkDestinationIEnumerator
	/// <summary>
	/// 0.1 s later restarts an approach to desiredPlayerLocation as OnTriggerEnter does for a
	/// custom walk, freezing mouse input before setting the destination.
	/// </summary>
	IEnumerator DelaySetAgain(){
		yield return new WaitForSeconds (0.1f);
		if (customWalkToPosition) {
			clickedOn = true;
			if (!cursor.FindIfControllerIsBeingUsed ()) {
				CameraInputChecker camera = Camera.main.GetComponent<CameraInputChecker> ();
				camera.FreezePlayerInput ();
				camera.SetPlayerDestination (desiredPlayerLocation);
			} else {
				ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement> ();
				controlls.autoAnimate = true;
				controlls.inputFrozen = true;
				controlls.SetCustomDestination (desiredPlayerLocation);
			}
		}
	}
	#endregion

	#region HideAndShowCursor
	/// <summary>
	/// Hotspots and inventory are hidden for both inputs; the cursor and the camera input checker
	/// are switched off only for mouse play.
	/// </summary>
	void HideCursor(){
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker> ();
		if (cursor.FindIfControllerIsBeingUsed ()) {
		} else {
			cursor.HideCursor = true;
			cursor.enabled = false;
			checker.enabled = false;
		}
		cursor.HideHotSpots ();
        cursor.HideInventoryY(true);
	}

	/// <summary>
	/// Reverses HideCursor for mouse play only; with a controller the inventory comes back through
	/// DelayReset instead.
	/// </summary>
	void ShowCursor(){
		CursorManager cursor = Camera.main.GetComponent<CursorManager> ();
		if (cursor.FindIfControllerIsBeingUsed ()) {
		} else {
			cursor.HideCursor = false;
			cursor.ShowHotSpots ();
            cursor.ShowInventoryY(true);
            cursor.enabled = true;
			CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker> ();
			checker.enabled = true;
		}
	}
	#endregion

	#region PlayerClicks
	/// <summary>
	/// Cancels an uncommitted approach when the mouse button is held over anything within 1000
	/// units that is neither this object nor tagged ClickToSetDestination; the ray is aimed from
	/// the mouse only when usingXbox is false.
	/// </summary>
	void CheckPlayerClicks()
	{
		Ray myRay = new Ray ();
		if (usingXbox) {
		} else {
			myRay = Camera.main.ScreenPointToRay (_inputWrapper.GetMousePosition());
		}
		if (Physics.Raycast (myRay, out hit, 1000))
		{
			if (_inputWrapper.GetKey(KeyCode.Mouse0) && (hit.transform.gameObject != this.gameObject && !tooLateToCancel)&& hit.transform.tag != "ClickToSetDestination")
			{
				clickedOn = false;
				StartCoroutine (ResetPlayer ());
			}
		}
	}

	/// <summary>
	/// Clears the agent's path 0.1 s after a cancel, so the player stops heading for this point.
	/// </summary>
	IEnumerator ResetPlayer(){
		yield return new WaitForSeconds (0.1f);
		myPlayer.GetComponent<NavMeshAgent> ().ResetPath ();
	}
	#endregion

	#region AfterArriving
	/// <summary>
	/// Applies each configured change once the player is on the point. When leaveOn is false this
	/// object is deactivated part-way, yet the method still runs to the end. DelayCameraMove is
	/// therefore started on the parallax camera so it still runs, and DelayReset is started only if
	/// this object is still active, since an inactive object cannot start coroutines.
	/// </summary>
	void ArrivedAtPoint(){
		if (ChangeScaler) {
			originalScaler.SetActive (false);
			newScaler.SetActive (true);
		}
		clickedOn = false;
		if (removeTriggerOnceArrived) {
			// Turns off this collider so the trigger cannot fire again.
			this.GetComponent<Collider> ().enabled = false;
		}
		CameraFollow cameraFollow= Camera.main.GetComponent<CameraFollow>();
		if (changePlayerSpeed) {
			if (cursor.FindIfControllerIsBeingUsed ()) {
				ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement>();
				controlls.ChangeSpeed (newPlayerSpeed);
			} else {
				NavMeshAgent nav = myPlayer.GetComponent<NavMeshAgent> ();
				nav.speed = newPlayerSpeed;
			}
		}
		foreach (GameObject items in thingsToDestroy) {
			items.SetActive (false);
		}
		if (cameraFollow.currentBumper != null) {
			CameraBumpMove bumper = cameraFollow.currentBumper.GetComponent<CameraBumpMove> ();
			bumper.StopMoving ();
		}
		if (changeControllerCursorOffSets) {
			// The same min and max are used for both joystick axes.
			cursor.SetXboxJoyStickMinAndMax (controllerCursorMin, controllerCursorMax, controllerCursorMin, controllerCursorMax);
		}
		if (!leaveOn)
			this.gameObject.SetActive (false);
		// Sends the player on to desiredWalkToPosition and arms the check in Update; with
		// hideCursorAndAllUntilArriveAtCustomPoint the cursor stays hidden until that arrival.
		if (customWalkToPosition) {
			CameraInputChecker check = Camera.main.GetComponent<CameraInputChecker> ();
			if (cursor.FindIfControllerIsBeingUsed ()) {
				ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement>();
				controlls.SetCustomDestination (desiredWalkToPosition);
			} else {
				check.SetPlayerDestination (desiredWalkToPosition);
			}
			stateCheckOnceArrivedAtCustomWalkSpot = true;
			if (hideCursorAndAllUntilArriveAtCustomPoint) {
				HideCursor ();
			}
		}
		if (changeFootStepsNoiseToWood) {
			footStepsHolder.GetComponent<FootStepsSFX> ().ChangeToWood ();
		}
		// The main camera moves here on every arrival, so each instance needs newCameraPosition
		// set; DelayCameraMove applies it again 0.01 s after an offset change.
		Camera.main.transform.position = newCameraPosition;
        if (changeCursorTextOffSet)
        {
            cursorTextHolder.GetComponent<CursorText>().xOffSet = xCursorOffSet;
            cursorTextHolder.GetComponent<CursorText>().yOffSet = yCursorOffSet;
        }
		if (changeZoom) {
			for (int i = 0; i < cameras.Length; i++) {
				cameras [i].GetComponent<Camera> ().orthographicSize = newCameraZoom;
			}
		} else {
			if (changeOffSets) {
				tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
				camera.rootPosition = newOffSets;
				camera.StartCoroutine (DelayCameraMove());
			}
			if (resetOffSets) {
				tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
				camera.ResetOffsets ();
			}
		}
		if (changeOffSets) {
			tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
			camera.rootPosition = newOffSets;
			camera.StartCoroutine (DelayCameraMove());
		}
		if (resetOffSets) {
			tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
			camera.ResetOffsets ();
		}
		// The transform is moved with the agent disabled and the agent is then re-enabled, so the
		// agent starts from the new position.
		if (movePlayer) {
			NavMeshAgent nav = myPlayer.GetComponent<NavMeshAgent> ();
			nav.enabled = false;
			myPlayer.transform.position = newPlayerPosition;
			nav.enabled = true;
		}
		// When the cursor is hidden until the second leg ends, mouse input stays frozen here and
		// Update gives it back on arrival.
		if (!hideCursorAndAllUntilArriveAtCustomPoint) {
			CameraInputChecker camera = Camera.main.GetComponent<CameraInputChecker> ();
			camera.UnFreezePlayerInput ();
		}
		foreach (GameObject item in thingsToActivate) {
			item.SetActive(true);
		}
		if (changeInventoryClickArea) {
			InventoryManager manager = inventoryManager.GetComponent<InventoryManager> ();
			manager.ClickSpot = newClickArea;
		}
		CheckSpecialCase ();
		cursor.SetXboxCursorToNormalSpeed ();
		if (changeCursorSpeed) {
		}
		// A custom walk skips this reset because Update starts DelayReset itself on the second
		// arrival.
		if (gameObject.activeSelf && !customWalkToPosition) {
			StartCoroutine (DelayReset());
		}
	}
	#endregion

	#region ResetMethods
	/// <summary>
	/// 0.1 s later, with a controller, unfreezes movement, sets the destination to the player's own
	/// position, then toggles the nav agent and the movement component.
	/// </summary>
	IEnumerator DelayResets(){
		yield return new WaitForSeconds (0.1f);
		if (cursor.FindIfControllerIsBeingUsed ()) {
			ControllerMovement controlls= myPlayer.GetComponent<ControllerMovement>();
			controlls.inputFrozen = false;
			controlls.autoAnimate = false;
			controlls.SetCustomDestination (myPlayer.transform.position);
			controlls.nav.enabled = false;
			controlls.nav.enabled = true;
			controlls.enabled = false;
			controlls.enabled = true;
		}
	}

	/// <summary>
	/// Re-applies newCameraPosition shortly after the parallax root moves.
	/// </summary>
	IEnumerator DelayCameraMove(){
		yield return new WaitForSeconds (0.01f);
		Camera.main.transform.position = newCameraPosition;
	}
	#endregion

	#region TroubleSpotChecker
	void CheckSpecialCase(){
		if (specialCase == string.Empty)
			return;
		foreach (GameObject items in thingsToActivateOnArrival) {
			items.SetActive (true);
		}
		// SideOfHouse and ReturnFromSideHouse set opposite values: camera depth 2 with layer
		// speeds 1 and 0.9, against depth 3 with 1.3 and 1.1. Both index layers 1 and 2, so the
		// parallax camera needs at least three layers.
		switch (specialCase) {
		case "SideOfHouse":
			pCamera3.GetComponent<Camera> ().depth = 2;
			tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
			camera.layers [1].speed = 1f;
			camera.layers [2].speed = 0.9f;
			break;
		case "ReturnFromSideHouse":
			pCamera3.GetComponent<Camera> ().depth = 3;
			camera = Camera.main.GetComponent<tk2dParallaxCamera> ();
			camera.layers [1].speed = 1.3f;
			camera.layers [2].speed = 1.1f;
			break;

		case "DamExterior":
			walkwayRailings.GetComponent<SpriteRenderer> ().sortingOrder = 0;
			foregroundRailings.GetComponent<SpriteRenderer> ().sortingOrder = 0;
			break;
		}
	}
	#endregion
}
