/*
 * Sets up the house scene on load from the saved story state in GameProgress.current. Start caches
 * components, and SetUpComponents then picks an entry path from the previous level and shows,
 * hides or rewires props to match progress. The entry paths are from the bedroom, from the back
 * garden with or without the puzzle box, from Arthur's room and from the front garden. Each sets
 * the player position and, as it needs, the camera framing, cursor offsets and the click spot the
 * inventory uses. Some freeze input while dialogue or an animation plays, and timed coroutines
 * later hand control back through ReturnControl, which switches between controller and
 * mouse-driven movement.
 */
using System.Collections;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HouseSceneManager : MonoBehaviour
{
    private CameraFollow myCamera;

    private GameData data;

    public GameObject myPlayer;

    private SynovoBigWorldMovement player;

    /// <summary>
    /// Player spawn points, one for each entry path, chosen in UseDataToSetPosition from
    /// GameProgress.current.lastLevel.
    /// </summary>
    public Vector3 fromBackGardenPlayerPosition;

    public Vector3 fromFrontGardenPlayerPosition;

    public Vector3 fromArthursRoomPlayerPosition;

    public Vector3 fromBedroomPlayerPosition;

    /// <summary>
    /// Activated only on the bedroom entry, together with the climb-down animation.
    /// </summary>
    public GameObject fromBedroomZoom;

    /// <summary>
    /// Assigned as the inventory's ClickSpot: the small one on the bedroom, Arthur's room and
    /// front-garden entries, the big one on both back-garden entries.
    /// </summary>
    public GameObject clickCheckerSmall;

    public GameObject clickCheckerBig;

    public GameObject stool;

    public GameObject dougal;

    /// <summary>
    /// Active only while the puzzle for Lily has been neither picked up nor given, and turned off
    /// once it has.
    /// </summary>
    public GameObject dougalClickDescribe;

    public GameObject dougalMaskWaiter;

    public GameObject textDisplayBox;

    public GameObject[] objectiveList;

    public GameObject jug;

    /// <summary>
    /// Every camera here gets orthographic size 72 in SetCameraToZoomedIn.
    /// </summary>
    public GameObject[] cameras;

    /// <summary>
    /// Deactivated on the bedroom, Arthur's room and front-garden entries; the back-garden entries
    /// leave them as the scene has them.
    /// </summary>
    public GameObject[] cameraBumpers;

    /// <summary>
    /// The back-garden entries turn this off and turn cameraZoomIn on; the other entries leave both
    /// untouched.
    /// </summary>
    public GameObject cameraZoomOut;

    public GameObject cameraZoomIn;

    public GameObject pCamera1;

    public GameObject pCamera2;

    public GameObject cameraText;

    public GameObject ladder;

    public GameObject ladderWithPuzzleBoxBeforeLilyWoke;

    public GameObject ladderAfterLilyAwoke;

    public GameObject inventoryManager;

    public GameObject LilyWaitingOnPuzzle;

    public GameObject washingLineDesriber;

    public GameObject washingLineImage;

    /// <summary>
    /// Turned off when entering from the bedroom, while the climb-down plays.
    /// </summary>
    public GameObject[] controllerInputSpots;

    public GameObject sfxManager;

    private SFXManager sfx;

    public Sprite washingLineWithoutDress;

    private Text text;

    public GameObject xboxController;

    public int cursorMaxHeight;

    public int cursorMinHeight;

    public int inputMaxHeight;

    public int inputMinHeight;

    public int xboxControllerOffSetX;

    public int xboxControllerOffSetY;

    public int xboxControllerTextOffSetX;

    public int xboxControllerTextOffSetY;

    public GameObject dialogueAudio;

    private DialogueAudio speakAudio;

    public GameObject climbDownAnimation;

    private CursorManager cursor;

    public GameObject picture;

    public GameObject musicHolder;

    public GameObject musicHolderBells;

    /// <summary>
    /// Its WalkOverAnimateAndSpeak gives the spot the player walks to when arriving from Arthur's
    /// room with water in the machine but the jug not yet back on the table.
    /// </summary>
    public GameObject jugPlaceWalkOver;

    public GameObject jugOnTableFinished;

    private LanguageManager checkLanguage;

    public GameObject[] hotSpotsToShrink;

    public int fromBackGardenCursorSpeed;

    /// <summary>
    /// Injected by Zenject; only CurrentLanguage is read, to pick which localized line to show.
    /// </summary>
    [Inject]
    public GameSettings Settings { get; private set; }

    /// <summary>
    /// Caches the sound, cursor, language and dialogue components that the entry paths use, and
    /// hides the system pointer. SetUpComponents has to run last, because the entry methods it
    /// triggers read these fields.
    /// </summary>
    private void Start()
    {
        sfx = sfxManager.GetComponent<SFXManager>();
        cursor = Camera.main.GetComponent<CursorManager>();
        checkLanguage = textDisplayBox.GetComponent<LanguageManager>();
        // Stops the NavMeshAgent from rotating the player's transform as it moves.
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().updateRotation = false;
        Cursor.visible = false;
        speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
        SetUpComponents();
    }

    private void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// player and text are cached first because the entry paths write to them. The player is placed
    /// before the progress-based prop setup runs.
    /// </summary>
    private void SetUpComponents()
    {
        player = myPlayer.GetComponent<SynovoBigWorldMovement>();
        text = textDisplayBox.GetComponent<Text>();
        UseDataToSetPosition();
        SetUpSceneBasedOnProgress();
    }

    /// <summary>
    /// Started by every entry path. The 0.01 s wait resumes in a later frame, and only then is the
    /// parallax camera's root pinned to a fixed position.
    /// </summary>
    private IEnumerator DelaySetOffSets()
    {
        yield return new WaitForSeconds(0.01f);
        tk2dParallaxCamera parallaxCamera = Camera.main.GetComponent<tk2dParallaxCamera>();
        parallaxCamera.rootPosition = new Vector3(154.95f, 100f, -43.24f);
    }

    /// <summary>
    /// The checks are independent and run in order, so several can apply at once. For example, with
    /// hasPuzzleForLily set and givenPuzzleForLily clear, the first puzzle block wakes Dougal and
    /// hides the music holder. The next swaps in the bells holder unless the valve key is held, and
    /// unless Lily is already waiting the ladder is replaced by the puzzle-box ladder.
    /// </summary>
    private void SetUpSceneBasedOnProgress()
    {
        // The stool leaves the scene once it is held or has been used on the shelves.
        if (GameProgress.current.hasStool || GameProgress.current.stoolUsedOnShelves)
        {
            stool.SetActive(false);
        }
        // Enables the stool's pickup once the shelves are broken; this does not reactivate a stool
        // that the check above hid.
        if (GameProgress.current.brokeShelves)
        {
            ItemPickUp stoolPickUp = stool.GetComponent<ItemPickUp>();
            stoolPickUp.enabled = true;
        }
        // The jug is hidden while it is held empty or full, or while it sits in the machine or the
        // pump.
        if (GameProgress.current.hasEmptyJug || GameProgress.current.hasWater || GameProgress.current.arthurMachineHasWater || GameProgress.current.pumpHasWaterJug)
        {
            jug.SetActive(false);
        }
        if (GameProgress.current.jugBackOnTable)
        {
            jugOnTableFinished.SetActive(true);
        }
        if (GameProgress.current.hasPuzzleForLily && !GameProgress.current.givenPuzzleForLily)
        {
            musicHolder.SetActive(false);
            Dougal sleepingDougal = dougal.GetComponent<Dougal>();
            sleepingDougal.WakeUp();
            dougalClickDescribe.SetActive(false);
            dougalMaskWaiter.SetActive(true);
        }
        // Bells replace the music holder from the moment the puzzle is picked up until the valve
        // key is held.
        if ((GameProgress.current.hasPuzzleForLily || GameProgress.current.givenPuzzleForLily) & !GameProgress.current.hasValveKeyForMachine)
        {
            musicHolder.SetActive(false);
            musicHolderBells.SetActive(true);
        }
        if (!GameProgress.current.hasPuzzleForLily && !GameProgress.current.givenPuzzleForLily)
        {
            dougalClickDescribe.SetActive(true);
        }
        // Before Lily is waiting for the puzzle, the plain ladder is swapped for the one carrying
        // the puzzle box.
        if (GameProgress.current.hasPuzzleForLily && !GameProgress.current.LilyWaitingForPuzzle && !GameProgress.current.givenPuzzleForLily)
        {
            ladder.SetActive(false);
            ladderWithPuzzleBoxBeforeLilyWoke.SetActive(true);
        }
        if (GameProgress.current.LilyWaitingForPuzzle)
        {
            LilyWaitingOnPuzzle.SetActive(true);
            dougal.GetComponent<Dougal>().washingLineChange();
            ladderAfterLilyAwoke.SetActive(true);
            ladder.SetActive(false);
        }
        // Once the puzzle is given or the valve key is held, the mask waiter is activated but its
        // animation's renderer is switched off. Lily's sentence is rewritten in every language as
        // a single 4.6 s line with an empty second line, and TranslateText then applies the
        // current language.
        if (GameProgress.current.givenPuzzleForLily || GameProgress.current.hasValveKeyForMachine)
        {
            dougal.GetComponent<Dougal>().washingLineChange();
            LilyWaitingOnPuzzle.SetActive(true);
            dougalMaskWaiter.SetActive(true);
            Dougal maskWaiter = dougalMaskWaiter.GetComponent<Dougal>();
            maskWaiter.myAnimation.GetComponent<Renderer>().enabled = false;
            dougalClickDescribe.SetActive(false);
            Sentence lilySentence = LilyWaitingOnPuzzle.GetComponent<Sentence>();
            lilySentence.notAvailable = false;
            lilySentence.line1 = "Lily wasn’t quite awake yet, which meant there was still time to do a little more snooping around.";
            lilySentence.englishLine1 = "Lily wasn’t quite awake yet, which meant there was still time to do a little more snooping around.";
            lilySentence.spanishLine1 = "Lily todavía no estaba del todo despierta, lo que significaba que todavía había tiempo para fisgonear un poco más.";
            lilySentence.frenchLine1 = "Lily n'était pas encore complètement réveillée. J'avais donc encore le temps de fureter un peu.";
            lilySentence.germanLine1 = "Lily war noch nicht wach, es war also noch Zeit, ein bisschen herumzuschnüffeln.";
            lilySentence.russianLine1 = "Лили еще не до конца проснулась, а значит, у меня было немного времени, чтобы осмотреться.";
            lilySentence.portugueseLine1 = "Lily ainda não estava bem acordada, o que significava que ainda havia tempo para dar uma vasculhadinha.";
            lilySentence.line1Timer = 4.6f;
            lilySentence.line2 = string.Empty;
            lilySentence.line2Timer = 0f;
            lilySentence.normalLineNumber = 10;
            lilySentence.TranslateText();
        }
    }

    /// <summary>
    /// Creates a fresh GameProgress when none exists, so this switch and SetUpSceneBasedOnProgress
    /// always have state to read. Several keys share a path: an empty lastLevel, "HouseBreakfast"
    /// and "OpeningAnimation" all use FromBedroom, "House" uses FromArthursRoom and "Menu" uses
    /// FromFrontGarden. A value matching no case runs no entry method, so the player stays where
    /// the scene placed it.
    /// </summary>
    private void UseDataToSetPosition()
    {
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }
        switch (GameProgress.current.lastLevel)
        {
            case "Bedroom":
                FromBedroom();
                break;
            case "ArthursRoom":
                FromArthursRoom();
                break;
            case "BackGarden":
                // Arriving from the back garden with the puzzle box before Lily waits for it plays
                // the scripted arrival; any other back-garden arrival takes the normal entry.
                if (GameProgress.current.hasPuzzleForLily && !GameProgress.current.LilyWaitingForPuzzle)
                {
                    FromBackGardenWithPuzzleBox();
                }
                else
                {
                    FromBackGarden();
                }
                break;
            case "FrontGarden":
                FromFrontGarden();
                break;
            case "":
                FromBedroom();
                break;
            case "HouseBreakfast":
                FromBedroom();
                break;
            case "House":
                FromArthursRoom();
                break;
            case "Menu":
                FromFrontGarden();
                break;
            case "OpeningAnimation":
                FromBedroom();
                break;
        }
    }

    /// <summary>
    /// Freezes the agent, the camera input checker, controller and mouse movement, and hides the
    /// cursor and inventory. It then shows the first localized line with a dialogue clip, and after
    /// 5 s TextGoBlankAndFree frees the player. The rest applies the same wide framing, cursor
    /// bounds and big click spot as FromBackGarden.
    /// </summary>
    private void FromBackGardenWithPuzzleBox()
    {
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        CameraInputChecker cameraInputChecker = Camera.main.GetComponent<CameraInputChecker>();
        cameraInputChecker.enabled = false;
        cursor.HideInventoryY(true);
        cursor.HideCursor = true;
        ControllerMovement controllerMovement = myPlayer.GetComponent<ControllerMovement>();
        controllerMovement.inputFrozen = true;
        player.inputFrozen = true;
        cameraInputChecker.SetPlayerDestinationToCurrentPosition();
        cameraInputChecker.ForceAnimationOnPlayer("Settle_DownLeft");

        // If the current language has no branch here, the text keeps whatever it already held.
        if (Settings.CurrentLanguage == Language.English)
        {
            text.text = checkLanguage.englishLines[0];
        }
        else if (Settings.CurrentLanguage == Language.Spanish)
        {
            text.text = checkLanguage.spanishLines[0];
        }
        else if (Settings.CurrentLanguage == Language.French)
        {
            text.text = checkLanguage.frenchLines[0];
        }
        else if (Settings.CurrentLanguage == Language.German)
        {
            text.text = checkLanguage.germanLines[0];
        }
        else if (Settings.CurrentLanguage == Language.Portuguese)
        {
            text.text = checkLanguage.portugueseLines[0];
        }
        else if (Settings.CurrentLanguage == Language.Russian)
        {
            text.text = checkLanguage.russianLines[0];
        }

        speakAudio.FindAndPlay(18);
        StartCoroutine(TextGoBlankAndFree());
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Settle_DownLeft");
        StartCoroutine(DelaySetOffSets());
        // Wide framing: the main, parallax and text cameras all get orthographic size 168, and the
        // main camera moves to a fixed position.
        Camera.main.orthographicSize = 168f;
        Camera.main.transform.position = new Vector3(152f, 100f, 1f);
        pCamera1.GetComponent<Camera>().orthographicSize = 168f;
        cameraText.GetComponent<Camera>().orthographicSize = 168f;
        pCamera2.GetComponent<Camera>().orthographicSize = 168f;
        // Joystick cursor bounds and offsets matched to the 168 framing; FromBackGarden sets the
        // same values.
        cursor.SetXboxJoyStickMinAndMax(-166, 169, -166, 169);
        cursor.cursorOffSetx = 35;
        cursor.cursorOffSety = 42;
        cursor.cursorTextOffsetx = 35;
        cursor.cursorTextOffsety = 15;
        myPlayer.transform.position = fromBackGardenPlayerPosition;
        GameObject gameDataObject = GameObject.FindGameObjectWithTag("GameData");
        GameData gameData = gameDataObject.GetComponent<GameData>();
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.ClickSpot = clickCheckerBig;
        cameraZoomOut.SetActive(false);
        cameraZoomIn.SetActive(true);
    }

    /// <summary>
    /// Runs 5 s after the scripted back-garden arrival. It sets the movement end point to where the
    /// player stands, turns the agent back on, returns control and clears the text.
    /// </summary>
    private IEnumerator TextGoBlankAndFree()
    {
        yield return new WaitForSeconds(5f);
        myPlayer.GetComponent<SynovoBigWorldMovement>().endDestination = myPlayer.transform.position;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        ReturnControl();
        text.text = string.Empty;
    }

    /// <summary>
    /// The player object is hidden and the climb-down animation plays in its place. All input is
    /// frozen, the cursor and inventory are hidden and the camera stops following. After the first
    /// localized line, a sound and a dialogue clip, OpeningLines carries the sequence on.
    /// </summary>
    private void FromBedroom()
    {
        foreach (GameObject spot in controllerInputSpots)
        {
            spot.SetActive(false);
        }
        myPlayer.SetActive(false);
        climbDownAnimation.SetActive(true);
        StartCoroutine(DelaySetOffSets());
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        CameraInputChecker cameraInputChecker = Camera.main.GetComponent<CameraInputChecker>();
        cameraInputChecker.enabled = false;
        ControllerMovement controllerMovement = cameraInputChecker.Synovo.GetComponent<ControllerMovement>();
        controllerMovement.enabled = false;
        controllerMovement.inputFrozen = true;
        cursor.HideInventoryY(true);
        cursor.talking = true;
        cursor.HideCursor = true;
        myPlayer.transform.position = fromBedroomPlayerPosition;
        player.inputFrozen = true;
        player.animationOveride = true;
        // Fills the animator reference from the animation object if it is still unset or destroyed
        // at this point.
        if (!player.anim)
        {
            player.anim = player.myAnimationObject.GetComponent<tk2dSpriteAnimator>();
        }
        sfx.PlayDesiredSound(3);
        fromBedroomZoom.SetActive(true);
        SetCameraNotToFollow();

        if (Settings.CurrentLanguage == Language.English)
        {
            text.text = checkLanguage.englishLines[1];
        }
        else if (Settings.CurrentLanguage == Language.Spanish)
        {
            text.text = checkLanguage.spanishLines[1];
        }
        else if (Settings.CurrentLanguage == Language.French)
        {
            text.text = checkLanguage.frenchLines[1];
        }
        else if (Settings.CurrentLanguage == Language.German)
        {
            text.text = checkLanguage.germanLines[1];
        }
        else if (Settings.CurrentLanguage == Language.Portuguese)
        {
            text.text = checkLanguage.portugueseLines[1];
        }
        else if (Settings.CurrentLanguage == Language.Russian)
        {
            text.text = checkLanguage.russianLines[1];
        }

        speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
        speakAudio.FindAndPlay(4);
        StartCoroutine(OpeningLines());
        foreach (GameObject bumper in cameraBumpers)
        {
            bumper.SetActive(false);
        }
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.ClickSpot = clickCheckerSmall;
    }

    /// <summary>
    /// Hides the controller prompt, then shows two more lines for 3 s and 4.5 s and blanks the text
    /// 3 s later, 10.5 s after the start. It then re-enables the agent and returns control. These
    /// two lines come from checkLanguage.lines whatever Settings.CurrentLanguage is.
    /// </summary>
    private IEnumerator OpeningLines()
    {
        xboxController.SetActive(false);
        yield return new WaitForSeconds(3f);
        text.text = checkLanguage.lines[2];
        yield return new WaitForSeconds(4.5f);
        text.text = checkLanguage.lines[3];
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        CameraInputChecker cameraInputChecker = Camera.main.GetComponent<CameraInputChecker>();
        cursor.talking = false;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        ReturnControl();
    }

    /// <summary>
    /// Fixed zoomed-in framing with the small click spot. If the machine has water but the jug is
    /// not back on the table, input and hot spots are frozen and DelayWalkToJugPlace takes over.
    /// Otherwise, with mouse input, the player's destination is set to its current spot.
    /// DelayNavReset runs in either case.
    /// </summary>
    private void FromArthursRoom()
    {
        StartCoroutine(DelaySetOffSets());
        myPlayer.transform.position = fromArthursRoomPlayerPosition;
        GameObject gameDataObject = GameObject.FindGameObjectWithTag("GameData");
        GameData gameData = gameDataObject.GetComponent<GameData>();
        SetCameraToZoomedIn();
        SetCameraNotToFollow();
        foreach (GameObject bumper in cameraBumpers)
        {
            bumper.SetActive(false);
        }
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.ClickSpot = clickCheckerSmall;
        if (GameProgress.current.arthurMachineHasWater & !GameProgress.current.jugBackOnTable)
        {
            myPlayer.GetComponent<ControllerMovement>().inputFrozen = true;
            myPlayer.GetComponent<ControllerMovement>().enabled = false;
            myPlayer.GetComponent<SynovoBigWorldMovement>().inputFrozen = true;
            Camera.main.GetComponent<CameraInputChecker>().enabled = false;
            myPlayer.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_DownLeft");
            cursor.HideInventoryY(true);
            cursor.HideHotSpots();
            cursor.HideCursor = true;
            StartCoroutine(DelayWalkToJugPlace());
        }
        else if (!cursor.FindIfControllerIsBeingUsed())
        {
            Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        }
        StartCoroutine(DelayNavReset());
    }

    /// <summary>
    /// At 0.1 s it toggles the agent off and on and clears its path, well before
    /// DelayWalkToJugPlace sets a new target at 1.2 s.
    /// </summary>
    private IEnumerator DelayNavReset()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
    }

    /// <summary>
    /// The 1.2 s wait puts this after DelayNavReset, so the path to desiredPlayerLocation is not
    /// cleared. ClickedOn is then called on the same jug spot.
    /// </summary>
    private IEnumerator DelayWalkToJugPlace()
    {
        yield return new WaitForSeconds(1.2f);
        myPlayer.GetComponent<SynovoBigWorldMovement>().SetDistinationWithoutRay(jugPlaceWalkOver.GetComponent<WalkOverAnimateAndSpeak>().desiredPlayerLocation);
        jugPlaceWalkOver.GetComponent<WalkOverAnimateAndSpeak>().ClickedOn();
    }

    /// <summary>
    /// Same wide framing as the puzzle-box arrival, but without freezing anything. The agent is
    /// toggled off and on after the player moves. With a controller, ControllerMovement takes over
    /// with its destination at the current spot; otherwise the mouse-driven movement script is
    /// enabled.
    /// </summary>
    private void FromBackGarden()
    {
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Settle_DownLeft");
        StartCoroutine(DelaySetOffSets());
        Camera.main.orthographicSize = 168f;
        Camera.main.transform.position = new Vector3(152f, 100f, 1f);
        pCamera1.GetComponent<Camera>().orthographicSize = 168f;
        pCamera2.GetComponent<Camera>().orthographicSize = 168f;
        cameraText.GetComponent<Camera>().orthographicSize = 168f;
        myPlayer.transform.position = fromBackGardenPlayerPosition;
        GameObject gameDataObject = GameObject.FindGameObjectWithTag("GameData");
        GameData gameData = gameDataObject.GetComponent<GameData>();
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement controllerMovement = myPlayer.GetComponent<ControllerMovement>();
            controllerMovement.enabled = true;
            controllerMovement.destination = myPlayer.transform.position;
            myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = false;
        }
        else
        {
            myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = true;
            Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        }
        cursor.SetXboxJoyStickMinAndMax(-166, 169, -166, 169);
        cursor.cursorOffSetx = 35;
        cursor.cursorOffSety = 42;
        cursor.cursorTextOffsetx = 35;
        cursor.cursorTextOffsety = 15;
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.ClickSpot = clickCheckerBig;
        cameraZoomOut.SetActive(false);
        cameraZoomIn.SetActive(true);
    }

    /// <summary>
    /// Places the player, gives the movement script the spawn point as its end destination and
    /// re-enables the cursor. Then it applies the fixed zoomed-in framing and the small click spot.
    /// </summary>
    private void FromFrontGarden()
    {
        StartCoroutine(DelaySetOffSets());
        myPlayer.transform.position = fromFrontGardenPlayerPosition;
        cursor.enabled = true;
        GameObject gameDataObject = GameObject.FindGameObjectWithTag("GameData");
        GameData gameData = gameDataObject.GetComponent<GameData>();
        bool controllerInputs = gameData.GetControllerInputs();
        myPlayer.GetComponent<SynovoBigWorldMovement>().endDestination = fromFrontGardenPlayerPosition;
        SetCameraToZoomedIn();
        SetCameraNotToFollow();
        foreach (GameObject bumper in cameraBumpers)
        {
            bumper.SetActive(false);
        }
        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        inventory.ClickSpot = clickCheckerSmall;
    }

    /// <summary>
    /// Size 72 against the wide framing's 168: an orthographic size is half the view height, so 144
    /// world units of height are shown instead of 336.
    /// </summary>
    private void SetCameraToZoomedIn()
    {
        Camera.main.transform.position = new Vector3(72f, 100f, -27.6f);
        foreach (GameObject cameraObject in cameras)
        {
            cameraObject.GetComponent<Camera>().orthographicSize = 72f;
        }
    }

    private void SetCameraToFollow()
    {
        CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
        cameraFollow.followTarget = true;
    }

    /// <summary>
    /// Clears followTarget on the main camera's CameraFollow; the bedroom, Arthur's room and
    /// front-garden entries call it.
    /// </summary>
    private void SetCameraNotToFollow()
    {
        CameraFollow cameraFollow = Camera.main.GetComponent<CameraFollow>();
        cameraFollow.followTarget = false;
    }

    private void SetObjectiveList()
    {
        if (!GameProgress.current.hasWater)
        {
            for (int i = 0; i < objectiveList.Length; i++)
            {
            }
        }
    }

    private void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "ClimbDownLadder":
                break;
        }
    }

    /// <summary>
    /// Hides hot spots and moves the main camera to a fixed view. Three seconds later
    /// ReturnFromPicture moves it back to the wide position, resets the picture's used flag and
    /// returns control.
    /// </summary>
    public void GoToPicture()
    {
        cursor.HideHotSpots();
        Camera.main.transform.position = new Vector3(60f, 100f, -414f);
        StartCoroutine(ReturnFromPicture());
    }

    private IEnumerator ReturnFromPicture()
    {
        yield return new WaitForSeconds(3f);
        Camera.main.transform.position = new Vector3(152f, 100f, 1f);
        picture.GetComponent<WalkOverAnimateAndSpeak>().used = false;
        ReturnControl();
    }

    /// <summary>
    /// Restores input for whichever method is active. With a controller, ControllerMovement takes
    /// over, the mouse-driven script and the CursorManager are disabled, and the agent is toggled
    /// off and on. A disabled CursorManager makes HoverHotSpot hide every hot spot. With a mouse,
    /// the camera input checker unfreezes the player and is re-enabled.
    /// </summary>
    private void ReturnControl()
    {
        CameraInputChecker cameraInputChecker = Camera.main.GetComponent<CameraInputChecker>();
        ControllerMovement controllerMovement = myPlayer.GetComponent<ControllerMovement>();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            controllerMovement.enabled = true;
            myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = false;
            myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            cursor.enabled = false;
            cursor.HideCursor = true;
        }
        else
        {
            cameraInputChecker.UnFreezePlayer();
            cameraInputChecker.UnFreezePlayerInput();
            cameraInputChecker.enabled = true;
            cursor.talking = false;
        }
        // Both branches then return animation control, unfreeze controller input, show the cursor
        // and inventory, and show hot spots only for the mouse.
        cameraInputChecker.ReturnAnimationControl();
        controllerMovement.inputFrozen = false;
        cursor.HideCursor = false;
        cursor.ShowInventoryY(true);
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            cursor.ShowHotSpots();
        }
    }
}
