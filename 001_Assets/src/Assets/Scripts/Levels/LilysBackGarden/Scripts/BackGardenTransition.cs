/*
 * Runs one walk-then-animate transition between two parts of the back garden, with its direction
 * set by goingUp. Once clickedOn is set outside this script, Update watches the player: within 20
 * units the walk is locked in, and within 5 the player is snapped into place and hidden, while
 * AnimationPlayer, MoveCamera and a zoom coroutine run together. After animationLength the player
 * reappears at newPlayerPosition with a new scale and speed. This spot's collider is then disabled
 * and otherClickSpot is enabled, so the reverse transition takes over.
 */
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class BackGardenTransition : MonoBehaviour
{
    public GameObject transitionAnimation;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;
	/// <summary>
	/// Set by code outside this class to start the approach; Update does nothing while it is false.
	/// </summary>
	public bool clickedOn;
	/// <summary>
	/// Once this is set, clicks elsewhere no longer cancel the approach; it is cleared again when
	/// the animation starts.
	/// </summary>
	public bool tooLateToCancel;
	private CursorManager cursor;
	private CameraInputChecker cam;
	public Vector3 newPlayerPosition;
	public float newPlayerScale;
	public Vector3 desiredCameraPosition;
	public float camMoveSpeed;
	public GameObject oldScaler;
	public GameObject newScaler;
    public GameObject houseRightLayer;
	public int layerNumber;
	public int newSpeed;
	public GameObject sceneManager;
	private BackGardenSceneManager scene;
	public bool playingAsSynovo;
	public bool goingUp;

	public GameObject stump;
	public GameObject stumpHotSpot;
	public GameObject otherClickSpot;

	public GameObject[] cams;
	public int zoomInSpeed;
	public int desiredZoomIn;
	public int zoomOutSpeed;
	public int desiredZoomOut;
	public float animationLength;
	public GameObject[] thingsToActivate;
	public GameObject[] thingsToDeActivate;
	public string myAnimationToPlay;
	public string tkanimationToPlay;
	public string endIdleAnimation;

	public GameObject jug;
	public GameObject jugHotSpot;
	private RaycastHit hit;

	public GameObject receiverDescription;
	public GameObject receiverWorkingDescription;

	public bool changeCursorTextOffSet;
	public float xCursorOffSet;
	public float yCursorOffSet;
	public GameObject cursorTextHolder;

	public bool changeCursorSpeed;
	public int newCursorSpeed;
    [Inject] private InputWrapper _inputWrapper;

	private void Start()
	{
        scene = sceneManager.GetComponent<BackGardenSceneManager>();
		cursor = Camera.main.GetComponent<CursorManager>();
		cam = Camera.main.GetComponent<CameraInputChecker>();

	}

	private void CheckPlayerClicks()
	{
        var ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		// Precedence groups the test as (left button held and input not blocked) or inventory
		// showing, and in either case the raycast must hit something within 1000 units.
		if (Physics.Raycast(ray, out hit, 1000.0f) &&
            (_inputWrapper.GetKey(KeyCode.Mouse0)
            && !cursor.InputBlocked
            || cursor.inventoryOnDisplay))
		{
			// Any hit other than this object cancels the approach; ResetPlayer waits 0.1 s before
			// resetting the path.
			if (hit.transform.gameObject != gameObject && !tooLateToCancel)
			{
				clickedOn = false;
				StartCoroutine(ResetPlayer());
			}
		}

	}

	IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		myPlayer.GetComponent<NavMeshAgent>().ResetPath();
	}

	void Update()
	{
		if (clickedOn)
		{
			// Example: at 18 units this check passes, so input is frozen and the destination is
			// forced. Clicks then stop cancelling, and at 5 units or less the snap below runs.
			if (!tooLateToCancel &&
			    Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
			{
				tooLateToCancel = true;
				cam.FreezePlayerInput();
				cam.SetPlayerDestination(desiredPlayerLocation);
			}
			CheckPlayerClicks();

			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
			{
				//this is for cont
				if (cursor.FindIfControllerIsBeingUsed())
				{
					var control = myPlayer.GetComponent<ControllerMovement>();
					control.autoAnimate = false;
				}
				myPlayer.transform.position = desiredPlayerLocation;
				cam.FreezePlayer();
				cursor.HideCursor = true;
                cursor.HideInventoryY(true);
				cursor.HideHotSpots();
				cam.enabled = false;
				// Both flags are cleared here so that this block runs only once per click.
				clickedOn = false;
				tooLateToCancel = false;
                StartCoroutine(AnimationPlayer(animationLength));
				StartCoroutine(MoveCamera());
			}
		}
	}

	IEnumerator AnimationPlayer(float myTimer)
	{
		// For the Synovo character, the pump, jug, stump and receiver objects are set before the
		// animation hides the player.
		if (playingAsSynovo)
		{
			scene.SetCorrectPumpAndJugState();
			SetCorrectStumpOrHammerArrival();
		}

		oldScaler.SetActive(false);
        myPlayer.SetActive(false);
        transitionAnimation.GetComponent<Renderer>().enabled = true;
        transitionAnimation.GetComponent<Animator>().Play(myAnimationToPlay);
        transitionAnimation.GetComponent<tk2dSpriteAnimator>().Play(tkanimationToPlay);
		if (goingUp)
		{
			StartCoroutine(ZoomCameraOut());
		}
		else
		{
			StartCoroutine(ZoomCameraIn());
		}
        // The player stays inactive for myTimer seconds while the transition animation plays in
        // its place.
        yield return new WaitForSeconds(myTimer);
		cam.ForceAnimationOnPlayer(endIdleAnimation);
		var rend = houseRightLayer.GetComponent<SpriteRenderer>();
		rend.sortingOrder = layerNumber;
        myPlayer.transform.position = newPlayerPosition;
		newScaler.SetActive(true);
		myPlayer.transform.localScale = new Vector3(newPlayerScale, newPlayerScale, newPlayerScale);
		myPlayer.SetActive(true);
		transitionAnimation.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(0.1f);
		var move = myPlayer.GetComponent<ControllerMovement>();
		move.autoAnimate = false;
		move.inputFrozen = false;
		cam.UnFreezePlayer();
		cam.UnFreezePlayerInput();
		if (cursor.FindIfControllerIsBeingUsed())
		{
			move.enabled = true;
			myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = false;
		}
		else
		{
			move.enabled = false;
			cam.enabled = true;
			myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = true;
			cursor.ShowHotSpots();
			cursor.HideCursor = false;
		}

		if (changeCursorSpeed)
		{
			move.ChangeSpeed(newSpeed);
		}
        cursor.ShowInventoryY(true);
		var set = myPlayer.GetComponent<NavMeshAgent>();
		// The agent's speed always becomes newSpeed, while ControllerMovement's speed changes only
		// when changeCursorSpeed is set.
		set.speed = newSpeed;
        // Disabling this collider and enabling otherClickSpot hands clicking over to the opposite
        // transition.
        GetComponent<Collider>().enabled = false;
		otherClickSpot.GetComponent<Collider>().enabled = true;
		otherClickSpot.SetActive(true);
        foreach (GameObject thing in thingsToActivate)
        {
            thing.SetActive(true);
        }
		foreach (GameObject thing in thingsToDeActivate)
		{
			thing.SetActive(false);
		}
	}

	IEnumerator MoveCamera()
	{
		var stop = Camera.main.GetComponent<CameraFollow>();
		cursor.HideHotSpots();
		
		if (stop.currentBumper != null)
		{
			var bumper = stop.currentBumper.GetComponent<CameraBumpMove>();
			bumper.StopMoving();

		}

		// MoveTowards never overshoots, so the last step lands exactly on the target and the
		// inequality test ends the loop. Example: camMoveSpeed 100 at 0.02 s per frame moves the
		// camera 2 units per frame.
		while (Camera.main.transform.position != desiredCameraPosition)
		{
			Camera.main.transform.position = Vector3.MoveTowards(
			Camera.main.transform.position, desiredCameraPosition,
			camMoveSpeed * Time.deltaTime);
			yield return null;
		}
		if (changeCursorTextOffSet)
		{
			cursorTextHolder.GetComponent<CursorText>().xOffSet = xCursorOffSet;
			cursorTextHolder.GetComponent<CursorText>().yOffSet = yCursorOffSet;
		}
	}

	IEnumerator ZoomCameraIn()
	{
        // The stop test reads Camera.main while every camera in cams is shrunk. There is no clamp,
        // so the last frame can pass the target: size 60.3, target 60 and speed 30 at 0.02 s ends
        // at 59.7.
        while (Camera.main.orthographicSize > desiredZoomIn)
        {
			foreach (GameObject cam in cams)
			{
				cam.GetComponent<Camera>().orthographicSize -= zoomInSpeed * Time.deltaTime;
			}
            yield return null;
        }
	}

	IEnumerator ZoomCameraOut()
	{
		while (Camera.main.orthographicSize < desiredZoomOut)
		{
			foreach (GameObject cam in cams)
			{
				cam.GetComponent<Camera>().orthographicSize += zoomOutSpeed * Time.deltaTime;
			}
            yield return null;
        }
	}

	private void SetCorrectStumpOrHammerArrival()
	{
		if (!goingUp)
		{
			if (GameProgress.current.shedPowered)
			{
				receiverWorkingDescription.SetActive(true);
			}
			else
			{
				receiverDescription.SetActive(true);
			}
		}
		//correct stump setting
		if (!GameProgress.current.usedPoker)
		{
			// Once usedPoker is set, the stump's collider and hotspot are left as they are.
			if (goingUp)
			{
				stump.GetComponent<Collider>().enabled = false;
				stumpHotSpot.SetActive(false);

			}
			else
			{
				stump.GetComponent<Collider>().enabled = true;
				stumpHotSpot.SetActive(true);
			}
		}


		//correct jug setting
		if (GameProgress.current.pumpHasWaterJug & !GameProgress.current.hasWater & !GameProgress.current.arthurMachineHasWater)
		{
			// Only a jug left on the pump, with no water taken and none in the machine, is
			// changed. Going up hides it, and going down makes it clickable only if the pump is
			// fixed.
			if (goingUp)
			{
				jug.GetComponent<Collider>().enabled = false;
				jugHotSpot.SetActive(false);
			}
			else if (GameProgress.current.pumpFixed)
			{
				jug.GetComponent<Collider>().enabled = true;
				jugHotSpot.SetActive(true);
			}
			else
			{
				jug.GetComponent<Collider>().enabled = false;
			}
		}
	}
}
