/*
 * Runs the scripted story of one scene, choosing one of four entry paths from the
 * GameProgress.current flags: a first visit, a return after meeting Merr, a return down from the
 * monster, or a return with the glove. Timed coroutines write entries of the translated lines
 * array into the subtitle Text while they move and resize every camera in cams. Public trigger
 * methods set walk flags. Update polls those flags and starts the next dialogue once the walker is
 * within 5 units of its target. StopControl and ReturnControl or ReturnLilyControl wrap each
 * cutscene by toggling cursor, camera input and movement components. The path they take depends on
 * whether a controller is in use. tk2d clip completions pass through HitCompleteDelegate, which
 * chains Merr's animations one after another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

public class MerrAreaSceneManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// When true, the end of the first conversation goes to GoToDemoEnd and does not load the next
    /// level or set metMerr.
    /// </summary>
    public bool DEMO;
    public GameObject player;
    public GameObject firstZoomTrigger;
    public GameObject lilyCheckingBugsy;
    public GameObject bugsyIdle;
    /// <summary>
    /// Target of the scripted walk started by MeetMerr. Update snaps the player here once within 5
    /// units and then starts FirstMerrDialogue.
    /// </summary>
    public Vector3 meetMerrPosition;
    public GameObject subtitle;
    Text text;
    /// <summary>
    /// Set by MeetMerr and cleared by Update on arrival, so FirstMerrDialogue starts only once per
    /// walk.
    /// </summary>
    bool walkingToMerr;
    public GameObject levelLoader;
    public GameObject merrIdleFire;
    public GameObject merrFirstTalkingToSynovo;
    public GameObject merrSecondTalkingSynovo;
    public GameObject merrRunningInside;
    public GameObject secondCameraTrigger;
    public GameObject enterShrine;
    public Vector3 fromCliffMonsterCameraPosition;
    public GameObject lilyAndSynovoJumpDown;
    public GameObject seeingMerrTrigger;
    /// <summary>
    /// Public so a trigger can set it. Update clears it when the player comes within 5 units of
    /// seeMerrPosition and then starts MerrRunOffDialogue.
    /// </summary>
    public bool WalkingToSeeMerrRunOff;
    public Vector3 seeMerrPosition;
    public GameObject merrLeavingShrine;
    public GameObject merrRunningAway;
	public GameObject lilyWatchingMerr;
    public GameObject loseLilyTrigger;
	public GameObject shrineEntrance;
	public GameObject changeToLily;
    public Vector3 CameraFromShrineWithGlove;
    public GameObject lily;
    public Texture2D lilyCursor;
    public Texture2D lilyHoverCursor;
    public Sprite mouseLilyInventoryBackground;
    public Sprite mouseLilyNotesBackground;
    public Sprite mouseLilySettingsBackground;
    public Sprite xboxLilyInvetoryBackgound;
    public Sprite xboxLilyNotesBackground;
    public Sprite xboxLilySettingsBackground;
    public Sprite psLilyInventoryBackground;
    public Sprite psLilyNotesBackground;
    public Sprite psLilySettingsBackground;
    public Sprite lilyIOSItemBackground;
    public Sprite appleLilyInventoryBackground;
    public Sprite appleLilyNotesBackground;
    public Sprite appleLilySettingsBackground;
    public GameObject moveSpecialMover;
    public GameObject inventoryBackground;
    public GameObject inventoryManager;
    public GameObject portal;
    public GameObject monsterSqueeze;
    public GameObject talkingSynovo;
    public GameObject EndSceneLoader;
    public GameObject toMonsterZoom;
    CursorManager cursor;
    public GameObject dialogueHolder;
    DialogueAudio speakAudio;
    public GameObject synovoReactMerr;
    public GameObject clickCheckerEnterShrine;
    public GameObject clickCheckerFirstBit;
    InventoryManager inventory;
    public GameObject accordion;
    public GameObject drone;
    public GameObject percussion;
    public GameObject staccato;
    public GameObject tubaFlutes;
    public GameObject merrSayingFollow;
    public GameObject sfxHolder;
    SFXManager sfx;
    public GameObject synovoTalkingToMerr2;
    public GameObject[] barriersForMerrMeeting;
    public GameObject synovoIdleAfterFall;
    public GameObject lilyFallFromCliff;
    public GameObject synovoRunOff;
    public GameObject lilyBridgeReact;
    /// <summary>
    /// Polled in Update: when Lily comes within 5 units of lilyBridgePosition, she is hidden,
    /// lilyBridgeReact is shown and the flag is cleared.
    /// </summary>
    public bool waitingForLilyAtBridge;
    public Vector3 lilyBridgePosition;
    public GameObject lilyBadObjectCombo;

    /// <summary>
    /// Toggled once by ChangeToControllingLily after control passes to Lily. The disable list runs
    /// before the enable list, so an object in both lists ends up active.
    /// </summary>
    public GameObject[] thingsToDisableWhenLilyTakesControl;
    public GameObject[] thingsToEnableWhenLilyTakesControl;
    //second time in shrine with glove
    public GameObject monsterClickDescriberWithGlove;
    public GameObject shrineEntranceDescriptionLily;
    public GameObject bumperAfterMonster;
    public GameObject synovoMonsterDescriber;
    public GameObject synovoAndLilySeeMerr;
    public GameObject merrLeavingTrigger;
    public GameObject clickCheckerFromMonster;
    public GameObject monsterIdle;
    public GameObject monsterReactToLilyLand;
    public GameObject lilyDescription;
    public GameObject cameraForEndingZoom;
    public GameObject breakAbleLilipad;
    public GameObject merrFirstMeetMusic;
    public GameObject merrSecondMusic;
    public GameObject centipede;

    public GameObject portalDepthMask;
    public GameObject eyesAppear;
    public GameObject eyesDisappear;
    public GameObject justBellsLoop;
    public GameObject lilyWithGloveBarrier;
    public GameObject settingsButton;
    public GameObject musicDrums;
    public GameObject musicSynth;
    /// <summary>
    /// Every camera whose orthographicSize the zoom coroutines change together. Several loops stop
    /// by testing Camera.main.orthographicSize, so Camera.main has to be one of these for those
    /// loops to end.
    /// </summary>
    public GameObject[] cams;

    /// <summary>
    /// Read by TranslateText from Start, so injection has to happen before Start runs.
    /// </summary>
    [Inject]
    private GameSettings _settings;

    /// <summary>
    /// Live subtitle table that the dialogue coroutines index directly. It is filled in place from
    /// the per-language arrays, so it must be at least as long as the longest of them.
    /// FirstConversationTimer reads index 25, so at least 26 entries are needed.
    /// </summary>
    public string[] lines;
    public string[] 
	englishLines, spanishLines, frenchLines, germanLines, russianLines, portugueseLines;
	// Use this for initialization
	void Start () {
        // The subscription lets HandleMessage refresh lines when the language changes during play.
        // OnDestroy removes it.
        Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);
        TranslateText();
		// These component lookups have to come before the progress branches below, because
		// SecondTimeInScene, DownFromTheMonster and BackWithGlove all use cursor, inventory,
		// speakAudio or text.
		sfx = sfxHolder.GetComponent<SFXManager> ();
        cursor = Camera.main.GetComponent<CursorManager>();
        speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
        inventory = inventoryManager.GetComponent<InventoryManager>();
        text = subtitle.GetComponent<Text>();
        // With no saved progress, a fresh GameProgress has every flag false, and that selects the
        // first-visit branch.
        if(GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }
        if(GameProgress.current.metMerr == false)
        {
            // Cursor range for a first visit. The branches below may set a different range
            // afterwards.
            cursor.SetXboxJoyStickMinAndMax(-56, 90, -56, 90);
        }
        // Checked case by case, exactly one of the four branches below runs. metMerr true with
        // goingAfterMerr and gotLilyGlove false gives the second visit. All three false gives the
        // first visit. goingAfterMerr true without the glove gives the return from the monster,
        // whatever metMerr is. gotLilyGlove true gives the glove return.
        if(GameProgress.current.metMerr == true && GameProgress.current.goingAfterMerr == false && GameProgress.current.gotLilyGlove == false)
        {
            SecondTimeInScene();
        }
        if(GameProgress.current.metMerr == false && GameProgress.current.goingAfterMerr == false && GameProgress.current.gotLilyGlove == false)
        {
            secondCameraTrigger.SetActive(true);
            merrIdleFire.SetActive(true);
        }
        if (GameProgress.current.goingAfterMerr == true && GameProgress.current.gotLilyGlove == false)
        {
            // On this path the shrine entrance loads the "ShrineLily" level in place of whatever
            // level it was set to in the scene.
            shrineEntrance.GetComponent<BigWorldLevelLoader>().level = "ShrineLily";
            bumperAfterMonster.SetActive(true);
            synovoMonsterDescriber.SetActive(true);
            DownFromTheMonster();
        }
        if(GameProgress.current.gotLilyGlove == true)
        {
            lilyWithGloveBarrier.SetActive(true);
            musicSynth.SetActive(true);
            monsterIdle.SetActive(true);
            merrLeavingTrigger.SetActive(false);
            lilyDescription.SetActive(false);
            breakAbleLilipad.SetActive(false);

            // BackWithGlove sets the camera and Lily's state, and it hands control to Lily a frame
            // or more later through DelayChangeCall.
            BackWithGlove();
            cameraForEndingZoom.SetActive(true);
        }
          
    }

    private static void __Compile()
    {
        new MerrAreaSceneManager().HandleMessage<Language>(-1, Language.English);
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        // Any other message type is ignored.
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies the chosen language's array element by element into lines, so the lines array keeps
    /// its identity and length. A language not listed here leaves lines as it was.
    /// </summary>
    void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {

            // Each loop runs to the source array's length, so a source longer than lines would
            // index past its end. A shorter source leaves the remaining entries from the previous
            // language.
            for (var i = 0; i < englishLines.Length; i++)
            {

                lines[i] = englishLines[i];


            }
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            for (int i = 0; i < spanishLines.Length; i++)
            {
                lines[i] = spanishLines[i];


            }
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            for (var i = 0; i < frenchLines.Length; i++)
            {

                lines[i] = frenchLines[i];


            }
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            for (var i = 0; i < germanLines.Length; i++)
            {

                lines[i] = germanLines[i];


            }
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            for (var i = 0; i < portugueseLines.Length; i++)
            {

                lines[i] = portugueseLines[i];


            }
        }

        else if (_settings.CurrentLanguage == Language.Russian)
        {
            for (int i = 0; i < russianLines.Length; i++)
            {
                lines[i] = russianLines[i];
            }
        }
    }

    void OnDestroy()
    {
        // Pairs with the subscription in Start, so the bus stops calling this component after it
        // is destroyed.
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

	/// <summary>
	/// Walks Lily on a fixed route while ignoring input. autoAnimate lets ControllerMovement play
	/// walk animations on its own. WaitForLilyToArrive takes over once she is close.
	/// </summary>
	public void SendLilyOnABit(){	
		
		ControllerMovement lilyMove = lily.GetComponent<ControllerMovement>();
		lilyMove.inputFrozen = true;
		lilyMove.enabled = true;
		lilyMove.SetCustomDestination (new Vector3 (288.8f, -2.9f, 57f));
		lilyMove.autoAnimate = true;
		StartCoroutine (WaitForLilyToArrive ());
	}

	/// <summary>
	/// The target here has to stay the same as the destination given in SendLilyOnABit. The check
	/// uses a 5-unit radius, and on arrival Lily is snapped exactly onto the point, set to idle
	/// facing left, and her ControllerMovement is disabled again.
	/// </summary>
	IEnumerator WaitForLilyToArrive(){
		Vector3 desiredPos = new Vector3 (288.8f, -2.9f, 57f); 
			while (Vector3.Distance (lily.transform.position, desiredPos) > 5f) {
				yield return null;
			}
		lily.transform.position = desiredPos;
		lily.GetComponent<ControllerMovement> ().autoAnimate = false;
		lily.GetComponent<ControllerMovement> ().OverrRideAnimation ("Idle_Left");
		lily.GetComponent<ControllerMovement> ().enabled = false;
	}

    /// <summary>
    /// Waits 7 seconds, unlocks a platform achievement with no callback, then fades out to the
    /// level set on EndSceneLoader.
    /// </summary>
    public IEnumerator GoToEndCutScene()
    {
        yield return new WaitForSeconds(7f);
        Hub.Platform.UnlockAchievement(18, null);
        EndSceneLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
    }

    //second time in scene with glove code!

    void BackWithGlove()
    {
        // Setup for entering with the glove. Synovo's object (player) is hidden, the shrine
        // entrance is disabled in favour of the portal, and the camera input checker is pointed at
        // Lily.
        inventory.ClickSpot = clickCheckerEnterShrine;
        shrineEntranceDescriptionLily.SetActive(true);
        portal.SetActive(true);
        monsterClickDescriberWithGlove.SetActive(true);
        Camera.main.GetComponent<CameraInputChecker>().Synovo = lily;
        cursor.SetXboxJoyStickMinAndMax(80, 370, 80, 370);
        toMonsterZoom.SetActive(true);
        shrineEntrance.SetActive(false);
        player.SetActive(false);
        Camera.main.transform.position = CameraFromShrineWithGlove;
        // 150 is a wide orthographic view. cameraForEndingZoom is switched on afterwards by Start.
        foreach (GameObject cam in cams)
        {
            cam.GetComponent<Camera>().orthographicSize = 150;
        }
        // Lily is moved while inactive, with agent rotation turned off, and then reactivated at
        // (179.5, -2.9, 240.5).
        lily.SetActive(false);
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().updateRotation = false;
        lily.transform.position = new Vector3(179.5f, -2.9f, 240.5f);
        lily.SetActive(true);
        // With a controller, the mouse cursor is hidden and disabled, and Lily moves through
        // ControllerMovement. The mouse path is set up later in ChangeToControllingLily.
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            cursor.HideCursor = true;
            cursor.enabled = false;
            lily.GetComponent<ControllerMovement>().enabled = true;

        }
        StartCoroutine(DelayChangeCall());

    }

    IEnumerator DelayChangeCall()
    {
        // WaitForSeconds resumes on a later frame even for a tiny delay, so
        // ChangeToControllingLily runs after this frame's Start calls.
        yield return new WaitForSeconds(0.001f);
        ChangeToControllingLily();
    }

    /// <summary>
    /// Makes Lily the playable character. It swaps the cursor textures, gives the inventory Lily's
    /// backgrounds for every input type, picks the active background set from the connected device,
    /// turns the lists in thingsToDisable/EnableWhenLilyTakesControl off and on, and reassigns
    /// player to lily. It also records MonsterBridgeBroke in GameProgress.current.
    /// </summary>
    public void ChangeToControllingLily()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        cursor.regCursor = lilyCursor;
        cursor.currentCursor = lilyCursor;
        cursor.onHoverCursor = lilyHoverCursor;
        cursor.regOnHoverCursor = lilyHoverCursor;
        Image background = inventoryBackground.GetComponent<Image>();
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.xboxItemsBackground = xboxLilyInvetoryBackgound;
        inventory.xboxNotesBackground = xboxLilyNotesBackground;
        inventory.xboxSettingsBackground = xboxLilySettingsBackground;
        inventory.itemsMouseWheel = mouseLilyInventoryBackground;
        inventory.notesMouseWheel = mouseLilyNotesBackground;
        inventory.settingsMouseWheel = mouseLilySettingsBackground;
        inventory.psItemsBackground = psLilyInventoryBackground;
        inventory.psNotesBackground = psLilyNotesBackground;
        inventory.psSettingsBackground = psLilySettingsBackground;
        inventory.iosUsingItemBackground = lilyIOSItemBackground;
        inventory.appleTVItemsBackground = appleLilyInventoryBackground;
        inventory.appleTVNotesBackground = appleLilyNotesBackground;
        inventory.appleTVSettingsBackground = appleLilySettingsBackground;
        // With a controller, the first joystick whose lowercased name matches one of the listed
        // names picks the Xbox or PS background set and stops the search. If no name matches,
        // neither method runs, so the displayed background and ControllerMovement's input state
        // are left as they were.
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            string[] names = Input.GetJoystickNames();
            for (int x = 0; x < names.Length; x++)
            {
                if (names[x].ToLower() == "controller (xbox one for windows)" || (names[x].ToLower() == "windows.xbox.input.gamepad"))
                {
                    ChangeToXboxInventory();
                    break;
                }
                else if (names[x].ToLower() == "wireless controller")
                {
                    ChangeToPSInventory();
                    break;
                }

            }
        }
        else
        {
            // Mouse path: Lily moves through SynovoBigWorldMovement, animation control goes back
            // to the camera checker, and the mouse background sprites are used.
            lily.GetComponent<SynovoBigWorldMovement>().enabled = true;
            cam.ReturnAnimationControl();
            lily.GetComponent<SynovoBigWorldMovement>().animationOveride = false;
            lily.GetComponent<ControllerMovement>().enabled = false;
            background.sprite = mouseLilyInventoryBackground;
            inventory.NotesBackground = mouseLilyNotesBackground;
            inventory.SettingsBackground = mouseLilySettingsBackground;
            inventory.ItemsBackground = mouseLilyInventoryBackground;
            cursor.HideCursor = false;
        }

        lily.GetComponent<BoxCollider>().enabled = true;

        inventory.playingAsLily = true;
        // CheckState runs after playingAsLily is set, so it sees the Lily state.
        inventory.CheckState();
        cursor.ShowInventoryY(true);
        cam.Synovo = lily;
        cam.SetPlayer();
        foreach (GameObject thing in thingsToDisableWhenLilyTakesControl)
        {
            thing.SetActive(false);
        }
        foreach (GameObject thing in thingsToEnableWhenLilyTakesControl)
        {
            thing.SetActive(true);
        }
        GameProgress.current.MonsterBridgeBroke = true;
        // From here on, every method that uses player (StopControl, ReturnControl, Update's walk
        // checks) acts on Lily.
        player = lily;
        ReturnLilyControl();
    }

    /// <summary>
    /// Shows the Xbox background sprites and moves Lily onto ControllerMovement with live input,
    /// disabling the mouse-driven SynovoBigWorldMovement so the two movers do not both act.
    /// </summary>
    void ChangeToXboxInventory()
    {
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        Image background = inventoryBackground.GetComponent<Image>();
        background.sprite = xboxLilyInvetoryBackgound;
        inventory.NotesBackground = xboxLilyNotesBackground;
        inventory.SettingsBackground = xboxLilySettingsBackground;
        inventory.ItemsBackground = xboxLilyInvetoryBackgound;
        lily.GetComponent<ControllerMovement>().enabled = true;
        lily.GetComponent<ControllerMovement>().autoAnimate = false;
        lily.GetComponent<ControllerMovement>().inputFrozen = false;
        lily.GetComponent<SynovoBigWorldMovement>().enabled = false;
        cursor.HideCursor = true;
    }
    /// <summary>
    /// Same steps as ChangeToXboxInventory, using the PS sprites.
    /// </summary>
    void ChangeToPSInventory()
    {
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        Image background = inventoryBackground.GetComponent<Image>();
        background.sprite = psLilyInventoryBackground;
        inventory.NotesBackground = psLilyNotesBackground;
        inventory.SettingsBackground = psLilySettingsBackground;
        inventory.ItemsBackground = psLilyInventoryBackground;
        lily.GetComponent<ControllerMovement>().enabled = true;
        lily.GetComponent<ControllerMovement>().autoAnimate = false;
        lily.GetComponent<ControllerMovement>().inputFrozen = false;
        lily.GetComponent<SynovoBigWorldMovement>().enabled = false;
        cursor.HideCursor = true;
    }
    /// <summary>
    /// Entry from the monster. StopControl is called while player is inactive and still works on
    /// its components. The camera starts at fromCliffMonsterCameraPosition with size 124. On the
    /// first time through, three coroutines run together: the cliff animation, a camera path and a
    /// zoom. If Synovo and Lily are already reunited, FinishedFallScene jumps straight to the end
    /// state those coroutines reach.
    /// </summary>
    void DownFromTheMonster()
    {
        inventory.ClickSpot = clickCheckerFromMonster;
        monsterIdle.SetActive(true);
        shrineEntrance.SetActive(false);
        loseLilyTrigger.SetActive(true);
        firstZoomTrigger.SetActive(false);
        seeingMerrTrigger.SetActive(true);
        player.SetActive(false);
        StopControl();
        Camera.main.transform.position = fromCliffMonsterCameraPosition;
        foreach (GameObject cam in cams)
        {
            cam.GetComponent<Camera>().orthographicSize = 124;
        }
        if (GameProgress.current.SynovoAndLilyReunited == false)
        {
            StartCoroutine(PlayFromCliffScene());
            StartCoroutine(MoveToMonsterScene());
            StartCoroutine(ZoomToMonsterScene());
        }
        else
        {
            FinishedFallScene();
        }
    }

    /// <summary>
    /// Shrinks every camera at 5 units per second until the main camera reaches 90. Starting from
    /// 124, that takes about 34 / 5 = 6.8 seconds.
    /// </summary>
    IEnumerator ZoomToMonsterScene()
    {
		while (Camera.main.orthographicSize > 90) {
            foreach (GameObject cam in cams)
            {
                cam.GetComponent<Camera>().orthographicSize -= 5 * Time.deltaTime;
            }
			yield return null;
		}

    }

    /// <summary>
    /// Three eased camera legs along z: 7 s to z 131, a 9 s hold, 2 s to z 245, a 3 s hold, then 2
    /// s back to z 132, about 23 s in all. SmoothStep makes each leg start and stop slowly.
    /// elapsedTime can pass the leg length on its last frame, so each leg ends by snapping to the
    /// exact target.
    /// </summary>
    IEnumerator MoveToMonsterScene()
    {
        Vector3 camPos = new Vector3(421, 57, 131);
        float elapsedTime = 0.0f;
        Vector3 startPos = Camera.main.transform.position;
        while (elapsedTime <= 7.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   camPos, Mathf.SmoothStep(0, 1, (elapsedTime / 7f)));
            yield return null;
        }
        Camera.main.transform.position = camPos;
        yield return new WaitForSeconds(9f);
        camPos = new Vector3(421, 57, 245);
        elapsedTime = 0.0f;
        startPos = Camera.main.transform.position;
        while (elapsedTime <= 2.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   camPos, Mathf.SmoothStep(0, 1, (elapsedTime / 2f)));
            yield return null;
        }
        Camera.main.transform.position = camPos;
        yield return new WaitForSeconds(3f);
        camPos = new Vector3(421, 57, 132);
        elapsedTime = 0.0f;
        startPos = Camera.main.transform.position;
        while (elapsedTime <= 2.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   camPos, Mathf.SmoothStep(0, 1, (elapsedTime / 2f)));
            yield return null;
        }
        Camera.main.transform.position = camPos;

    }
    /// <summary>
    /// A 2-second eased pan to a fixed point, started by other code after the monster sequence.
    /// </summary>
    public IEnumerator PanDownAfterMonster()
    {
        Vector3 camPos = new Vector3(318, 57, 105);
        float elapsedTime = 0.0f;
        Vector3 startPos = Camera.main.transform.position;
        while (elapsedTime <= 2.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   camPos, Mathf.SmoothStep(0, 1, (elapsedTime / 2f)));
            yield return null;
        }
        Camera.main.transform.position = camPos;
    }

    /// <summary>
    /// End state of the fall scene. The camera position (421, 57, 132) and size 90 match where
    /// MoveToMonsterScene and ZoomToMonsterScene stop. Setting SynovoAndLilyReunited makes later
    /// entries from the monster skip the cutscene.
    /// </summary>
    public void FinishedFallScene()
    {
        GameProgress.current.SynovoAndLilyReunited = true;
        Camera.main.transform.position = new Vector3(421, 57, 132);
        foreach (GameObject cam in cams)
        {
            cam.GetComponent<Camera>().orthographicSize = 90;
        }
        cursor.SetXboxJoyStickMinAndMax(42, 220, 42, 220);
        cursor.SetXboxCursorToCentre();
        player.transform.position = new Vector3(400, -2.98f, 102.3f);
        player.SetActive(true);
        Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().updateRotation = false;
        lily.SetActive(true);
        inventory.ClickSpot = clickCheckerFromMonster;
        // Turning each agent off and on restarts it at the object's current position after the
        // teleport above. Setting endDestination to the current position keeps mouse movement from
        // walking off to an old target.
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        player.GetComponent<SynovoBigWorldMovement>().endDestination = player.transform.position;
        ReturnControl();
    }

    IEnumerator DelayAnimationSet()
    {
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator PlayFromCliffScene()
    {
        // Order of the cliff beats: Synovo idle, Lily falls 2 s later, and 0.2 s after that the
        // monster's reaction replaces its idle.
        synovoIdleAfterFall.SetActive(true);
        yield return new WaitForSeconds(2f);
        lilyFallFromCliff.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        monsterReactToLilyLand.SetActive(true);
        monsterIdle.SetActive(false);

    }
    /// <summary>
    /// Moves synovoRunOff at 60 units per second while PanBackToLily runs at the same time.
    /// MoveTowards lands exactly on the target on its last step, so the inequality loop ends.
    /// </summary>
    public IEnumerator RunSynovoOff()
    {
        Vector3 newPos = new Vector3(-239.7f, 29f, -64.87f);
        StartCoroutine(PanBackToLily());
        while (synovoRunOff.transform.position != newPos)
        {
            synovoRunOff.transform.position = Vector3.MoveTowards(synovoRunOff.transform.position, newPos, 60f * Time.deltaTime);
            yield return null;

        }
    }
    /// <summary>
    /// After a 2-second eased pan to Lily, the shrine entrance (disabled by DownFromTheMonster) is
    /// re-enabled with its Sentence pointing at Lily and using Lily's bad-combination response. The
    /// controller cursor range is then reset for this view.
    /// </summary>
    IEnumerator PanBackToLily()
    {
        Vector3 lilyCam = new Vector3(128, 57, 176f);
        float elapsedTime = 0.0f;
        Vector3 startPos = Camera.main.transform.position;
        while (elapsedTime <= 2.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   lilyCam, Mathf.SmoothStep(0, 1, (elapsedTime / 2f)));
            yield return null;
        }
        Camera.main.transform.position = lilyCam;
        shrineEntrance.GetComponent<Sentence>().Synovo = lily;
        shrineEntrance.GetComponent<Sentence>().badObjectCombinationResponse = lilyBadObjectCombo;
        shrineEntrance.SetActive(true);
        cursor.SetXboxJoyStickMinAndMax(55, 295, 55, 295);
        cursor.SetXboxCursorToCentre();
    }

    /// <summary>
    /// Restores both characters after the Merr flee sequence. The shared reaction object is hidden,
    /// Synovo and Lily are placed side by side, and ReturnControl hands input back to player.
    /// </summary>
    public void AfterMerrFlee()
    {
        if(cursor.FindIfControllerIsBeingUsed() == false)
        {
            Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
            cursor.HideCursor = false;
        }
        synovoAndLilySeeMerr.SetActive(false);
        player.transform.position = new Vector3(277.7f, -2.98f, 56.3f);
        player.SetActive(true);
        lily.transform.position = new Vector3(287.1f, -2.9f, 57.7f);
        lily.SetActive(true);
        ReturnControl();
    }

    /// <summary>
    /// Second-visit setup. The camera starts close at size 50. The agent is disabled while the
    /// player is teleported and re-enabled afterwards. For mouse play, endDestination is set to the
    /// same point so the mover stays put. The dialogue and the slow zoom coroutines then run
    /// together.
    /// </summary>
    void SecondTimeInScene()
    {
        cursor.HideCursor = true;
        StopControl();
        inventory.ClickSpot = clickCheckerEnterShrine;
        secondCameraTrigger.SetActive(false);
        merrSecondTalkingSynovo.SetActive(true);
        Camera.main.transform.position = new Vector3(-3, 57, 215);
        foreach (GameObject cam in cams)
        {
            cam.GetComponent<Camera>().orthographicSize = 50;
        }
        UnityEngine.AI.NavMeshAgent agent = player.GetComponent<UnityEngine.AI.NavMeshAgent>();
        agent.updateRotation = false;
        agent.enabled = false;
        player.transform.position = new Vector3(14, -4, 196);
        ControllerMovement move = player.GetComponent<ControllerMovement>();
        move.enabled = false;
        move.inputFrozen = true;
        if (cursor.FindIfControllerIsBeingUsed() )
        {

        }
        else
        {
            SynovoBigWorldMovement move2 = player.GetComponent<SynovoBigWorldMovement>();
            move2.endDestination = new Vector3(14, -4, 196);
        }
        
        agent.enabled = true;
        StartCoroutine(MerrSecondDialogue());
        StartCoroutine(SecondMerrCameraController());
    }
    /// <summary>
    /// Grows every camera at 0.8 units per second until the main camera reaches 70. From 50 that
    /// takes 20 / 0.8 = 25 seconds, which is shorter than MerrSecondDialogue.
    /// </summary>
    IEnumerator SecondMerrCameraController()
    {
        while (Camera.main.orthographicSize < 70)
        {
            foreach (GameObject cam in cams)
            {
                cam.GetComponent<Camera>().orthographicSize += .8f * Time.deltaTime;

            }
            yield return null;
        }
    }

    /// <summary>
    /// Hides both playable objects and shows a combined reaction object. AfterMerrFlee reverses
    /// this.
    /// </summary>
    public void SynovoAndLilyReactToMerr()
    {
        player.SetActive(false);
        lily.SetActive(false);
        synovoAndLilySeeMerr.SetActive(true);
    }

    /// <summary>
    /// Second conversation: subtitles lines[0] to lines[6], about 35 seconds in all, with Synovo's
    /// talking sprite swapped in for player whenever he speaks. Merr's clip reports its end to
    /// HitCompleteDelegate, which chains TalkingToSynovo to MerrSayFollow and then EnterShrine
    /// independently of these timers.
    /// </summary>
    IEnumerator MerrSecondDialogue()
    {
        
        foreach (GameObject barrier in barriersForMerrMeeting)
        {
            barrier.SetActive(true);
        }
        tk2dSpriteAnimator anim = merrSecondTalkingSynovo.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        anim.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(HitCompleteDelegate);
        merrSecondMusic.SetActive(true);
        speakAudio.FindAndPlay(1);
		sfx.PlayDesiredSound(2);
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        cam.ForceAnimationOnPlayer("Idle_UpLeft");
        text.text = lines[0];
        yield return new WaitForSeconds(5);
        text.text = lines[1];
        yield return new WaitForSeconds(5.9f);
        text.text = lines[2];
        yield return new WaitForSeconds(5f);
        centipede.SetActive(true);
        yield return new WaitForSeconds(1f);
        text.text = string.Empty;
        yield return new WaitForSeconds(0.5f);
        player.SetActive(false);
        synovoTalkingToMerr2.SetActive(true);
        tk2dSpriteAnimator animSynovo = synovoTalkingToMerr2.GetComponent<tk2dSpriteAnimator>();
        animSynovo.Play();
        text.text = lines[3];
        yield return new WaitForSeconds(4.5f);
        synovoTalkingToMerr2.SetActive(false);
        player.SetActive(true);
        text.text = string.Empty;
        yield return new WaitForSeconds(0.7f);
        text.text = lines[4];
        yield return new WaitForSeconds(4.4f);
        text.text = string.Empty;
        yield return new WaitForSeconds(0.4f);
        text.text = lines[5];
        player.SetActive(false);
        synovoTalkingToMerr2.SetActive(true);
        animSynovo.Play();
        yield return new WaitForSeconds(4.3f);
        synovoTalkingToMerr2.SetActive(false);
        player.SetActive(true);
        text.text = string.Empty;
        yield return new WaitForSeconds(0.6f);
        text.text = lines[6];
        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;
        // By this point SecondMerrCameraController has finished at size 70, so
        // MerrEnterShrineCamera starts from there.
        StartCoroutine(MerrEnterShrineCamera());

    }

    /// <summary>
    /// The loop runs only while both the size is under 146 and the camera has not reached its
    /// target. From size 70 at 15 per second, the size limit is hit after about 5 s. At 10 units
    /// per second the camera needs about 9.4 s for the roughly 94-unit trip from (-3, 57, 215), so
    /// the pan stops partway.
    /// </summary>
    IEnumerator MerrEnterShrineCamera()
    {
        Vector3 camPos = new Vector3(89, 57, 233);
        while(Camera.main.orthographicSize < 146 && Camera.main.transform.position != camPos)
        {
            foreach (GameObject cam in cams)
            {
                cam.GetComponent<Camera>().orthographicSize += 15 * Time.deltaTime;
            }
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, camPos, 10 * Time.deltaTime) ;
            yield return null;
        }
        inventory.ClickSpot = clickCheckerEnterShrine;
        cursor.SetXboxCursorToCentre();
    }

    /// <summary>
    /// Each frame checks up to three independent arrival flags. Each flag is cleared as soon as it
    /// fires, so its follow-up starts once.
    /// </summary>
    void Update()
    {
        if (walkingToMerr == true)
        {
            if (Vector3.Distance(player.transform.position, meetMerrPosition) < 5f)
            {
                player.transform.position = meetMerrPosition;
                walkingToMerr = false;
                 // The controller mover drove the walk with autoAnimate. Turning it off here
                 // leaves the following dialogue in control of the animation.
                 if (cursor.FindIfControllerIsBeingUsed() == true)
                {
                    ControllerMovement move1 = player.GetComponent<ControllerMovement>();
                    move1.autoAnimate = false;
                }
                FirstMerrDialogue();
            }
        }
        if (WalkingToSeeMerrRunOff == true)
        {
            if (Vector3.Distance(player.transform.position, seeMerrPosition) < 5f)
            {
                player.transform.position = seeMerrPosition;
                WalkingToSeeMerrRunOff = false;
                if (cursor.FindIfControllerIsBeingUsed() == true)
                {
                    ControllerMovement move1 = player.GetComponent<ControllerMovement>();
                    move1.autoAnimate = false;
                    move1.OverrRideAnimation("Idle_UpLeft");
                }
                StartCoroutine(MerrRunOffDialogue());
            }
        }
        if (waitingForLilyAtBridge == true)
        {
            if (Vector3.Distance(lily.transform.position, lilyBridgePosition) < 5f)
            {
                lily.SetActive(false);
                lilyBridgeReact.SetActive(true);
                waitingForLilyAtBridge = false;
            }
        }

    }

    /// <summary>
    /// Plays two voice clips with subtitles lines[7] and lines[8], then clears the subtitle about
    /// 5.4 seconds after the start.
    /// </summary>
    public IEnumerator MerrRunOffDialogue()
    {
        yield return new WaitForSeconds(1.4f);
        speakAudio.FindAndPlay(5);
        text.text = lines[7];
        yield return new WaitForSeconds(1f);
        speakAudio.FindAndPlay(6);
        text.text = lines[8];
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
    }
    /// <summary>
    /// Swaps the player for Synovo's reaction animation, then starts the timed first conversation.
    /// </summary>
    void FirstMerrDialogue()
    {
        player.SetActive(false);
        synovoReactMerr.SetActive(true);
        tk2dSpriteAnimator anim = synovoReactMerr.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        cam.ForceAnimationOnPlayer("Idle_UpLeft");
        StartCoroutine(FirstConversationTimer());
    }

    /// <summary>
    /// First conversation: Merr's reveal, music and camera pan, then subtitles lines[25], lines[9]
    /// to lines[13], and fixed strings. Speech alternates by swapping talkingSynovo and player. The
    /// full run lasts about 50 seconds before the demo or next-level branch.
    /// </summary>
    IEnumerator FirstConversationTimer()
    {
        yield return new WaitForSeconds(5f);
        speakAudio.FindAndPlay(4);
        merrFirstMeetMusic.SetActive(true);
        StartCoroutine(MerrRevealCamera());
        yield return new WaitForSeconds(2f);
        merrFirstTalkingToSynovo.SetActive(true);
        merrIdleFire.SetActive(false);
        tk2dSpriteAnimator anim = merrFirstTalkingToSynovo.GetComponent<tk2dSpriteAnimator>();
        anim.Play("SeeSynovo");
        tk2dSpriteAnimator talkingSynovoAnim = talkingSynovo.GetComponent<tk2dSpriteAnimator>();
        player.transform.position = new Vector3(83.7f, -2.9f, 134.2f);
		sfx.PlayDesiredSound (0);
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(3f);
        text.text = lines[25];
        yield return new WaitForSeconds(4f);
        text.text = lines[9];
        yield return new WaitForSeconds(6f);
        text.text = string.Empty;
        yield return new WaitForSeconds(1.5f);
        talkingSynovo.SetActive(true);
        talkingSynovoAnim.Play();
        synovoReactMerr.SetActive(false);
        text.text = lines[10];
        yield return new WaitForSeconds(2f);
        talkingSynovo.SetActive(false);
        player.SetActive(true);
        text.text = "Merr.";
        yield return new WaitForSeconds(3f);
        talkingSynovo.SetActive(true);
        talkingSynovoAnim.Play();
        player.SetActive(false);
        text.text = "Merrrrrr?";
        // Started by name so GoToDemoEnd can stop it with StopCoroutine(string). Unity's string
        // overload stops only coroutines that were started by name.
        StartCoroutine("DelayCameraZoom");
        yield return new WaitForSeconds(3f);
        talkingSynovo.SetActive(false);
        player.SetActive(true);
        text.text = lines[11];
        yield return new WaitForSeconds(2.5f);
        text.text = "...";
        yield return new WaitForSeconds(1.5f);
        talkingSynovo.SetActive(true);
        talkingSynovoAnim.Play();
        player.SetActive(false);
        text.text = lines[12];
        yield return new WaitForSeconds(4.6f);
        talkingSynovo.SetActive(false);
        player.SetActive(true);
        text.text = lines[13];
        yield return new WaitForSeconds(6.5f);
        text.text = string.Empty;
        yield return new WaitForSeconds(2f);
        if (DEMO == true)
        {
            StartCoroutine(GoToDemoEnd());
        }
        else
        {
            LoadNextLevel();
            // Setting metMerr makes the next Start in this scene take the SecondTimeInScene
            // branch.
            GameProgress.current.metMerr = true;
        }
    }

    /// <summary>
    /// Demo ending: stops the running zoom, moves to a fixed view at size 75 on the main camera
    /// only, gives input back, and loads the "Menu" scene after 20 seconds.
    /// </summary>
    IEnumerator GoToDemoEnd()
    {
        StopCoroutine("DelayCameraZoom");
        Camera.main.transform.position = new Vector3(-629, 57, 16.8f);
        Camera.main.orthographicSize = 75;
        Camera.main.GetComponent<CameraInputChecker>().enabled = true;
        cursor.HideCursor = false;
        cursor.enabled = true;
        yield return new WaitForSeconds(20f);
        Application.LoadLevel("Menu");
    }
    /// <summary>
    /// A 1-second eased pan to Merr, run alongside the conversation timer.
    /// </summary>
    IEnumerator MerrRevealCamera()
    {
        Vector3 camPos = new Vector3(30, 57, 190);
        float elapsedTime = 0.0f;
        Vector3 startPos = Camera.main.transform.position;
        while(elapsedTime <= 1.0f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos,
                   camPos, Mathf.SmoothStep(0, 1, (elapsedTime / 1f)));
            yield return null;
        }
        Camera.main.transform.position = camPos;
    }

    IEnumerator FadeTubaIn()
    {
        AudioSource clip = tubaFlutes.GetComponent<AudioSource>();
       
        yield return null;
       
        
    }

    /// <summary>
    /// Widens every camera at 3 units per second until the main camera reaches 150. It runs for as
    /// long as that takes unless GoToDemoEnd stops it.
    /// </summary>
    IEnumerator DelayCameraZoom()
    {
        while (Camera.main.orthographicSize < 150)
        {
            foreach (GameObject cam in cams)
            {
                cam.GetComponent<Camera>().orthographicSize += 3 * Time.deltaTime;
            }
           yield return null;
        }
    }

    void LoadNextLevel()
    {
        BigWorldLevelLoader loader = levelLoader.GetComponent<BigWorldLevelLoader>();
        loader.FadeOutAndLoadLevel();
    }

    /// <summary>
    /// Gives input back to whatever object player currently refers to. The controller path enables
    /// ControllerMovement only. The mouse path re-enables the cursor, the camera input checker and
    /// SynovoBigWorldMovement. Cycling the agent and resetting its path clears any destination left
    /// from the cutscene.
    /// </summary>
    public void ReturnControl()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        SynovoBigWorldMovement playerMove = player.GetComponent<SynovoBigWorldMovement>();

        ControllerMovement controllerMove = player.GetComponent<ControllerMovement>();
        controllerMove.inputFrozen = false;
        cam.UnFreezePlayer();
        cam.UnFreezePlayerInput();
        cam.ReturnAnimationControl();
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            playerMove.enabled = false;
            controllerMove.enabled = true;
        }
        else
        {
            cursor.enabled = true;
            cursor.HideCursor = false;
            cam.enabled = true;
            playerMove.enabled = true;
        }
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        // ResetPath is called only when the object is active, because the agent on an inactive
        // object is not running.
        if (player.activeSelf == true)
        {
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
        }
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
        cursor.SetXboxCursorToCentre();
    }
    /// <summary>
    /// The Lily version of ReturnControl. On the mouse path it also sets her destination to her
    /// current position, so she does not walk off. It leaves cursor visibility and controller
    /// cursor centring to the caller.
    /// </summary>
    void ReturnLilyControl()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        SynovoBigWorldMovement playerMove = lily.GetComponent<SynovoBigWorldMovement>();

        ControllerMovement controllerMove = lily.GetComponent<ControllerMovement>();
        controllerMove.inputFrozen = false;
        cam.UnFreezePlayer();
        cam.UnFreezePlayerInput();
        cam.ReturnAnimationControl();
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            playerMove.enabled = false;
            controllerMove.enabled = true;
        }
        else
        {
            cursor.enabled = true;

            cam.enabled = true;
            playerMove.enabled = true;
            cam.SetPlayerDestinationToCurrentPosition();
        }
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        if (lily.activeSelf == true)
        {
            lily.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
        }

        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
    }

    /// <summary>
    /// Freezes the current player for a cutscene. It hides the cursor, hotspots and the inventory
    /// strip, deactivates the controller cursor object, and disables both movers and the camera
    /// input checker. ReturnControl undoes each of these steps.
    /// </summary>
    public void StopControl()
    {
        cursor.HideCursor = true;
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
        cursor.HideCursor = true;
        cursor.XboxController.SetActive(false);
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();

		ControllerMovement controllerMove = player.GetComponent<ControllerMovement> ();
		controllerMove.inputFrozen = true;
		controllerMove.enabled = false;
		player.GetComponent<SynovoBigWorldMovement> ().enabled = false;
        cam.FreezePlayer();

        cam.FreezePlayerInput();

        SynovoBigWorldMovement playerMove = player.GetComponent<SynovoBigWorldMovement>();
        
        playerMove.enabled = false;

        cam.enabled = false;
    }
   
    /// <summary>
    /// Starts the scripted walk to meetMerrPosition, either through ControllerMovement with input
    /// frozen or through the camera checker's click destination. It then hides the UI and sets
    /// walkingToMerr, so Update can start the dialogue on arrival.
    /// </summary>
    public void MeetMerr()
    {
        
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            ControllerMovement move1 = player.GetComponent<ControllerMovement>();
            move1.inputFrozen = true;
            move1.autoAnimate = true;
            move1.SetCustomDestination(meetMerrPosition);
        }
        else
        {
            cam.SetPlayerDestination(meetMerrPosition);
        }
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
        cursor.enabled = false;
        walkingToMerr = true;
        
    }
    /// <summary>
    /// Orders a walk to seeMerrPosition with a forced Walk_UpLeft animation, then calls
    /// StopControl.
    /// </summary>
    public void SeeMerrLeavingShrine()
    {
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        if (cursor.FindIfControllerIsBeingUsed() == true)
        {
            ControllerMovement move1 = player.GetComponent<ControllerMovement>();
            move1.autoAnimate = false;
            move1.OverrRideAnimation("Walk_UpLeft");
            move1.SetCustomDestination(seeMerrPosition);
        }
        else
        {
            cam.SetPlayerDestination(seeMerrPosition);
            cam.AnimationOveride();
            cam.ForceAnimationOnPlayer("Walk_UpLeft");
        }
        StopControl();
       
    }

    /// <summary>
    /// Reunion dialogue: subtitles lines[14] to lines[21] with one voice clip and one sound,
    /// cleared after about 25 seconds.
    /// </summary>
    public IEnumerator SynovoAndLilyReuinited()
    {
        yield return new WaitForSeconds(3f);
        speakAudio.FindAndPlay(0);
        text.text = lines[14];
        yield return new WaitForSeconds(2.6f);
        text.text = lines[15];
        yield return new WaitForSeconds(2.5f);
        text.text = lines[16];
        yield return new WaitForSeconds(2f);
        text.text = lines[17];
        yield return new WaitForSeconds(1f);
        text.text = "....";
        yield return new WaitForSeconds(2.5f);
		sfx.PlayDesiredSound (5);
        yield return new WaitForSeconds(3f);
        text.text = lines[18];
        yield return new WaitForSeconds(1.6f);
        text.text = lines[19];
        yield return new WaitForSeconds(2.7f);
        text.text = lines[20];
        yield return new WaitForSeconds(2.5f);
        text.text = lines[21];
        yield return new WaitForSeconds(2.4f);
        text.text = string.Empty;
    }

    /// <summary>
    /// Swaps the portal for the squeeze animation object.
    /// </summary>
    public void OpenPortal()
    {
        monsterSqueeze.SetActive(true);
        portal.SetActive(false);
    }

    /// <summary>
    /// Fades out to the same level as GoToEndCutScene, but with no wait and no achievement.
    /// </summary>
    public void Squeeze()
    {
          BigWorldLevelLoader loader = EndSceneLoader.GetComponent<BigWorldLevelLoader>();
        loader.FadeOutAndLoadLevel();
    }

    /// <summary>
    /// Completion callback for tk2d clips, matched on the clip name. Any other name does nothing.
    /// Each chained case shows the next object, plays it and attaches this same method again, so
    /// its end comes back here: TalkingToSynovo leads to MerrSayFollow, and MerrSayFollow leads to
    /// EnterShrine.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {

        switch (clipId.name)
        {
            case "Twiggy_GettingOnPipe":
                lilyAndSynovoJumpDown.SetActive(false);
                player.transform.position = new Vector3(429, -2.9f, 103);
                player.SetActive(true);
                lilyCheckingBugsy.SetActive(true);
                ReturnControl();
                break;
            case "SeeSynovo":
                LoadNextLevel();
                break;
            case "TalkingToSynovo":
                merrSecondTalkingSynovo.SetActive(false);
                merrSayingFollow.SetActive(true);
                tk2dSpriteAnimator anim = merrSayingFollow.GetComponent<tk2dSpriteAnimator>();
                anim.Play();
                anim.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(HitCompleteDelegate);
                break;
            case "MerrSayFollow":
                merrSayingFollow.SetActive(false);
                merrRunningInside.SetActive(true);
                tk2dSpriteAnimator anim2 = merrRunningInside.GetComponent<tk2dSpriteAnimator>();
                anim2.Play();
                anim2.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(HitCompleteDelegate);
                break;
            // End of the chain. Merr is gone, the shrine and eyes objects appear, and control
            // returns. This case tests cursor.UsingXboxController rather than
            // FindIfControllerIsBeingUsed. For mouse play the destination is cleared so the player
            // stays in place.
            case "EnterShrine":
                merrRunningInside.SetActive(false);
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
                if (cursor.UsingXboxController == false)
                {
                    cam.SetPlayerDestinationToCurrentPosition();
                }
                enterShrine.SetActive(true);
                eyesAppear.SetActive(true);
                cursor.SetXboxJoyStickMinAndMax(80, 370, 80, 370);
                ReturnControl();
                cursor.SetXboxCursorToCentre();
                
                break;
        }
    }

}
