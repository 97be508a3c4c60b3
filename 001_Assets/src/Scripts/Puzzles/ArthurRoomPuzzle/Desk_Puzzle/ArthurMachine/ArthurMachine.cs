/*
 * Runs the walk-up and zoom into a desk machine puzzle. ClickedOn, accepted only while the shed is
 * unpowered, stores the player; Update then tracks the player's distance to desiredPosition.
 * Within 20 units input freezes and an animation is forced; within 5 units the player is snapped,
 * hidden, and an approach animation plays. That animation's completion calls Arrived, which zooms
 * the camera and either plays first-time dialogue before unfreezing ArthurRoomMachinePuzzle or
 * enables it straight away. Once the shed is powered, the object hands over to its Sentence
 * component and disables this one. Subtitle localization works through the LanguageChanged
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;
using Assets.Scripts.App;
using Assets.Scripts.Utils;


public class ArthurMachine : MonoBehaviour,IMessageSubscriber {
    public string curstorText;
    public bool clickedOn;
	/// <summary>
	/// Target point for the approach; Update compares the player's distance to it against 20 and 5
	/// units.
	/// </summary>
	public Vector3 desiredPosition;
	/// <summary>
	/// Set only in ClickedOn, together with clickedOn, so Update dereferences it only after a
	/// click.
	/// </summary>
	GameObject player;
	public Vector3 PuzzleZoomCameraPos;
	public GameObject inventory;
	public GameObject[] newSlots;
	public GameObject newInventory;
	/// <summary>
	/// Becomes true within 20 units; after that, clicks elsewhere no longer cancel the approach.
	/// </summary>
	public bool tooLateToCancel;
	public string animationToPlay;
	public GameObject textDisplayBox;
	private Text text;
	private GameObject gameData;
	private GameData data;
	/// <summary>
	/// JoyStickMin and JoyStickMax are passed as both the x and the y bounds of the controller
	/// cursor in Arrived.
	/// </summary>
	public int JoyStickMax;
	public int JoyStickMin;
	public GameObject backButton;
    private CursorManager cursor;
    public GameObject inputPopUp;
    public GameObject dialogueHolder;
    private DialogueAudio speakAudio;

    public GameObject synovoApproachMachine;
    /// <summary>
    /// Filled by the raycast in CheckPlayerClicks.
    /// </summary>
    private RaycastHit hit;
    [Inject]
    private GameSettings _settings;
    [Inject]
    private InputWrapper _inputWrapper;

    public string line1;
    public string englishLine1;
    public string spanishLine1;
    public string frenchLine1;
    public string germanLine1;
    public string russianLine1;
    public string portugueseLine1;
    public string line2;
    public string englishLine2;
    public string spanishLine2;
    public string frenchLine2;
    public string germanLine2;
    public string russianLine2;
    public string portugueseLine2;
    public string line3;
    public string englishLine3;
    public string spanishLine3;
    public string frenchLine3;
    public string germanLine3;
    public string russianLine3;
    public string portugueseLine3;

	// Use this for initialization
	void Start () 
    {
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
        cursor = Camera.main.GetComponent<CursorManager>();
		text =  textDisplayBox.GetComponent<Text>();
        // shedPowered is read after a 0.1 s wait, not directly in Start.
        StartCoroutine(DelayStart());
        TranslateText();
	}
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// If CurrentLanguage matches no branch, line1 to line3 keep their previous values.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1 = englishLine1;
            line2 = englishLine2;
            line3 = englishLine3;
            
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
            line3 = spanishLine3;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
            line3 = frenchLine3;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
            line3 = germanLine3;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
            line3 = russianLine3;
        }

        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
            line3 = portugueseLine3;
        }
    }

    public void OnDestroy()
    {
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }
    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(0.1f);
        // Disabling this component stops Update, but Unity keeps running its coroutines, and it
        // stays subscribed to messages.
        if (GameProgress.current.shedPowered)
        {
            Sentence sent = GetComponent<Sentence>();
            sent.enabled = true;
            transform.tag = "Sentence";
            this.enabled = false;
            
        }
    }

    /// <summary>
    /// Same handoff to Sentence as in DelayStart, callable from outside without checking
    /// shedPowered.
    /// </summary>
    public void TurnIntoSentence()
    {
        Sentence sent = GetComponent<Sentence>();
        sent.enabled = true;
        transform.tag = "Sentence";
        this.enabled = false;
    }

	// Update is called once per frame
	void Update () 
    {
	    if(clickedOn)
        {
		    if(!tooLateToCancel)
            {
                float distance = Vector3.Distance(player.transform.position, desiredPosition);
                // Example: at 25 units the player is still walking and can cancel; at 20 or less,
                // input is frozen and animationToPlay is forced, once only, because
                // tooLateToCancel is then set.
                if (distance <= 20.0f)
                {
                    tooLateToCancel = true;
                    CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
                    cam.FreezePlayerInput();
                    cam.ForceAnimationOnPlayer(animationToPlay);
                }               
            }
            // Runs every frame while clickedOn, but its cancel branch also requires
            // tooLateToCancel to be false.
            CheckPlayerClicks();
            float desiredPointDistace = Vector3.Distance(player.transform.position, desiredPosition);
            // Resetting clickedOn ends this branch, so the snap and the approach animation happen
            // once per click.
            if (desiredPointDistace <= 5.0f)
            {

                player.transform.position = desiredPosition;
                clickedOn = false;
                tooLateToCancel = false;
                player.SetActive(false);
                Camera.main.GetComponent<CursorManager>().HideInventoryY(false);
                Camera.main.GetComponent<CursorManager>().HideHotSpots();
                Camera.main.GetComponent<CameraInputChecker>().enabled = false;
                Camera.main.GetComponent<CursorManager>().enabled = false;
                Camera.main.GetComponent<CursorManager>().HideCursor = true;
                synovoApproachMachine.SetActive(true);
                synovoApproachMachine.GetComponent<tk2dSpriteAnimator>().Play();
                // Completion routes through HitCompleteDelegate to Arrived.
                synovoApproachMachine.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;           
            }
        }	
	}

    /// <summary>
    /// Aims a ray either from the controller cursor's world position, converted to screen space, or
    /// from the mouse position, and cancels the approach on a click that lands elsewhere.
    /// </summary>
    void CheckPlayerClicks()
    {
        var ray = new Ray();
        
        if (cursor.FindIfControllerIsBeingUsed())
        {
            Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            ray = Camera.main.ScreenPointToRay(screenPosition);
        }
        else
        {
             ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }
        

        // A cancel needs the ray to hit a collider within 1000 units; clicks on empty space do
        // nothing.
        if (Physics.Raycast(ray, out hit, 1000.0f))
        {
            var key = _inputWrapper.GetKey(KeyCode.Mouse0);
            if (key && hit.transform.gameObject != gameObject && !tooLateToCancel)
            {
                clickedOn = false;
                // Clears the NavMeshAgent's path so the player stops walking toward the machine.
                player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
            }

        }
        
    }

    /// <summary>
    /// Only the "SynovoApproachMachine" clip is acted on; any other clip is ignored.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "SynovoApproachMachine":
                Arrived();
                break;

        }
    }

    void Arrived()
    {
        // Camera follow is stopped so the fixed PuzzleZoomCameraPos set below stays in place.
        CameraFollow followCam = Camera.main.GetComponent<CameraFollow>();
        followCam.followTarget = false;
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        // With a controller, ControllerMovement is reset to idle, frozen and disabled, and the
        // input popup is shown; with a mouse, CameraInputChecker idles and freezes the player.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement contMove = player.GetComponent<ControllerMovement>();
            contMove.autoAnimate = false;
            contMove.ResetToIdle(contMove.anim.CurrentClip.name);
            contMove.inputFrozen = true;
            inputPopUp.SetActive(true);
            cursor.XboxController.SetActive(true);
            contMove.firstPersonMode = true;
            contMove.enabled = false;
        }
        else
        {
            cam.SetPlayerToIdle();
            cam.FreezePlayer();
        }

        Camera.main.transform.position = PuzzleZoomCameraPos;
        // On the first visit the puzzle stays frozen and the cursor and inventory are hidden while
        // the dialogue plays; TalkingFirstTime sets the flag, so later visits take the else
        // branch.
        if (!GameProgress.current.lookedAtArthurRoomMachine)
        {        
            ArthurRoomMachinePuzzle puzzle = Camera.main.GetComponent<ArthurRoomMachinePuzzle>();
            puzzle.frozen = true;
            CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
            checker.enabled = false;
            cursor.talking = true;
            cursor.HideCursor = true;
            cursor.HideInventoryY(true);
            cursor.cursorText = string.Empty;            
            cursor.SetToNormal();            
            StartCoroutine(TalkingFirstTime());
        }
        else
        {
            ArthurRoomMachinePuzzle puzzle = Camera.main.GetComponent<ArthurRoomMachinePuzzle>();
            puzzle.frozen = false;
            puzzle.enabled = true;
            cam.enabled = true;
            backButton.SetActive(true);
            cursor.enabled = true;
            cursor.ShowHotSpots();
            Camera.main.GetComponent<CameraInputChecker>().enabled = true;
            cursor.HideCursor = false;
            cursor.ShowInventoryY(true);
        }
        // Applies on both branches, so on the first visit the cursor manager is enabled even
        // though HideCursor is still true.
        cursor.SetXboxJoyStickMinAndMax(JoyStickMin, JoyStickMax, JoyStickMin, JoyStickMax);
        cursor.SetXboxCursorToCentre();
        cursor.enabled = true;
    }

    /// <summary>
    /// Shows line1, line2 and line3 at 0, 3 and 6 s and clears the text at 9 s, then unfreezes the
    /// puzzle and restores the cursor, inventory, hotspots, input and back button, matching the
    /// else branch of Arrived.
    /// </summary>
    IEnumerator TalkingFirstTime()
    {
        // Set before the first wait, so it is recorded even if the coroutine stops before it
        // finishes.
        GameProgress.current.lookedAtArthurRoomMachine = true;
        speakAudio.FindAndPlay(3);
        text.text = line1;
        yield return new WaitForSeconds(3.0f);
        text.text = line2;
        yield return new WaitForSeconds(3.0f);
        text.text = line3;
        yield return new WaitForSeconds(3.0f);
        text.text = string.Empty;
        ArthurRoomMachinePuzzle puzzle = Camera.main.GetComponent<ArthurRoomMachinePuzzle>();
        puzzle.frozen = false;
        puzzle.enabled = true;
        cursor.talking = false;
        cursor.HideCursor = false;
        cursor.enabled = true;
        cursor.ShowInventoryY(true);
        cursor.ShowHotSpots();
        CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
        checker.enabled = true;
        backButton.SetActive(true);

    }

    /// <summary>
    /// Ignored once the shed is powered; otherwise it only records the player and arms the distance
    /// checks in Update.
    /// </summary>
    public void ClickedOn(GameObject myPlayer)
    {
        if (!GameProgress.current.shedPowered)
        {
            player = myPlayer;
            clickedOn = true;
        }
    }
	

}
