/*
 * Runs a scripted interaction in which the player walks up to a hanging belt, fails to use it, and
 * then waits in it until they either talk to Dougal or click away. Update drives the approach
 * through clickedOn, tooLateToCancel and interactedWith. A click elsewhere cancels the walk until
 * the player is within 20 units, and within 5 units GetIntoBelt freezes input and starts the enter
 * animation. HitCompleteDelegate then chains the enter, fail and exit clips by name, while
 * waitingForDougalOrExitClick and talking gate the clicks handled in Update and ShootRay.
 * FreePlayer starts the exit clip, and its completion restores movement, cursor, inventory and
 * flags so the belt can be used again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core;
using Assets.Scripts.Utils;
using Zenject;

public class HangingBelt: MonoBehaviour, Pewter.Core.Messaging.IMessageSubscriber 
{
    /// <summary>
    /// Nothing in this class sets clickedOn to true; it is a public field, and GetIntoBelt and the
    /// exit clip clear it.
    /// </summary>
    public bool clickedOn;
    public bool interactedWith;
    /// <summary>
    /// Once true, clicks on other objects no longer cancel the walk; it is reset only when the exit
    /// clip finishes.
    /// </summary>
    public bool tooLateToCancel;
    public GameObject myPlayer;
    public Vector3 desiredPlayerLocation;
    RaycastHit hit;
    public GameObject inventoryManager;
    CursorManager cursor;
    bool usingXbox;

    public bool firstTime;
    /// <summary>
    /// True while the player sits in the belt and clicks are accepted to talk to Dougal or to
    /// leave.
    /// </summary>
    public bool waitingForDougalOrExitClick;
    public GameObject dougalIdle;
    public GameObject dougalGrabBone;
    public GameObject HangingBeltObject;
    public GameObject EnterBeltAnimation;
    public GameObject FailAttemptBeltAnimation;
    public GameObject ExitBeltAnimation;
    public GameObject GiveDougalBoneAnimation;
    public Vector3 exitBeltPlayerPosition;

    public GameObject myHotSpot;
    public GameObject textDisplayBox;
    public GameObject dialogueHolder;
    DialogueAudio speak;
    public GameObject sfx;

    Text text;

    public GameObject dougalDescriberPopUp;

    /// <summary>
    /// Set while DougalLine runs; it blocks the waiting-state input in Update so a line is not
    /// restarted mid-speech.
    /// </summary>
    bool talking;
    [Inject]
    GameSettings _settings;
    [Inject]
    InputWrapper _inputWrapper;

    /// <summary>
    /// Only line1, line2 and line3 are read at runtime; TranslateText copies the set for the
    /// current language into them.
    /// </summary>
    public string line1, englishLine1, spanishLine1, frenchLine1, germanLine1, russianLine1, portugueseLine1,
			line2, englishLine2, spanishLine2, frenchLine2, germanLine2, russianLine2, portugueseLine2,
			line3, englishLine3, spanishLine3, frenchLine3, germanLine3, russianLine3, portugueseLine3;

	/// <summary>
	/// Subscribes to language changes (undone in OnDestroy) and fills the lines before first use,
	/// so _settings must already be injected when Start runs.
	/// </summary>
	void Start()
	{
		Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		TranslateText();
		cursor = Camera.main.GetComponent<CursorManager>();
		if (cursor.UsingXboxController)
			usingXbox = true;
		speak = dialogueHolder.GetComponent<DialogueAudio>();
	}

	/// <summary>
	/// The data payload is ignored; any LanguageChanged message just re-reads the current language
	/// from the settings.
	/// </summary>
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if(messageType == (int) MessageTypes.LanguageChanged)
		{
			TranslateText();	
		}
	}

	/// <summary>
	/// A language outside these six leaves line1 to line3 with their previous values.
	/// </summary>
	private void TranslateText()
	{
		if(_settings.CurrentLanguage == Language.English)
		{
			line1 = englishLine1;
			line2 = englishLine2;
			line3 = englishLine3;
		}
		else if(_settings.CurrentLanguage == Language.Spanish)
		{
			line1 = spanishLine1;
			line2 = spanishLine2;
			line3 = spanishLine3;
		}
		else if(_settings.CurrentLanguage == Language.French)
		{
			line1 = frenchLine1;
			line2 = frenchLine2;
			line3 = frenchLine3;
		}
		else if(_settings.CurrentLanguage == Language.German)
		{
			line1 = germanLine1;
			line2 = germanLine2;
			line3 = germanLine3;
		}
		else if(_settings.CurrentLanguage == Language.Russian)
		{
			line1 = russianLine1;
			line2 = russianLine2;
			line3 = russianLine3;
		}
		else if(_settings.CurrentLanguage == Language.Portuguese)
		{
			line1 = portugueseLine1;
			line2 = portugueseLine2;
			line3 = portugueseLine3;
		}
	}

	void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
	}

    void Update()
    {
        // GetIntoBelt clears clickedOn, so this approach block runs only until the player is in
        // the belt or the walk is cancelled.
        if (clickedOn)
        {
            CheckPlayerClicks();
			if (!tooLateToCancel)
			{
				// Example: at 15 units the walk is locked in, with input frozen and the
				// destination set once, because tooLateToCancel stops this branch from repeating;
				// at 4 units the check below puts the player in the belt.
				if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20.0f)
				{
					tooLateToCancel = true;
					CameraInputChecker cameraInput = Camera.main.GetComponent<CameraInputChecker>();
					
					cameraInput.FreezePlayerInput();
					cameraInput.SetPlayerDestination(desiredPlayerLocation);
				}
			}
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5.0f && !interactedWith)
            {
				// Hands the player over to the belt: camera input and the InventoryManager are
				// disabled, the Y button is hidden and footsteps stop. The player is then snapped
				// onto desiredPlayerLocation before the enter animation starts, and interactedWith
				// keeps this from running twice.
				CameraInputChecker usableCameraInput = Camera.main.GetComponent<CameraInputChecker>();
				
				usableCameraInput.FreezePlayer();
				usableCameraInput.enabled = false;
				
				InventoryManager invManager = inventoryManager.GetComponent<InventoryManager>();
				invManager.HideYButton();
				invManager.enabled = false;
				usableCameraInput.AnimationOveride();
				usableCameraInput.StopFootStepsAudio();
                
                interactedWith = true;
                HideCursor();
                myPlayer.transform.position = desiredPlayerLocation;

                GetIntoBelt();
            }
        }
        if (waitingForDougalOrExitClick & !talking)
        {
            // A mouse click or the A button is tested against the scene by ShootRay.
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A"))
            {
                ShootRay();
            }
            // B talks to Dougal directly, but not while the inventory is open or an item is held.
            if (Input.GetButtonDown("B") & !cursor.inventoryOnDisplay & !cursor.holdingItem)
            {
                talking = true;
                StartCoroutine(DougalLine());
                dougalDescriberPopUp.SetActive(false);
            }
            if ((cursor.inventoryOnDisplay) || (cursor.holdingItem))
            {
                //If inventory pops up, or the player is holding an item, hide the prompt to converse with Dougal
                dougalDescriberPopUp.SetActive(false);
            }
            // The prompt is shown again only when a controller is in use, so mouse players never
            // see it.
            if (!cursor.inventoryOnDisplay & !cursor.holdingItem & !talking)
            {
                //If inventory, item held or speaking is false, and controller is being used, show input prompt
                if (cursor.FindIfControllerIsBeingUsed())
                    dougalDescriberPopUp.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Casts from the mouse position, or with a controller from the screen point of the joystick
    /// cursor, out to 1000 units. Hitting background with an empty hand and no inventory open
    /// leaves the belt. Hitting nothing at all also leaves it.
    /// </summary>
    void ShootRay()
    {
        var ray = new Ray();
        if (!cursor.FindIfControllerIsBeingUsed())
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        else
        {
            ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
        }
        Physics.Raycast(ray, out hit, 1000.0f);
        if (hit.transform)
        {
            if (hit.transform.transform.tag == "Background" || hit.transform.transform.tag == "CursorChanger")
            {
                if (!cursor.inventoryOnDisplay & !cursor.holdingItem)
                {
                    if (cursor.currentItem == string.Empty || cursor.currentItem == "Regular")
                    {
                        if (waitingForDougalOrExitClick)
                        {
                            waitingForDougalOrExitClick = false;
                            dougalDescriberPopUp.SetActive(false);
                            FreePlayer();
                        }
                    }
                    
                }
            }
            // Dougal carries this tag only while the player is in the belt: GetIntoBelt sets it
            // and FreePlayer turns it back to "Sentence".
            if (hit.transform.tag == "DougalBoneWaiting" &cursor.currentItem != "Bone" & !cursor.lookingAtInventory)
            {
                StartCoroutine(DougalLine());
            }
        }
        else
        {
            waitingForDougalOrExitClick = false;
            FreePlayer();
        }
    }

    /// <summary>
    /// Hides the cursor, hotspots and inventory Y prompt, asks DialogueAudio for entry 41, and
    /// shows line1 for 3 seconds. The box then stays empty for another 1.4 seconds before the
    /// cursor comes back, so one line takes 4.4 seconds in total.
    /// </summary>
    IEnumerator DougalLine()
    {
        talking = true;
        cursor.HideCursor = true;
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
		
        speak.FindAndPlay(41);

        text = textDisplayBox.GetComponent<Text>();
        text.text = line1;
        yield return new WaitForSeconds(3.0f);
        text.text = string.Empty;
        yield return new WaitForSeconds(1.4f);
        text.text = string.Empty;
        cursor.HideCursor = false;
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
        if (cursor.FindIfControllerIsBeingUsed())
            dougalDescriberPopUp.SetActive(true);
        talking = false;
    }

    /// <summary>
    /// Swaps the player and the standing belt object for the enter animation, whose completion
    /// HitCompleteDelegate handles. The collider and hotspot are turned off so the belt cannot be
    /// clicked again while in use. Dougal is retagged and marked as waiting for a bone, which
    /// ShootRay checks for.
    /// </summary>
    void GetIntoBelt()
    {
        SFXManager sfxManager = sfx.GetComponent<SFXManager>();
        sfxManager.PlayDesiredSound(4);

        myHotSpot.SetActive(false);
        GetComponent<Collider>().enabled = false;
        SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
        movement.enabled = false;
        clickedOn = false;
        dougalIdle.transform.tag = "DougalBoneWaiting";
        DougalBoneWaiting bone = dougalIdle.GetComponent<DougalBoneWaiting>();
        bone.waitingOnBone = true;
        EnterBeltAnimation.SetActive(true);
        tk2dSpriteAnimator enter = EnterBeltAnimation.GetComponent<tk2dSpriteAnimator>();
        enter.Play();
        enter.AnimationCompleted = HitCompleteDelegate;

        myPlayer.SetActive(false);
        HangingBeltObject.SetActive(false);
    }
    IEnumerator DelayFreeingClick()
    {
        yield return new WaitForSeconds(2.0f);
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.HideCursor = false;
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
        if (cursor.FindIfControllerIsBeingUsed())
            dougalDescriberPopUp.SetActive(true);
        waitingForDougalOrExitClick = true;
    }
    void HideCursor()
    {
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.HideCursor = true;
        cursor.HideHotSpots();
    }
    //This function checks to see if player has clicked somewhere else (i.e cancel movement to this button)
    void CheckPlayerClicks()
    {
       
        // Aims the same way as ShootRay: the mouse position, or the joystick cursor with a
        // controller.
        var ray = new Ray();
        if (!cursor.FindIfControllerIsBeingUsed())
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        else
        {
            ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(cursor.joystickInput.position));
        }
        // A held mouse button or A over any object other than this belt, before tooLateToCancel,
        // ends the approach. GetKey and GetButton are true on every frame the button is down, not
        // just the first.
        if (Physics.Raycast(ray, out hit, 1000.0f))
        {
            if (_inputWrapper.GetKey(KeyCode.Mouse0) || Input.GetButton("A"))
            {
                if (hit.transform.gameObject != this.gameObject & !tooLateToCancel)
                {
                    clickedOn = false;
                    //Stops player mid journey
                    StartCoroutine(ResetPlayer());
                }
            }
        }
    }
    /// <summary>
    /// Waits 0.1 seconds before clearing the NavMeshAgent path, which stops the player where they
    /// stand.
    /// </summary>
    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
    }
    /// <summary>
    /// Starts leaving the belt: the exit clip plays, and its completion in HitCompleteDelegate
    /// restores control. The hotspot and collider come back here, and Dougal's tag returns to
    /// "Sentence" so ShootRay no longer treats him as waiting for the bone. His waitingOnBone flag
    /// is cleared only when the exit clip ends.
    /// </summary>
    void FreePlayer()
    {
        dougalDescriberPopUp.SetActive(false);
        myHotSpot.SetActive(true);
        dougalIdle.transform.tag = "Sentence";
        EnterBeltAnimation.SetActive(false);
        ExitBeltAnimation.SetActive(true);
        FailAttemptBeltAnimation.SetActive(false);
        tk2dSpriteAnimator exit = ExitBeltAnimation.GetComponent<tk2dSpriteAnimator>();
        exit.Play();
        exit.AnimationCompleted = HitCompleteDelegate;
        GetComponent<Collider>().enabled = true;
    }
    void PlayAnimation()
    {
        SynovoBigWorldMovement player = myPlayer.GetComponent<SynovoBigWorldMovement>();
        player.anim.Play("OrbTap");
        player.anim.AnimationCompleted = HitCompleteDelegate;
        cursor.EmptyCurrentSlot();
    }
    /// <summary>
    /// Runs after the fail clip: line2 shows for 2.5 seconds. Mouse players then get the cursor and
    /// hotspots back, while controller players get the Xbox cursor centred and the Dougal prompt.
    /// Setting waitingForDougalOrExitClick last opens the waiting-state input in Update.
    /// </summary>
    IEnumerator SpeakAndReturnControl()
    {
        text = textDisplayBox.GetComponent<Text>();
        text.text = line2;

        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            cursor.HideCursor = false;
            cursor.enabled = true;
            cursor.ShowHotSpots();
        }
        cursor.ShowInventoryY(true);
        cursor.SetXboxCursorToCentre();
        if (cursor.FindIfControllerIsBeingUsed())
            dougalDescriberPopUp.SetActive(true);
        waitingForDougalOrExitClick = true;
    }

    /// <summary>
    /// Completion handler for every belt clip, chained by clip name. "Belt_Enter" plays the fail
    /// clip and dialogue entry 12, "Belt_Fail" shows the enter object again and starts
    /// SpeakAndReturnControl, and "Belt_Exit" undoes everything from the approach. Any other clip
    /// name does nothing.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        // Looked up again from the main camera, hiding the field of the same name.
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        switch (clipId.name)
        {
            case "Belt_Fail":
                FailAttemptBeltAnimation.SetActive(false);
                EnterBeltAnimation.SetActive(true);
                StartCoroutine(SpeakAndReturnControl());
                break;
            case "Belt_Enter":
                EnterBeltAnimation.SetActive(false);
                FailAttemptBeltAnimation.SetActive(true);
                tk2dSpriteAnimator fail = FailAttemptBeltAnimation.GetComponent<tk2dSpriteAnimator>();
                fail.Play();
                fail.AnimationCompleted = HitCompleteDelegate;
                speak.FindAndPlay(12);
                break;
            // Resets all three approach flags so the belt can be entered again. With a controller,
            // the CursorManager is turned off and ControllerMovement takes over; with a mouse,
            // point-and-click movement and camera input come back and the player is set to idle.
            case "Belt_Exit":
                DougalBoneWaiting bone = dougalIdle.GetComponent<DougalBoneWaiting>();
                bone.waitingOnBone = false;
                clickedOn = false;
                interactedWith = false;
                tooLateToCancel = false;
                CameraInputChecker cameraInput = Camera.main.GetComponent<CameraInputChecker>();
                SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
                ControllerMovement xboxMove = myPlayer.GetComponent<ControllerMovement>();
                xboxMove.inputFrozen = false;
                xboxMove.autoAnimate = false;
                cameraInput.UnFreezePlayerInput();
                cameraInput.UnFreezePlayer();
                cameraInput.ReturnAnimationControl();
                dougalDescriberPopUp.SetActive(false);
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    cursor.enabled = false;
                    movement.enabled = false;
                    xboxMove.enabled = true;
                }
                else
                {
                    movement.enabled = true;
                    xboxMove.enabled = false;
                    cameraInput.enabled = true;
                    cameraInput.SetPlayerToIdle();
                    cursor.HideCursor = false;
                }
                cursor.ShowHotSpots();

                InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
                inventory.ShowYButton();
                inventory.enabled = true;

                // The player reappears at exitBeltPlayerPosition rather than where they entered,
                // and the standing belt object replaces the exit animation.
                myPlayer.transform.position = exitBeltPlayerPosition;
                myPlayer.SetActive(true);
                ExitBeltAnimation.SetActive(false);
                HangingBeltObject.SetActive(true);
                cameraInput.ForceAnimationOnPlayer("Idle_UpRight");
                break;
            default:
                break;
        }

    }
}
