/*
 * Runs a tappable lamp in the scene. After ClickedOn is called, Update watches the player walk
 * toward desiredPlayerLocation, locks input as the player gets close, snaps the player onto the
 * spot and plays a tap animation. Timed coroutines then play sounds, toggle bridges, jump triggers
 * and the exit door, and can start a camera move whose zoom Update drives frame by frame. The tk2d
 * animation-completed callback runs FreePlayer, which undoes the locks so the lamp can be used
 * again. LanguageChanged messages re-pick the localized exit line.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using Zenject;

/// <summary>
/// Implements IMessageSubscriber so the message bus can deliver LanguageChanged to HandleMessage.
/// </summary>
public class Lamp : MonoBehaviour, IMessageSubscriber
{

	[Inject]
	private InputWrapper _inputWrapper;
	
	/// <summary>
	/// Set by ClickedOn. It is cleared when the walk is cancelled or when the interaction starts.
	/// </summary>
	public bool clickedOn;
	/// <summary>
	/// Becomes true within 20 units of the spot. After that, clicks elsewhere no longer cancel the
	/// walk. FreePlayer resets it.
	/// </summary>
	public bool tooLateToCancel;
	public GameObject myPlayer;
	public Vector3 desiredPlayerLocation;
	public string InteractionAnimationToPlay;
	
	RaycastHit hit;
	
	public GameObject[] myBridges;
	
	/// <summary>
	/// Asks for a camera move after the tap. AnimateBulb clears it before calling ChangeCamera.
	/// </summary>
	public bool CameraMover;
	/// <summary>
	/// While true, Update adjusts the zoom every frame and checks whether the move has finished.
	/// </summary>
	public bool moveCamera;
	public Vector3 desiredCameraPosition;
	/// <summary>
	/// Compared for exact equality with orthographicSize, so the zoom branches clamp the size to
	/// this value once they reach it.
	/// </summary>
	public int desiredCameraZoom;
	public float moveSpeed;
	public float zoomSpeed;

	public bool exitLamp;
	public GameObject exitBarrier;
	public GameObject exit;
	public GameObject doorAnimation;

	public GameObject[] bridgeImages;
	
	/// <summary>
	/// Stops the interaction block from rerunning every frame while the player stays on the spot.
	/// FreePlayer clears it.
	/// </summary>
	public bool interactedWith;
	private CursorManager cursor;
	
	public GameObject myAnimation;

	public bool zoomOut;
	public bool zoomIn;
	
	/// <summary>
	/// When set, reaching the first camera target loads the second targets and starts the move once
	/// more.
	/// </summary>
	public bool TwoCameraMoves;
	public Vector3 secondDesiredCameraPosition;
	public int secondDesiredCameraZoom;
	public int secondZoomSpeed;
	public int secondMoveSpeed;

	/// <summary>
	/// Passed as the bounds for both joystick axes once the camera move ends.
	/// </summary>
	public int min;
	public int max;

	public GameObject textDisplayBox;
	private Text text;

	public AudioClip lampNoise;
	public AudioSource source;
	public AudioSource music;
	public bool musicTrigger;

	public bool changeInventoryClickArea;
	public GameObject newClickArea;
	public GameObject inventoryManager;

	public GameObject dialogueHolder;
	private DialogueAudio speak;

	public GameObject SFX;

	public int noiseNumber;
	public float noiseTimer;

	public GameObject objectToAnimate;
	
	public GameObject[] jumpTriggers;
	
	[Inject]
    public GameSettings _settings { get; private set; }

	public GameObject inputPopUp;
	public GameObject exitPopUp;

	public bool breakAfter;

	public bool lilySpeak;

	public GameObject lampSmashAnimation;
	public GameObject lampSprite;

	public GameObject CameraShaker;

	public GameObject musicHolder;

	public bool shaker;

	public bool flipAnimation;

	/// <summary>
	/// These objects are deactivated, not destroyed, in FreePlayer.
	/// </summary>
	public GameObject[] thingsToDestroyOnTap;

	public bool dontSpeak;

	/// <summary>
	/// Duration in seconds of the eased move in MoveCamera.
	/// </summary>
	public float cameraMoveLength;

	public GameObject lizardIdle;
	public GameObject lizardLoseEye;

	public string animationAfter;

	/// <summary>
	/// Replaces desiredPlayerLocation after the first OrbTapFirst tap, so later taps use this spot.
	/// </summary>
	public Vector3 newDesiredPosition;

	public GameObject firstTapAnimation;
	
	/// <summary>
	/// Holds the exit line for the current language and is shown by ChangeBridges. If the language
	/// matches none of the six branches in TranslateText, it keeps its previous value.
	/// </summary>
	public string line1;
	public string englishLine1;
	public string spanishLine1;
	public string frenchLine1;
	public string germanLine1;
	public string russianLine1;
	public string portugueseLine1;

	public bool changeCursorSpeed;
	
	// Use this for initialization
	void Start ()
	{
	   // Paired with the Unsubscribe in OnDestroy.
	   Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
		// The text component is cached only for exit lamps. LilySpeak fetches its own.
		if (exitLamp)
		{
			text = textDisplayBox.GetComponent<Text>();
		}
		
		cursor = Camera.main.GetComponent<CursorManager>();

		// The dialogue component is cached only for the first orb tap, because AnimateBulb uses
		// speak on that path without fetching it.
		if (InteractionAnimationToPlay == "OrbTapFirst")
		{
			speak = dialogueHolder.GetComponent<DialogueAudio>();
		}
		
		TranslateText();
	}
	
	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		if (messageType == (int)MessageTypes.LanguageChanged)
		{
		   TranslateText();
		}
	}
	
	void TranslateText()
	{
	    if (_settings.CurrentLanguage == Language.English)
	    { 
	        line1 = englishLine1;
	    }
	    else if (_settings.CurrentLanguage == Language.Spanish)
	    {
	        line1 = spanishLine1;
	    }
	    else if (_settings.CurrentLanguage == Language.French)
	    {
	        line1 = frenchLine1;
	    }
	    else if (_settings.CurrentLanguage == Language.German)
	    {
	        line1 = germanLine1;
	    }
	    else if (_settings.CurrentLanguage == Language.Russian)
	    {
	        line1 = russianLine1;
	    }
	    else if (_settings.CurrentLanguage == Language.Portuguese)
	    { 
	        line1 = portugueseLine1;
	    }
	}

    void OnDestroy()
    {   
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

	// Update is called once per frame
	void Update ()
	{
		if (clickedOn)
		{
			CheckPlayerClicks();
			
			if (!tooLateToCancel)
			{
    			// Example: at 25 units the player can still cancel by clicking elsewhere. At 18
    			// units input freezes and the spot becomes the fixed destination.
    			if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
    			{
    				tooLateToCancel = true;
    				CameraInputChecker tempLocation = Camera.main.GetComponent<CameraInputChecker>();
                	tempLocation.FreezePlayerInput();   
                	tempLocation.SetPlayerDestination(desiredPlayerLocation);
    			}
			}
		
		    // The interaction starts at 5 units or less. interactedWith makes it run once per tap.
		    if ((Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5) && !interactedWith)
			{
				CameraInputChecker cameraInput = Camera.main.GetComponent<CameraInputChecker>();
				// Controller users keep ControllerMovement but lose auto-animation. Mouse users
				// have CameraInputChecker frozen and disabled. FreePlayer reverses whichever path
				// was taken.
				if (cursor.FindIfControllerIsBeingUsed())
				{
				    ControllerMovement playerMove = myPlayer.GetComponent<ControllerMovement>();
				    playerMove.autoAnimate = false;
				}
				else
				{
				    cameraInput.FreezePlayer();
                    cameraInput.enabled = false;
				}
				if (changeCursorSpeed)
				{
				}
				
				cursor.HideCursor = true;
				cursor.HideHotSpots();
				cursor.HideInventoryY(true);
				interactedWith = true;
				// Snaps the player exactly onto the spot. The destination is then set to that
				// position so the agent does not pull the player away.
				myPlayer.transform.position = desiredPlayerLocation;
                cameraInput.SetPlayerDestinationToCurrentPosition();  
                cameraInput.currentLampClicked = null;
                
                SynovoBigWorldMovement amove = myPlayer.GetComponent<SynovoBigWorldMovement>();
                if (amove.myShadowAnimation)
                {
        			amove.myShadowAnimation.SetActive(false);
                }   
                
                // Movement and the nav agent stay off for the whole animation. FreePlayer
                // re-enables the agent.
                amove.enabled = false;
                amove.nav.enabled = false;

                TapAnimation();
	
                
                clickedOn = false;
                
                if (lilySpeak)
                {
                    StartCoroutine(LilySpeak());
                }
			}
		}
		
	    #region Camera Change
	    // Runs whether or not the lamp is clicked. MoveCamera moves the position, and this block
	    // only changes the zoom and checks for completion.
	    if (moveCamera)
	    {
	        if (zoomOut)
	        {
    	        // Example: size 300, target 320, zoomSpeed 40 reaches the target in about half a
    	        // second, after which the else branch clamps it.
    	        if (Camera.main.orthographicSize < desiredCameraZoom)
				{
					Camera.main.orthographicSize += zoomSpeed * Time.deltaTime;
				}
				else
				{
					Camera.main.orthographicSize = desiredCameraZoom;
				}
			}
			else if (zoomIn)
			{
			    if (Camera.main.orthographicSize > desiredCameraZoom)
				{
					Camera.main.orthographicSize -= zoomSpeed * Time.deltaTime;
				}
				else
				{
					Camera.main.orthographicSize = desiredCameraZoom;
				}   
			}
			
			// Finishing needs the camera within 10 units and the zoom exactly equal to the target.
			// If neither zoomOut nor zoomIn is set, the size must already equal the target.
			if ((Vector3.Distance(Camera.main.transform.position, desiredCameraPosition) < 10) && Camera.main.orthographicSize == desiredCameraZoom)
			{
			    if (!TwoCameraMoves)
			    {
                    // Restores the joystick bounds and, for mouse users, shows the cursor again.
                    cursor.SetXboxJoyStickMinAndMax(min, max, min, max);
                    if (!cursor.FindIfControllerIsBeingUsed())
                    {
                        cursor.HideCursor = false;
                    }
                    moveCamera = false;
                    CameraMover = false;
                    if (changeInventoryClickArea)
                    {
                        InventoryManager invenManager = inventoryManager.GetComponent<InventoryManager>();
                        invenManager.ClickSpot = newClickArea; 
                    }
				}
				else
				{
				    // zoomOut is forced on for the second leg. If the second zoom is smaller than
				    // the current size, the zoomOut branch snaps straight to it.
				    zoomSpeed = secondZoomSpeed;
				    moveSpeed = secondMoveSpeed;
                    zoomOut = true;
			        desiredCameraPosition = secondDesiredCameraPosition;
			        desiredCameraZoom = secondDesiredCameraZoom;
				    StartCoroutine(MoveCamera());
				    // Cleared so the next arrival takes the single-move branch and ends the
				    // sequence.
				    TwoCameraMoves = false;
				}
			}
	    }
	    #endregion
	}
	
	/// <summary>
	/// Timeline from start: sound 4 now, dialogue 0 at 4 s, then at 5.5 s sound 0, the smash
	/// animation, the hidden lamp and the lizard swap. The camera shake also lands at about 5.5 s
	/// through DelayCameraShake. The text is cleared again 3.5 s later.
	/// </summary>
	IEnumerator LilySpeak()
	{
	    StartCoroutine(DelayCameraShake());
	    SFXManager play = SFX.GetComponent<SFXManager>();
        play.PlayDesiredSound(4);
	    text = textDisplayBox.GetComponent<Text>();
	    yield return new WaitForSeconds(4);
	    speak = dialogueHolder.GetComponent<DialogueAudio>();
	    speak.FindAndPlay(0);
	    yield return new WaitForSeconds(1.5f);
	    play.PlayDesiredSound(0);
	    tk2dSpriteAnimator anim = lampSmashAnimation.GetComponent<tk2dSpriteAnimator>();
	    anim.Play();
	    lampSprite.SetActive(false);
        text.text = string.Empty;
        lizardIdle.SetActive(false);
        lizardLoseEye.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        yield return new WaitForSeconds(1);

        text.text = string.Empty;
	}
	
	IEnumerator DelayCameraShake()
	{
	    yield return new WaitForSeconds(5.5f);
	    CustomCameraShake shake = CameraShaker.GetComponent<CustomCameraShake>();
	    shake.ShakeSetUp(3f, 0.2f, 1f);
	}
	
	void TapAnimation()
	{
	    CameraInputChecker cameraInput = Camera.main.GetComponent<CameraInputChecker>();   
        cameraInput.StopFootStepsAudio();
        cameraInput.AnimationOveride();
        
	    // The player-sprite tap path runs when no object is set to animate or when this is the
	    // first orb tap.
	    if (!objectToAnimate || InteractionAnimationToPlay == "OrbTapFirst")
	    {
            if (flipAnimation)
	        {
	          // Mirrors the player on X. FreePlayer flips it back.
	          myPlayer.transform.localScale = new Vector3(myPlayer.transform.localScale.x * -1, myPlayer.transform.localScale.y, myPlayer.transform.localScale.z);      
	        }
            myPlayer.SetActive(false);
            firstTapAnimation.SetActive(true);
            firstTapAnimation.GetComponent<tk2dSpriteAnimator>().Play();
            // Assigning replaces any earlier completion callback on this animator.
            firstTapAnimation.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
            
            // The bulb reacts after 1 s on this path and after 0.5 s on the object path below.
            StartCoroutine(AnimateBulb(1f));
            StartCoroutine(TapNoise());
	    }
	    else
	    {
	        myPlayer.SetActive(false);
	        objectToAnimate.SetActive(true);
	        tk2dSpriteAnimator anim = objectToAnimate.GetComponent<tk2dSpriteAnimator>();
	        anim.Play();
	        anim.AnimationCompleted = HitCompleteDelegate;
	        if (lilySpeak)
	        {
               // The lilySpeak path skips AnimateBulb. SmashTimer changes the camera, bridges and
               // triggers at 6.5 s, after the smash in LilySpeak at 5.5 s.
               StartCoroutine(SmashTimer());
            }
	        else
	        {
                StartCoroutine(AnimateBulb(.5f));
                StartCoroutine(TapNoise());
            }
	    }
	}
	
	IEnumerator SmashTimer()
	{
	    yield return new WaitForSeconds(6.5f);
	    ChangeCamera();
        ChangeBridges();
        ChangeJumpTriggers();
	}
	
	/// <summary>
	/// Flips each trigger's active state, so two calls restore the original layout.
	/// </summary>
	void ChangeJumpTriggers()
	{
	    foreach (GameObject trigger in jumpTriggers)
        {
            if (trigger.activeSelf)
            {
                trigger.SetActive(false);
            }
            else
            {
                trigger.SetActive(true);
            }
        }   
	}
	
	/// <summary>
	/// Waits noiseTimer plus 1.5 s in total, then shakes the camera only if shaker is set.
	/// </summary>
	IEnumerator TapNoise()
	{
	    yield return new WaitForSeconds(noiseTimer);
	    yield return new WaitForSeconds(1.5f);
	    if (shaker)
	    {
	       CustomCameraShake camShake = CameraShaker.GetComponent<CustomCameraShake>();
            camShake.ShakeSetUp(2f, 0.2f, 0.2f);
	    }   
	}
	
	/// <summary>
	/// Plays the sound and the bulb animation, then applies the world changes. A camera move adds a
	/// 0.5 s wait before the bridges change.
	/// </summary>
	IEnumerator AnimateBulb(float timer)
	{
	    yield return new WaitForSeconds(timer);
	    SFXManager play = SFX.GetComponent<SFXManager>();
        play.PlayDesiredSound(noiseNumber);
	    
		Animator anim = myAnimation.GetComponent<Animator>();
		anim.Play("SwampBulbTap");

        if (dialogueHolder)
        {
            // The first orb tap plays dialogue 1 once and moves the standing spot for later taps.
            if (InteractionAnimationToPlay == "OrbTapFirst")
    		{
    		    speak.FindAndPlay(1);
                InteractionAnimationToPlay = "OrbTap";
          		desiredPlayerLocation = newDesiredPosition;
    		}
        }
        
		InteractionAnimationToPlay = "OrbTap";
		if (CameraMover)
		{
			// CameraMover is cleared before ChangeBridges runs, so its own CameraMover check
			// passes after a camera-moving tap.
			CameraMover = false;
			yield return new WaitForSeconds(0.5f);
			ChangeCamera();

			if (musicTrigger)
			{
				if (musicHolder)
				{
					musicHolder.SetActive(true);
				}
				music.Play();
			}
		}

        ChangeBridges();
        ChangeJumpTriggers();
	}
	
	void ChangeCamera()
	{	
	    moveCamera = true;
        StartCoroutine(MoveCamera());
	}
	
	/// <summary>
	/// Eases from the current position to desiredCameraPosition. Example: with a length of 2 s, at
	/// 1 s SmoothStep(0.5) is 0.5, so the camera sits at the midpoint. The final line snaps the
	/// camera to the exact target.
	/// </summary>
	IEnumerator MoveCamera()
    {
        float elapsedTime = 0;
        Vector3 startPos = Camera.main.transform.position;
        

        while (elapsedTime <= cameraMoveLength)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredCameraPosition, Mathf.SmoothStep(0f, 1f, elapsedTime / cameraMoveLength));
            yield return null;
        }
        
        Camera.main.transform.position = desiredCameraPosition;
    }
	
	/// <summary>
	/// Builds the ray from the joystick cursor's screen point or from the mouse. Holding the left
	/// button over any collider other than this lamp cancels the walk, but only before input is
	/// frozen.
	/// </summary>
	void CheckPlayerClicks()
	{
        Ray ray = new Ray();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            Vector2 position = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            ray = Camera.main.ScreenPointToRay(position);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());   
        }
        if (Physics.Raycast(ray, out hit, 1000) && _inputWrapper.GetKey(KeyCode.Mouse0) && hit.transform.gameObject != gameObject)
        {
            if (!tooLateToCancel)
            {
                clickedOn = false;
                CameraInputChecker tempLocation = Camera.main.GetComponent<CameraInputChecker>();
                tempLocation.currentLampClicked = null;
                StartCoroutine(ResetPlayer());
            }
        }
    }
    
    /// <summary>
    /// Waits 0.1 s, then clears the player's nav path if the player is active.
    /// </summary>
    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(.1f);
        if (myPlayer.activeSelf)
        {
            myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
        }
    }

    /// <summary>
    /// Entry point for other code that starts the walk to this lamp.
    /// </summary>
    public void ClickedOn()
    {
        clickedOn = true;
    }
	
	/// <summary>
	/// Toggling each NavMeshObstacle opens or closes the path over that bridge, and each bridge
	/// image toggles to match. Exit lamps also close the door if the barrier is down, or open it
	/// with dialogue and line1 if it is up.
	/// </summary>
	void ChangeBridges()
	{
		//bridges
		foreach (GameObject toChange in myBridges)
		{
			if (toChange.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled)
			{
			   toChange.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = false;
			}
			else
			{
               toChange.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = true;
			}
		}
		
		//bridge images
		foreach (GameObject image in bridgeImages)
		{
			SwampBridge change = image.GetComponent<SwampBridge>();
			change.ChangeState();
		}

	    if (exitLamp)
	    {
	        if (!exitBarrier.activeSelf)
	        {
	            text.text = string.Empty;
	            exitBarrier.SetActive(true);
	            exit.GetComponent<Collider>().enabled = false;
	            exitPopUp.SetActive(false);
	            
	            Animator anim = doorAnimation.GetComponent<Animator>();
				anim.SetBool("Open", false);
	        }
	        else
	        {
                if (!dontSpeak)
                {
                    speak = dialogueHolder.GetComponent<DialogueAudio>();
                    speak.FindAndPlay(2);
                    text.text = line1;
                    StartCoroutine(TextHide());
                }
                
                exitBarrier.SetActive(false);
		        exit.GetComponent<Collider>().enabled = true;
		        exitPopUp.SetActive(true);
		        
		        Animator anim = doorAnimation.GetComponent<Animator>();
				anim.SetBool("Open", true);
	        }
	    }

	    if (!CameraMover)
	    {
	        StartCoroutine(DelayFreePlayer());
	    }
	}
	
	IEnumerator TextHide()
	{
	    yield return new WaitForSeconds(3.2f);
	    text.text = string.Empty;
	}
	
	/// <summary>
	/// Waits one second and has no other effect.
	/// </summary>
	IEnumerator DelayFreePlayer()
	{
	    yield return new WaitForSeconds(1);
	}
	
    /// <summary>
    /// Called from the animation-completed callback. It undoes what Update locked: it re-enables
    /// the nav agent, restores the controller or mouse control path, unflips the player, shows the
    /// shadow and resets the three flags so the lamp can be tapped again.
    /// </summary>
    void FreePlayer()
	{
	    //Adding in the ability to delete an object	    
	    foreach (GameObject todestroy in thingsToDestroyOnTap)
        {
            todestroy.SetActive(false);
        }
	    
        if (!CameraMover)
		{
			if (!cursor.FindIfControllerIsBeingUsed())
			{
			    cursor.HideCursor = false;
			}
		}

        SynovoBigWorldMovement amove = myPlayer.GetComponent<SynovoBigWorldMovement>();
        CameraInputChecker cameraInput = Camera.main.GetComponent<CameraInputChecker>();
        
        //fix for player no accepting input in future
        amove.nav.enabled = true;
        
        // The player is reactivated here only when an object was animated. OrbTapA reactivates it
        // in the callback instead.
        if (objectToAnimate)
        {
            objectToAnimate.SetActive(false);
            myPlayer.SetActive(true);
        }
        
        if (animationAfter != string.Empty)
        {
            myPlayer.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play(animationAfter);
        }
        
        ControllerMovement moveControlled = myPlayer.GetComponent<ControllerMovement>();
        moveControlled.inputFrozen = false;
        // Re-fetches the agent and clears its path so the player does not resume an old route.
        moveControlled.nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
        moveControlled.nav.ResetPath();
        
        if (cursor.FindIfControllerIsBeingUsed())
        {
            moveControlled.CheckAnimation();
            moveControlled.enabled = true;
            InputPopUp inputPop = inputPopUp.GetComponent<InputPopUp>();
            inputPop.Restore();
            
            amove.enabled = false;
            cursor.HideCursor = true;
            
        }
        else
        {
            cameraInput.ReturnAnimationControl();
            cameraInput.UnFreezePlayerInput();
            cameraInput.UnFreezePlayer();
            cameraInput.enabled = true;
            amove.enabled = true;
            cursor.HideCursor = false;
            cursor.ShowHotSpots();
        }
        
        if (flipAnimation)
        {
          myPlayer.transform.localScale = new Vector3(myPlayer.transform.localScale.x * -1, myPlayer.transform.localScale.y, myPlayer.transform.localScale.z);      
        }
		if (amove.myShadowAnimation)
        {
			amove.myShadowAnimation.SetActive(true);
        }
        cursor.ShowInventoryY(true);
        clickedOn = false;
        interactedWith = false;
        tooLateToCancel = false;
        
        if (amove.myShadowAnimation)
        {
        tk2dSpriteAnimator anim = amove.myShadowAnimation.GetComponent<tk2dSpriteAnimator>();
        anim.Play("Shadow_IdleDiagonal");
        }

        // A breaking lamp is retagged as a Sentence, gets a new cursor label, and disables this
        // component so Update stops.
        if (breakAfter)
        {
            tag = "Sentence";
            InputPopUp inputPop = inputPopUp.GetComponent<InputPopUp>();
            inputPop.typeOfObject = "Sentence";
            ChangeCursorString();
            enabled = false;
        }
	}
	
	/// <summary>
	/// Sets every localized label, then calls SetUp and TranslateText so the current language takes
	/// effect at once.
	/// </summary>
	void ChangeCursorString()
	{
	    Sentence newSentence = GetComponent<Sentence>();
	    newSentence.cursorString = "Broken Lamp";
        newSentence.englishCursorString = "Broken Lamp";
        newSentence.spanishCursorString = "Lámpara estropeada";
        newSentence.frenchCursorString = "Lampe cassée";
        newSentence.germanCursorString = "Kaputte Lampe";
        newSentence.russianCursorString = "Сломанная лампа";
        newSentence.portugueseCursorString = "Lâmpada quebrada";
	     
	    newSentence.SetUp();
	    newSentence.TranslateText();
	}
	
	
	//tk2d animation
	private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
	{    
	    switch (clipId.name)
		{
		    case "OrbTap":
                FreePlayer();
                break;
            case "OrbTapB":
                FreePlayer();
                break;
            case "OrbTapA":
                // Hides the first-tap sprite and shows the player before FreePlayer, which only
                // reactivates the player when objectToAnimate is set.
                firstTapAnimation.SetActive(false);
                if (animationAfter != string.Empty)
	             {
   myPlayer.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play(animationAfter);   
	             }
                myPlayer.SetActive(true);
                FreePlayer();
                break;
            case "OrbTapFirst":
                FreePlayer();
                break;
		        

		}
	}
}
