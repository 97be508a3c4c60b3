/*
 * Drives the in-world letterbox. ClickedOn marks it as the target, and Update watches the player's
 * distance to desiredPosition: within 20 units the approach is locked in, and within 5 units the
 * player is snapped there, the opening animation plays and OpenLetterBox starts. Until the lock,
 * CheckPlayerClicks cancels the approach when the player clicks another object. OpenLetterBox
 * plays the lid and calls GoToLetterZoom, which parks the camera, hides the player and hands
 * control to LetterBoxManager. If saved progress already holds the cell, the lid starts open and
 * the box cannot be clicked.
 */
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Zenject;
using UnityEngine;

public class Letterbox : MonoBehaviour 
{
	public string cursorText;
	public bool clickedOn;
	public Vector3 desiredPosition;
	public GameObject player;
	private GameData data;
	
	public GameObject inventoryManager;
	private InventoryManager inventory;
	public bool gotCell;
	public bool tooLateToCancel;
	public string animationToPlayWhileWalking;
	
	public GameObject lid;
	public bool Opened;

	public Vector3 desiredCameraPosition;
	public GameObject[] cameras;
	public GameObject letterBoxZoomIn;

	public int MaxHeight;
	public int MinHeight;
	private CursorManager cursor;
	/// <summary>
	/// Read once in Start; a controller that starts being used later is not picked up here.
	/// </summary>
	private bool usingXbox;
	private RaycastHit hit;
	public GameObject hotSpot;
	public GameObject sfxManager;
	private SFXManager sfx;

	[Inject]
    private InputWrapper _inputWrapper;

	void Start () 
	{
		sfx = sfxManager.GetComponent<SFXManager>();
		inventory = inventoryManager.GetComponent<InventoryManager>();
		cursor = Camera.main.GetComponent<CursorManager>();
		if(cursor.UsingXboxController)
		{
			usingXbox = true;
		}
		// Either progress flag marks the box as emptied, so it starts opened with its collider and
		// hot spot off.
		if(GameProgress.current.hasArthurPiece || GameProgress.current.arthurMachineHasCell)
		{
			Opened = true;
			hotSpot.SetActive(false);
			GetComponent<Collider>().enabled = false;
			tk2dSpriteAnimator anim = lid.GetComponent<tk2dSpriteAnimator>();
			anim.Play();
		}
	}  

	private void OnLevelWasLoaded()
	{
		inventory = inventoryManager.GetComponent<InventoryManager>();
		if(GameProgress.current.hasArthurPiece)
		{
			Opened = true;
			hotSpot.SetActive(false);
			GetComponent<Collider>().enabled = false;
			tk2dSpriteAnimator anim = lid.GetComponent<tk2dSpriteAnimator>();
			anim.Play();
		}
	}
	

	void Update () 
	{
		if(clickedOn)
		{
			// Within 20 units the destination is fixed and input frozen, and tooLateToCancel stops
			// clicks elsewhere from cancelling.
			if(!tooLateToCancel && Vector3.Distance(player.transform.position, desiredPosition) <= 20)
			{
				tooLateToCancel = true;
				var cameraInput = Camera.main.GetComponent<CameraInputChecker>();
				cameraInput.FreezePlayerInput();
				cameraInput.SetPlayerDestination(desiredPosition);
			}
			CheckPlayerClicks();
			
			// Within 5 units the player is placed exactly on desiredPosition; setting Opened keeps
			// this block from running again.
			if(Vector3.Distance(player.transform.position, desiredPosition) <= 5 && Opened == false)
			{
				player.transform.position = desiredPosition;
				var camera = Camera.main.GetComponent<CameraInputChecker>();
				camera.FreezePlayerInput();
				camera.FreezePlayer();
				sfx.PlayDesiredSound(0);
				var pMove = player.GetComponent<ControllerMovement>();
				pMove.autoAnimate = false;
				camera.ForceAnimationOnPlayer("OpenLetterbox");
				clickedOn = false;
				cursor.HideInventoryY(true);
				cursor.HideHotSpots();
				cursor.HideCursor = true;
				StartCoroutine(OpenLetterBox());
				hotSpot.SetActive(false);
				GetComponent<Collider>().enabled = false;
				Opened = true;
			}
		}
	}
	
	private void CheckPlayerClicks()
	{
		var ray = new Ray();
		if(usingXbox)
		{
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}
		if(Physics.Raycast(ray, out hit, 1000.0f))
		{
			if(_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
			{
				// Only a click held on some other object before the lock cancels; a click on the
				// letterbox itself keeps the approach going.
				if(hit.transform.gameObject != gameObject && tooLateToCancel == false)
				{
					clickedOn = false;
					StartCoroutine(ResetPlayer());
				}
			}
		}
	}
	
	private System.Collections.IEnumerator ResetPlayer()
	{
		yield return new WaitForSeconds(0.1f);
		player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
	}

	void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{
		switch(clipId.name)
		{
		case "OpenLetterbox":
			GoToLetterZoom();
			break;
		}
	}

	/// <summary>
	/// Stops camera following, any bumper movement and any zoom changer so nothing moves the camera
	/// off desiredCameraPosition, then sets the close-up size of 147. It enables LetterBoxManager
	/// and calls SetUp in the same call, then puts the player in first-person mode with input
	/// frozen.
	/// </summary>
	private void GoToLetterZoom()
	{
		var follow = Camera.main.GetComponent<CameraFollow>();
		follow.followTarget = false;
		var follow2 = Camera.main.GetComponent<CameraFollow>();
		if(follow2.currentBumper != null)
		{
			var bump = follow2.currentBumper.GetComponent<CameraBumpMove>();
			bump.StopMoving();
		}
		if(follow2.currentZoomChanger != null)
		{
			var zoomChanger = follow2.currentZoomChanger.GetComponent<CameraZoomChangeTrigger>();
			if(zoomChanger)
			{
				zoomChanger.StopControl();
			}
		}
		Camera.main.transform.position = desiredCameraPosition;
		player.SetActive(false);
		foreach(GameObject camera in cameras)
		{
			camera.GetComponent<Camera>().orthographicSize = 147.0f;
		}
		var letterBox = letterBoxZoomIn.GetComponent<LetterBoxManager>();
		letterBox.enabled = true;
		letterBox.SetUp();
		var cursor = Camera.main.GetComponent<CursorManager>();
		var move = player.GetComponent<ControllerMovement>();
		move.firstPersonMode = true;
		cursor.SetXboxJoyStickMinAndMax(MinHeight, MaxHeight,MinHeight, MaxHeight);
		
		cursor.ShowHotSpots();
		cursor.HideInventoryY(true);
		cursor.HideCursor = false;
		cursor.enabled = true;
		Camera.main.GetComponent<CameraInputChecker>().FreezePlayerInput();
		if(cursor.FindIfControllerIsBeingUsed())
		{
			cursor.XboxController.SetActive(true);
		}
	}
	
	private void TakeCell()
	{
		if(gotCell == false)
		{
			GameProgress.current.hasArthurPiece = true;
			inventory.FindAFreeSlot("Cell");
			inventory.SaveProgress();
			var cursor = Camera.main.GetComponent<ObjectiveListSetter>();
			cursor.WipeAllAndSetUp();
			gotCell = true;
		}
	}
	
	public void ClickedOn()
	{
		if(Opened == false)
		{
			clickedOn = true;
		}
	}
	
	/// <summary>
	/// Waits 0.1 s, plays the lid, and after a further 1 s opens the close-up.
	/// </summary>
	private System.Collections.IEnumerator OpenLetterBox()
	{
		yield return new WaitForSeconds(0.1f);
		tk2dSpriteAnimator anim = lid.GetComponent<tk2dSpriteAnimator>();
		anim.Play();
		
		yield return new WaitForSeconds(1.0f);
		GoToLetterZoom();
	}
}
