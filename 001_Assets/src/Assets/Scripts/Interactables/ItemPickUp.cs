/*
 * Drives one clickable world object through the player's walk-up, the interaction, optional spoken
 * lines and the item being added to the inventory. Once ClickedOn sets clickedOn, Update checks
 * the player's distance to desiredPlayerLocation every frame. Within 20 units the walk is locked
 * in, and within 5 the player is frozen and the sequence starts. The sequence is: lines before
 * pickup (SpeakBeforePickUp, NextLineTimer, NextLine), then PlayAnimation, whose completion
 * callback calls PickUp. PickUp sets progress flags, fills an inventory slot, and then either
 * speaks the lines after pickup or calls FreePlayer to hand control back. Localised text is copied
 * into the active line fields on start and on every language-change message, which also resets the
 * line counters.
 */
using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Implements IMessageSubscriber so Hub.MessageBus can deliver language changes. Most public fields
/// are scene wiring set in the Inspector. The clickedOn, tooLateToCancel, interactedWith and
/// pickedUp flags form the per-interaction state that FreePlayer resets.
/// </summary>
public class ItemPickUp : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Set by ClickedOn, and cleared by a click on another object, by SpeakBeforePickUp and by
    /// FreePlayer. While it is true, Update checks clicks and the player's distance every frame.
    /// </summary>
    public bool clickedOn = false;
    /// <summary>
    /// Becomes true once the player is within 20 units of desiredPlayerLocation. After that,
    /// CheckPlayerClicks no longer cancels the approach when another object is clicked.
    /// </summary>
    public bool tooLateToCancel = false;
    public GameObject myPlayer;
    /// <summary>
    /// World position the player walks to and is snapped onto when the interaction starts. Both
    /// distance thresholds in Update measure against it.
    /// </summary>
    public Vector3 desiredPlayerLocation;
    /// <summary>
    /// Clip name played on the player's own animator. An empty string together with a null
    /// newAnimationGameobject means the item is picked up with no animation.
    /// </summary>
    public string InteractionAnimationToPlay;
    RaycastHit hit;
    GameData data;
    public GameObject inventoryManager;
    public GameObject dialogueHolder;
    DialogueAudio speakAudio;
    /// <summary>
    /// Index passed to DialogueAudio.FindAndPlay. Every call is guarded by talkedAlready, so the
    /// audio plays at most once per object.
    /// </summary>
    public int lineNumber;
    /// <summary>
    /// Chooses the progress flags set in PickUp and is the name handed to
    /// InventoryManager.FindAFreeSlot. The switch compares exact strings, so a name matching no
    /// case still gets a slot but sets no flag.
    /// </summary>
    public string ItemName;
    public bool speakBeforePickUp;
    public bool speakAfterPickUp;

    public bool speakOnTimer;
    public float speakTimerDelay;
    /// <summary>
    /// These timed-line fields and the before/after line fields hold the active-language text.
    /// TranslateText overwrites them from the per-language fields, so values typed into them
    /// directly do not survive Start.
    /// </summary>
    public string line1OnTimer;
    public string englishLine1OnTimer;
    public string spanishLine1OnTimer;
    public string frenchLine1OnTimer;
    public string germanLine1OnTimer;
    public string russianLine1OnTimer;
    public string portugueseLine1OnTimer;
    /// <summary>
    /// Seconds this timed line stays on screen in DelayText; the same applies to the other two line
    /// timers.
    /// </summary>
    public float line1OnTimerTimer;
    public string line2OnTimer;
    public string englishLine2OnTimer;
    public string spanishLine2OnTimer;
    public string frenchLine2OnTimer;
    public string germanLine2OnTimer;
    public string russianLine2OnTimer;
    public string portugueseLine2OnTimer;
    public float line2OnTimerTimer;
    public string line3OnTimer;
    public string englishLine3OnTimer;
    public string spanishLine3OnTimer;
    public string frenchLine3OnTimer;
    public string germanLine3OnTimer;
    public string russianLine3OnTimer;
    public string portugueseLine3OnTimer;
    public float line3OnTimerTimer;

    /// <summary>
    /// SetUp counts a line toward the before or after total only when it differs from the empty
    /// string. A null value still counts.
    /// </summary>
    public string lineBefore1;
    public string englishLineBefore1;
    public string spanishLineBefore1;
    public string frenchLineBefore1;
    public string germanLineBefore1;
    public string russianLineBefore1;
    public string portugueseLineBefore1;
    public float lineBefore1Timer;
    public string lineBefore2;
    public string englishLineBefore2;
    public string spanishLineBefore2;
    public string frenchLineBefore2;
    public string germanLineBefore2;
    public string russianLineBefore2;
    public string portugueseLineBefore2;
    public float lineBefore2Timer;
    public string lineAfter1;
    public string englishLineAfter1;
    public string spanishLineAfter1;
    public string frenchLineAfter1;
    public string germanLineAfter1;
    public string russianLineAfter1;
    public string portugueseLineAfter1;
    public float lineAfter1Timer;
    public string lineAfter2;
    public string englishLineAfter2;
    public string spanishLineAfter2;
    public string frenchLineAfter2;
    public string germanLineAfter2;
    public string russianLineAfter2;
    public string portugueseLineAfter2;
    public float lineAfter2Timer;
    /// <summary>
    /// Built in SetUp from the two before-lines. NextLine indexes it in parallel with
    /// lineBeforeTimers.
    /// </summary>
    string[] linesBefore;
    string[] linesAfter;
    float[] lineBeforeTimers;
    float[] lineAfterTimers;
    public GameObject textDisplayBox;
    Text text;
    /// <summary>
    /// Index of the line on screen in the current before or after sequence. NextLine advances it
    /// and sets it back to 0 when the sequence ends.
    /// </summary>
    int currentSentenceCount;
    int beforeSentenceCount;
    int afterSentenceCount;
    float currentLineTimer;
    /// <summary>
    /// Tells NextLine which arrays and count to use and what happens when the lines run out: true
    /// leads into PlayAnimation, false into FreePlayer.
    /// </summary>
    bool speakingBefore;
    public GameObject itemTexture;
    /// <summary>
    /// Guards PickUp against a second run within one interaction. FreePlayer clears it again.
    /// </summary>
    public bool pickedUp = false;
    /// <summary>
    /// Delay in seconds before HideItemAfterTime hides the item's renderer, counted from the start
    /// of the interaction animation.
    /// </summary>
    public float hideTextureTimer;
    public GameObject pumpBroken;
    /// <summary>
    /// Set when the arrival sequence in Update starts, so that sequence runs once per interaction.
    /// It also makes ClickedOn ignore further clicks until FreePlayer clears it.
    /// </summary>
    public bool interactedWith = false;
    public GameObject hoverSpot;
    CursorManager cursor;
    bool usingXbox;
    /// <summary>
    /// Filled by Zenject injection. _settings.CurrentLanguage chooses the text in TranslateText,
    /// and _inputWrapper supplies the mouse position and button state for CheckPlayerClicks.
    /// </summary>
    [Inject] GameSettings _settings;
    [Inject] InputWrapper _inputWrapper;

    public string animationBeforeTalk;
    public bool textureSwap;
    public GameObject newTexture;
    public GameObject climbSpot;
    public GameObject PuzzleBoxManager;
    public GameObject dougalMoving;
    public GameObject labSceneManager;
    public GameObject newAnimationGameobject;
    public bool changePlayerPosition;
    public Vector3 newPlayerPosition;
    public GameObject[] thingsToShowBeforeFirstTalk;
    public GameObject[] thingsToHideBeforeFirstTalk;
    public GameObject[] objectsToHideBefore;
    public GameObject[] objectsToShowBefore;
    public GameObject[] objectsToShowAfter;
    public GameObject[] objectsToHideAfter;
    public string animationAtTheEnd;
    public bool keepCollider;
    public bool dontShowInventory;
    /// <summary>
    /// Clip name that FreePlayer plays on the player's shadow animator, when the player has one.
    /// </summary>
    public string shadowPreference;
    public GameObject SFX;
    public float sfxTimer;
    public int audioNumber;
	NavMeshObstacle obstacle;
    public bool shakeCamera;
    public float shakeCameraTimerDelay;
    public GameObject cameraShaker;
    public float shakeLength;
    public float shakeDecrease;
    public float shakeViolence;
    HintManager hint;
    public bool talkedAlready = false;
    public bool zoomCameraIn;
    public float zoomDelayTimer;
    public float zoomInSpeed;
    public float zoomOutSpeed;
    public float desiredZoomInSize;
    bool zooming;
    public bool moveCamera;
    public float moveCameraDelayTimer;
    public float moveCameraSpeed;
    public float cameraReturnSpeed;
    public Vector3 desiredCameraPosition;
    bool moving;
    public bool spawnObjectsOnTimer;
    public GameObject[] objectsToSpawnOnTimer;
    public float spawnTimer;
    public bool hideObjectsOnTimer;
    public GameObject[] objectsToHideOnTimer;
    public float hideTimer;
    /// <summary>
    /// Set on the first completion HitCompleteDelegate receives and never cleared in this class, so
    /// the callback body runs at most once per component.
    /// </summary>
    public bool endAnimationChecked = false;
    public GameObject dougalToMove;
    public GameObject dougalBarrierToHide;
    public GameObject dougalBarrierToShow;
    public GameObject sceneManager;
    /// <summary>
    /// When true, PlayAnimation first runs ArrivalAction, which dispatches on animationActionCase.
    /// </summary>
    public bool actionOnAnimationPlay = false;
    public string animationActionCase;
    public GameObject[] collidersToActivate;

    /// <summary>
    /// When true, FreePlayer stops after the collider and obstacle steps. Player input, animation
    /// control and the text box are left as they were.
    /// </summary>
    public bool dontFreePlayer;

    /// <summary>
    /// Subscribes before translating so later language changes reach HandleMessage. TranslateText
    /// then runs SetUp, which needs textDisplayBox and a CursorManager on the main camera to be
    /// present.
    /// </summary>
    void Start()
    {
        Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);

        if (GetComponent<Sentence>() == null)
        {
            Debug.Log(gameObject.name + " doesn't have a sentence");
        }
        cursor = Camera.main.GetComponent<CursorManager>();
        obstacle = GetComponent<NavMeshObstacle>();
        TranslateText();
    }

    void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// Other message types are ignored. A language change re-copies the text and, through SetUp,
    /// resets all line counters.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int) MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Unsubscribing here stops the bus from calling into a destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Copies one language's fields into the active line fields; a language with no branch leaves
    /// the previous text in place. SetUp runs afterwards because it builds the arrays and counts
    /// from the active lines.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1OnTimer = englishLine1OnTimer;
            line2OnTimer = englishLine2OnTimer;
            line3OnTimer = englishLine3OnTimer;
            lineBefore1 = englishLineBefore1;
            lineBefore2 = englishLineBefore2;
            lineAfter1 = englishLineAfter1;
            lineAfter2 = englishLineAfter2;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1OnTimer = spanishLine1OnTimer;
            line2OnTimer = spanishLine2OnTimer;
            line3OnTimer = spanishLine3OnTimer;
            lineBefore1 = spanishLineBefore1;
            lineBefore2 = spanishLineBefore2;
            lineAfter1 = spanishLineAfter1;
            lineAfter2 = spanishLineAfter2;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1OnTimer = frenchLine1OnTimer;
            line2OnTimer = frenchLine2OnTimer;
            line3OnTimer = frenchLine3OnTimer;
            lineBefore1 = frenchLineBefore1;
            lineBefore2 = frenchLineBefore2;
            lineAfter1 = frenchLineAfter1;
            lineAfter2 = frenchLineAfter2;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1OnTimer = germanLine1OnTimer;
            line2OnTimer = germanLine2OnTimer;
            line3OnTimer = germanLine3OnTimer;
            lineBefore1 = germanLineBefore1;
            lineBefore2 = germanLineBefore2;
            lineAfter1 = germanLineAfter1;
            lineAfter2 = germanLineAfter2;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1OnTimer = russianLine1OnTimer;
            line2OnTimer = russianLine2OnTimer;
            line3OnTimer = russianLine3OnTimer;
            lineBefore1 = russianLineBefore1;
            lineBefore2 = russianLineBefore2;
            lineAfter1 = russianLineAfter1;
            lineAfter2 = russianLineAfter2;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1OnTimer = portugueseLine1OnTimer;
            line2OnTimer = portugueseLine2OnTimer;
            line3OnTimer = portugueseLine3OnTimer;
            lineBefore1 = portugueseLineBefore1;
            lineBefore2 = portugueseLineBefore2;
            lineAfter1 = portugueseLineAfter1;
            lineAfter2 = portugueseLineAfter2;
        }

        SetUp();
    }

    /// <summary>
    /// Rebuilds the line arrays, counts and timers from the active text. Example: lineBefore1 set
    /// and lineBefore2 empty gives beforeSentenceCount 1, so NextLine ends the before sequence
    /// after the first line. itemTexture falls back to this object so the later renderer hides
    /// always have a target.
    /// </summary>
    void SetUp()
    {
		currentSentenceCount = 0;
        beforeSentenceCount = 0;
        afterSentenceCount = 0;
        if (dialogueHolder)
        {
            speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
        }
        cursor = Camera.main.GetComponent<CursorManager>();
        // usingXbox is only set here, and only to true. It chooses the joystick ray in
        // CheckPlayerClicks and keeps the pointer hidden in FreePlayer.
        if (cursor.UsingXboxController)
        {
            usingXbox = true;
        }
        linesBefore = new string[] {lineBefore1, lineBefore2};
        for (int i = 0; i < linesBefore.Length; i++)
        {
            if (linesBefore[i] != string.Empty)
            {
                beforeSentenceCount++;
            }
        }
        linesAfter = new string[] {lineAfter1, lineAfter2};
        for (int i = 0; i < linesAfter.Length; i++)
        {
            if (linesAfter[i] != string.Empty)
            {
                afterSentenceCount++;
            }
        }
        text = textDisplayBox.GetComponent<Text>();
        lineBeforeTimers = new float[] {lineBefore1Timer, lineBefore2Timer};
        lineAfterTimers = new float[] {lineAfter1Timer, lineAfter2Timer};
        if (!itemTexture)
        {
            itemTexture = gameObject;
        }
    }

    /// <summary>
    /// Two thresholds run every frame while clickedOn is true. At 20 units the destination is
    /// committed once, guarded by tooLateToCancel. At 5 units the interaction itself starts once,
    /// guarded by interactedWith.
    /// </summary>
    void Update()
    {
        if (clickedOn)
        {
            CheckPlayerClicks();
            if (!tooLateToCancel)
            {
                // Inside 20 units the approach can no longer be cancelled. Input is frozen and the
                // destination is set again on the camera's input checker and, when a controller is
                // in use, on ControllerMovement.
                if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
                {
                    tooLateToCancel = true;
                    CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
                    checker.FreezePlayerInput();
                    checker.SetPlayerDestination(desiredPlayerLocation);
                    if (cursor.FindIfControllerIsBeingUsed())
                    {
                        ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();
                        movement.SetCustomDestination(desiredPlayerLocation);
                    }
                }
            }
            // Example: at a distance of 4 both checks pass in the same frame, so the commit and
            // the start happen together.
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
            {
                if (!interactedWith)
                {
                    if (cursor.FindIfControllerIsBeingUsed())
                    {
                        ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();
                        movement.autoAnimate = false;
                    }
                    if (obstacle)
                    {
                        obstacle.enabled = false;
                    }

                    if (spawnObjectsOnTimer)
                    {
                        StartCoroutine(DelayObjectSpawn());
                    }
                    if (hideObjectsOnTimer)
                    {
                        StartCoroutine(DelayHideObject());
                    }

                    // Freezes movement, disables camera input and the inventory, and takes over
                    // animation before the player is snapped to desiredPlayerLocation. This way no
                    // input moves the player during the sequence.
                    CameraInputChecker cinput = Camera.main.GetComponent<CameraInputChecker>();
                    cinput.FreezePlayer();
                    myPlayer.GetComponent<ControllerMovement>().inputFrozen = true;
                    cinput.enabled = false;
                    InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
                    inventory.HideYButton();
                    inventory.enabled = false;
                    cinput.AnimationOveride();
                    cinput.StopFootStepsAudio();
                    interactedWith = true;
                    HideCursor();
                    if (hoverSpot)
                    {
                        hoverSpot.SetActive(false);
                    }

                    myPlayer.transform.position = desiredPlayerLocation;
                    // Lines spoken before pickup delay the animation. SpeakBeforePickUp clears
                    // clickedOn, and NextLine calls PlayAnimation when the lines run out, so only
                    // the no-speech branch below starts the animation or pickup now.
                    if (speakBeforePickUp)
                    {
                        SpeakBeforePickUp();
                    }


                    // The timed lines run alongside whichever branch follows and do not hold it
                    // back.
                    if (speakOnTimer)
                    {
                        StartCoroutine(DelayText());
                    }

                    if (!speakBeforePickUp)
                    {
                        if (InteractionAnimationToPlay == string.Empty &&
                            newAnimationGameobject == null)
                        {
                            PickUp();
                        }
                        else
                        {
                            PlayAnimation();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dispatches scene-specific work by animationActionCase; an unmatched value does nothing. The
    /// one case starts a coroutine on the CanteenSceneManager held by sceneManager.
    /// </summary>
    void ArrivalAction()
    {
        switch (animationActionCase)
        {
            case "BreakMicrowave":
      StartCoroutine(sceneManager.GetComponent<CanteenSceneManager>().MicrowaveBreak());
                break;
        }
    }

    /// <summary>
    /// Waits spawnTimer seconds after arrival, then activates every listed object.
    /// </summary>
    IEnumerator DelayObjectSpawn()
    {
        yield return new WaitForSeconds(spawnTimer);
        foreach (GameObject t in objectsToSpawnOnTimer)
        {
            t.SetActive(true);
        }
    }

    /// <summary>
    /// Waits hideTimer seconds after arrival, then deactivates every listed object.
    /// </summary>
    IEnumerator DelayHideObject()
    {
        yield return new WaitForSeconds(hideTimer);
        foreach (GameObject t in objectsToHideOnTimer)
        {
            t.SetActive(false);
        }
    }

    IEnumerator CameraMove()
    {
                Vector3 startPos = Camera.main.transform.position;
        yield return new WaitForSeconds(moveCameraDelayTimer);
    }

    IEnumerator CameraZoomIn()
    {
        float startZoom = Camera.main.orthographicSize;
        yield return new WaitForSeconds(zoomDelayTimer);
        while (Camera.main.orthographicSize != desiredZoomInSize)
        {
            Camera.main.orthographicSize -= Time.deltaTime * zoomInSpeed;
            yield return null;
        }

        while (Camera.main.orthographicSize != startZoom)
        {
            Camera.main.orthographicSize += Time.deltaTime * zoomOutSpeed;
            yield return null;
        }

        zooming = false;
    }

    IEnumerator DelayText()
    {
        yield return new WaitForSeconds(speakTimerDelay);
        if (!talkedAlready)
        {
            speakAudio.FindAndPlay(lineNumber);
            talkedAlready = true;
        }
        text.text = line1OnTimer;
        yield return new WaitForSeconds(line1OnTimerTimer);
        if (line2OnTimer != string.Empty)
        {
            text.text = line2OnTimer;
            yield return new WaitForSeconds(line2OnTimerTimer);
            if (line3OnTimer != string.Empty)
            {
                text.text = line3OnTimer;
                yield return new WaitForSeconds(line3OnTimerTimer);
                text.text = string.Empty;
            }
            text.text = string.Empty;
        }
        text.text = string.Empty;
    }

    /// <summary>
    /// Hides both the pointer and the hot spots through the CursorManager on the main camera.
    /// </summary>
    void HideCursor()
    {
        CursorManager manager = Camera.main.GetComponent<CursorManager>();
        manager.HideCursor = true;
        manager.HideHotSpots();
    }

    void ShowCursor()
    {
    }

    /// <summary>
    /// Runs hideTextureTimer seconds after the animation starts. With textureSwap, the replacement
    /// object appears a further 3.9 seconds later.
    /// </summary>
    IEnumerator HideItemAfterTime()
    {
        yield return new WaitForSeconds(hideTextureTimer);
        itemTexture.GetComponent<Renderer>().enabled = false;
        if (textureSwap)
        {
            yield return new WaitForSeconds(3.9f);
            newTexture.SetActive(true);
        }
    }

    /// <summary>
    /// After sfxTimer seconds, plays sound number audioNumber on the SFXManager attached to SFX.
    /// </summary>
    IEnumerator DelayNoisePlayer()
    {
        yield return new WaitForSeconds(sfxTimer);
        SFXManager let = SFX.GetComponent<SFXManager>();
        let.PlayDesiredSound(audioNumber);
    }

    /// <summary>
    /// After shakeCameraTimerDelay seconds, starts the shake with shakeLength, shakeDecrease and
    /// shakeViolence.
    /// </summary>
    IEnumerator DelayShake()
    {
        yield return new WaitForSeconds(shakeCameraTimerDelay);
        CustomCameraShake shake = cameraShaker.GetComponent<CustomCameraShake>();
        shake.ShakeSetUp(shakeLength, shakeDecrease, shakeViolence);
    }

    /// <summary>
    /// Starts the optional effects first. It then either plays the interaction animation and leaves
    /// PickUp to the completion callback, or calls PickUp at once when there is no animation. A
    /// separate animation object takes precedence over InteractionAnimationToPlay: it stands in for
    /// the player, who is deactivated until HitCompleteDelegate reactivates them.
    /// </summary>
    void PlayAnimation()
    {
        if (actionOnAnimationPlay)
        {
            ArrivalAction();
        }
        if (shakeCamera)
        {
            StartCoroutine(DelayShake());
        }

        if (SFX)
        {
            StartCoroutine(DelayNoisePlayer());
        }
        
        // Sets the local y of dougalMoving to a fixed value here and to another one in FreePlayer,
        // keeping x and z.
        if (dougalMoving)
        {
            dougalMoving.transform.localPosition =
                new Vector3(dougalMoving.transform.localPosition.x, 30, dougalMoving.transform.localPosition.z);
        }
        if (InteractionAnimationToPlay != string.Empty ||
            newAnimationGameobject != null)
        {
            if (newAnimationGameobject != null)
            {
                newAnimationGameobject.GetComponent<Renderer>().enabled =
                    true;
                tk2dSpriteAnimator hitTrans =
                    newAnimationGameobject.GetComponent<tk2dSpriteAnimator>();
                hitTrans.Play();
                myPlayer.SetActive(false);
                // Assigning the delegate replaces any earlier handler, so HitCompleteDelegate runs
                // when this clip ends.
                hitTrans.AnimationCompleted = HitCompleteDelegate;
                StartCoroutine(HideItemAfterTime());
                // Exact name comparison: only an object named LabSlotOrange hides its slot's orb
                // here.
                if (transform.name == "LabSlotOrange")
                {
                    LabMachineSlot slot = GetComponent<LabMachineSlot>();
                    slot.orbInPlace.SetActive(false);
                }
            }
            else
            {
                // Without an animation object, the clip plays on the player's own animator, with
                // animationOveride set on SynovoBigWorldMovement.
                SynovoBigWorldMovement walker = myPlayer.GetComponent<SynovoBigWorldMovement>();
                walker.animationOveride = true;
                walker.anim.Play(InteractionAnimationToPlay);
                walker.anim.AnimationCompleted = HitCompleteDelegate;
                StartCoroutine(HideItemAfterTime());
            }
            // These before-lists are applied only when an animation is played; the direct-pickup
            // branch skips them.
            foreach (GameObject t in objectsToHideBefore)
            {
                t.SetActive(false);
            }
            foreach (GameObject t in objectsToShowBefore)
            {
                t.SetActive(true);
            }
        }
        else
        {
            PickUp();
        }
    }

    /// <summary>
    /// Deactivates the given object after timer seconds. PickUp uses it for the blue lab slot's
    /// glow buttons.
    /// </summary>
    IEnumerator DelayObjectDeActivate(GameObject thing, float timer)
    {
        yield return new WaitForSeconds(timer);
        thing.SetActive(false);
    }

    void SpeakBeforePickUp()
    {
        if (animationBeforeTalk != string.Empty)
        {
            SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
            movement.animationOveride = true;
            movement.anim.Play(animationBeforeTalk);
        }
        if (dialogueHolder && !talkedAlready)
        {
            speakAudio.FindAndPlay(lineNumber);
            talkedAlready = true;
        }
        foreach (GameObject t in thingsToHideBeforeFirstTalk)
        {
            t.SetActive(false);
        }
        foreach (GameObject t in thingsToShowBeforeFirstTalk)
        {
            t.SetActive(true);
        }
        speakingBefore = true;
        text.text = lineBefore1;
        currentLineTimer = lineBefore1Timer;
        // Each NextLineTimer waits the current line's time and then calls NextLine, which may
        // start another for the next line.
        StartCoroutine("NextLineTimer");
        clickedOn = false;
    }

    /// <summary>
    /// Runs instead of FreePlayer at the end of PickUp. It keeps player input frozen and the
    /// pointer hidden while the after lines play, and NextLine calls FreePlayer once they finish.
    /// </summary>
    void SpeakAfterPickUp()
    {
        if (dialogueHolder && !talkedAlready)
        {
            speakAudio.FindAndPlay(lineNumber);
            talkedAlready = true;
        }
        myPlayer.GetComponent<ControllerMovement>().inputFrozen = true;
        speakingBefore = false;
        text.text = lineAfter1;
        currentLineTimer = lineAfter1Timer;
        cursor.HideCursor = true;
        StartCoroutine("NextLineTimer");
    }

    /// <summary>
    /// Reads currentLineTimer when it starts, so the field must be set before StartCoroutine is
    /// called.
    /// </summary>
    IEnumerator NextLineTimer()
    {
        yield return new WaitForSeconds(currentLineTimer);
        NextLine();
    }

    /// <summary>
    /// Moves to the next line or finishes the sequence. Example: with two before-lines the count is
    /// 2; the first call moves the index from 0 to 1 and shows the second line, and the second call
    /// reaches 2, clears the text and calls PlayAnimation. With a count of 0 the outer check fails
    /// and nothing further happens.
    /// </summary>
    void NextLine()
    {
        int sentence = 0;
        string[] strings;
        float[] timers;
        if (speakingBefore)
        {
            sentence = beforeSentenceCount;
            strings = linesBefore;
            timers = lineBeforeTimers;
        }
        else
        {
            sentence = afterSentenceCount;
            strings = linesAfter;
            timers = lineAfterTimers;
        }

        if (currentSentenceCount < sentence)
        {
            currentSentenceCount++;
            {
                if (currentSentenceCount >= sentence)
                {
                    currentSentenceCount = 0;
                    text.text = string.Empty;
                    if (speakingBefore)
                    {
                        speakBeforePickUp = false;
                        PlayAnimation();
                    }
                    else
                    {
                        FreePlayer();
                    }
                }
                else
                {
                    text.text = strings[currentSentenceCount];
                    currentLineTimer = timers[currentSentenceCount];
                    StartCoroutine("NextLineTimer");
                }
            }
        }
    }

    /// <summary>
    /// Ends the interaction. It saves inventory progress, resets the per-interaction flags, and
    /// restores the inventory and cursor unless dontShowInventory is set. It disables the collider
    /// unless keepCollider is set. Unless dontFreePlayer is set, it then hands input and animation
    /// back to the player and finally disables this component, which stops Update.
    /// </summary>
    void FreePlayer()
    {
        foreach (GameObject t in collidersToActivate)
        {
            t.GetComponent<Collider>().enabled = true;
        }
        if (dougalMoving)
        {
            dougalMoving.transform.localPosition =
                new Vector3(dougalMoving.transform.localPosition.x, 24.3f, dougalMoving.transform.localPosition.z);
        }
        inventoryManager.GetComponent<InventoryManager>().SaveProgress();
        clickedOn = false;
        interactedWith = false;
        tooLateToCancel = false;
        CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
        SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
        // This controller comes from the checker's Synovo reference rather than from myPlayer.
        ControllerMovement controller = checker.Synovo.GetComponent<ControllerMovement>();
        if (movement.myShadowAnimation != null)
        {
            tk2dSpriteAnimator anim = movement.myShadowAnimation.GetComponent<tk2dSpriteAnimator>();
            anim.Play(shadowPreference);
        }

        InventoryManager inventory = inventoryManager.GetComponent<InventoryManager>();
        if (!dontShowInventory)
        {
            inventory.ShowYButton();
            // When a controller was detected in SetUp, the pointer stays hidden.
            if (!usingXbox)
            {
                cursor.HideCursor = false;
            }
            inventory.enabled = true;
            if (cursor.FindIfControllerIsBeingUsed())
            {
                controller.inputFrozen = false;
            }

            if (!inventory.showingDisplay)
            {
                inventory.DisplayInventory();
            }
        }
        else
        {
            ShowCursor();
        }
        pickedUp = false;
        if (!keepCollider)
        {
            GetComponent<Collider>().enabled = false;
        }

        var self = GetComponent<NavMeshObstacle>();
        if (self)
        {
            self.enabled = false;
        }
        // Returning here leaves the player frozen, the text box as it is and this component
        // enabled.
        if (dontFreePlayer)
        {
            return;
        }

        // Controller play disables SynovoBigWorldMovement; mouse play re-enables the camera input
        // checker that Update disabled.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            movement.enabled = false;
        }
        else
        {
            checker.enabled = true;
        }

        if (dontShowInventory)
        {
            controller.inputFrozen = false;
        }
        controller.autoAnimate = false;
        controller.usingItemCommand = false;
        checker.UnFreezePlayerInput();
        checker.UnFreezePlayer();
        checker.SetPlayerToIdle();
        checker.ReturnAnimationControl();
        cursor.SetXboxCursorToNormalSpeed();

        // When set, dougalToMove is placed at a fixed local position and one barrier object is
        // swapped for the other.
        if (dougalToMove)
        {
            dougalToMove.transform.localPosition =
                new Vector3(-19.44f, 48, -44.97f);
            dougalBarrierToHide.SetActive(false);
            dougalBarrierToShow.SetActive(true);
        }
        text.text = string.Empty;
        this.enabled = false;
    }

    /// <summary>
    /// Records the item in game progress, adds it to the inventory and hides its sprite unless
    /// textureSwap is set. It then either starts the after lines or frees the player. The pickedUp
    /// guard makes a second call in the same interaction return at once.
    /// </summary>
    public void PickUp()
    {
        bool notes = false;
        InventoryManager InManager = inventoryManager.GetComponent<InventoryManager>();
		if (pickedUp)
			return;
        pickedUp = true;
        // Each case sets flags on GameProgress.current. Cell matches but sets nothing, and the
        // Water Pump, SimplePuzzleBox and PowerGlobe cases also change scene objects.
        switch (ItemName)
        {
            case "BirrelFur":
                GameProgress.current.gotBirrelBit = true;
                break;
            case "Vine":
                GameProgress.current.gotVine = true;
                break;
            case "Mask":
                GameProgress.current.hasMask = true;
                break;
            case "Note":
                GameProgress.current.gotNote = true;
                break;
            case "DamKey":
                GameProgress.current.hasDamKey = true;
                break;
            case "Stool":
                GameProgress.current.hasStool = true;
                break;
            case "Poker":
                GameProgress.current.hasPoker = true;
                break;
            case "Water Jug":
                GameProgress.current.hasEmptyJug = true;
                break;
            case "Water Pump":
                GameProgress.current.pumpBroken = true;
                GameProgress.current.hasShard = true;
                pumpBroken.SetActive(true);
                pumpBroken.GetComponent<Collider>().enabled = true;
                break;
            case "SimplePuzzleBox":
                GameProgress.current.puzzleOnFloor = false;
                GameProgress.current.hasPuzzleForLily = true;
                StartCoroutine(sceneManager.GetComponent<ShedSceneManager>().PuzzleBoxCloseUp());

                break;
            case "Water":
                GameProgress.current.hasWater = true;
                GameProgress.current.pumpHasWaterJug = false;
                GameProgress.current.pumpFixed = true;
                break;
            case "Cell":
                break;
            case "TimingBelt":
                GameProgress.current.gotTimingBelt = true;
                break;
            case "Teddy":
                GameProgress.current.gotTeddy = true;
                break;
            case "Key":
                GameProgress.current.hasValveKeyForMachine = true;
                break;
            case "Bone":
                GameProgress.current.gotBone = true;
                break;
            case "PowerGlobe":
                GameProgress.current.hasLabDoorKey = true;
                GameProgress.current.hasHat = true;
                //empty both orange and blue
                GameProgress.current.labDoorKeyInOrangeSlot = false;
                GameProgress.current.labDoorKeyInBlueSlot = false;
                // Orange slot: re-enables the slot, hides its orb, retags the object and makes its
                // Sentence available again. It shows the input pop-up when a controller is used
                // and calls DelayLightsOff on the lab scene manager.
                if (transform.name == "LabSlotOrange")
                {
                    LabMachineSlot slot = GetComponent<LabMachineSlot>();
                    slot.enabled = true;
                    slot.orbInPlace.SetActive(false);

                    transform.tag = "LabMachine";
                    Sentence driller = GetComponent<Sentence>();
                    driller.notAvailable = false;
                    StartCoroutine(DelayDisable());
                    if (cursor.UsingXboxController)
                    {
                        InputPopUp InputMess = slot.inputPopUp.GetComponent<InputPopUp>();
                        InputMess.typeOfObject = "Sentence";
                        InputMess.Restore();
                        slot.inputPopUp.SetActive(true);
                    }

                    LabSceneManager manager = labSceneManager.GetComponent<LabSceneManager>();
                    manager.DelayLightsOff();
                }
                // Blue slot: the same slot reset, but it turns off the glow buttons half a second
                // later instead of calling the lab scene manager.
                if (transform.name == "LabSlotBlue")
                {
                    LabMachineSlot slot = GetComponent<LabMachineSlot>();
                    slot.enabled = true;
                    slot.orbInPlace.SetActive(false);
                    transform.tag = "LabMachine";
                    Sentence driller = GetComponent<Sentence>();
                    driller.notAvailable = false;
                    if (cursor.UsingXboxController)
                    {
                        InputPopUp InputMess = slot.inputPopUp.GetComponent<InputPopUp>();
                        InputMess.typeOfObject = "Sentence";
                        InputMess.Restore();
                        slot.inputPopUp.SetActive(true);
                    }
                    StartCoroutine(DelayDisable());
                    StartCoroutine(DelayObjectDeActivate(slot.glowButtons, 0.5f));
                }
                break;
            case "Glove":
                GameProgress.current.hasGlove = true;
                break;
            case "Screwdriver":
                GameProgress.current.hasScrewdriver = true;
                break;
            case "LilyGlove":
                GameProgress.current.gotLilyGlove = true;
                break;
            case "Magnetron":
                GameProgress.current.hasMagnetron = true;
                break;
        }
        // With mouse input the pointer is shown again here; the branch at the end may hide it once
        // more.
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            cursor.HideCursor = false;
        }
        InManager.FindAFreeSlot(ItemName);

        if (notes)
        {
            InManager.ChangeToNotes();
        }
        if (!textureSwap)
        {
            itemTexture.GetComponent<Renderer>().enabled = false;
        }
        if (hoverSpot)
        {
            hoverSpot.SetActive(false);
        }

        if (speakAfterPickUp)
        {
            SpeakAfterPickUp();
        }
        else
        {
            FreePlayer();
        }

        // Runs after FreePlayer or SpeakAfterPickUp has returned, so its cursor and inventory
        // settings win over theirs. Example: with dontShowInventory and speakAfterPickUp both
        // false, the Y prompt and the inventory are shown; if either is true, the prompt and the
        // pointer are hidden.
        if (!dontShowInventory && !speakAfterPickUp)
        {
            cursor.ShowInventoryY(true);
            if (!InManager.showingDisplay)
            {
                InManager.DisplayInventory();
            }
        }
        else
        {
            cursor.HideInventoryY(true);
            cursor.HideCursor = true;
        }
    }

    IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(3);
    }

    IEnumerator DelaySwappingToNotes()
    {
        yield return new WaitForSeconds(2);
        InventoryManager tell = inventoryManager.GetComponent<InventoryManager>();
        tell.DisplayInventory();
        tell.ChangeToNotes();
    }

    /// <summary>
    /// Completion callback for whichever animator PlayAnimation used. It idles the player, calls
    /// PickUp and applies the after-lists. It restores the player in place of the animation object
    /// and plays animationAtTheEnd through the component that matches the input device.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite,
        tk2dSpriteAnimationClip clipId)
    {
        if (endAnimationChecked)
        {
            return;
        }
        endAnimationChecked = true;
        CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
        checker.SetPlayerToIdle();
        PickUp();
        foreach (GameObject t in objectsToShowAfter)
        {
            t.SetActive(true);
        }
        foreach (GameObject t in objectsToHideAfter)
        {
            t.SetActive(false);
        }
        // Only the animation-object path deactivated the player, so only it reactivates them and
        // optionally moves them to newPlayerPosition.
        if (newAnimationGameobject != null)
        {
            if (obstacle)
            {
                obstacle.enabled = false;
            }
            if (changePlayerPosition)
            {
                myPlayer.transform.position = newPlayerPosition;
            }
            myPlayer.SetActive(true);
            newAnimationGameobject.GetComponent<Renderer>().enabled = false;
        }
        if (animationAtTheEnd != string.Empty)
        {
            if (cursor.UsingXboxController)
            {
                SynovoBigWorldMovement another = myPlayer.GetComponent<SynovoBigWorldMovement>();
                another.anim.Play(animationAtTheEnd);
            }
            else
            {
                ControllerMovement controller = myPlayer.GetComponent<ControllerMovement>();
                controller.OverrRideAnimation(animationAtTheEnd);
            }
        }
    }

    /// <summary>
    /// Cancels the approach when the left button is held while the ray hits a different object, as
    /// long as the 20-unit commit has not happened. The ray starts from the joystick cursor
    /// projected to screen space, or from the mouse position, and reaches 1000 units. A ray that
    /// hits nothing does not cancel.
    /// </summary>
    public void CheckPlayerClicks()
    {
		Ray ray;
		ray = new Ray ();
		if(usingXbox)
		{
			Vector2 joystickScreenPosition =
			Camera.main.WorldToScreenPoint (cursor.joystickInput.position);
			ray	= Camera.main.ScreenPointToRay (joystickScreenPosition);
		}
		else
		{
			 ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		}

		if(Physics.Raycast(ray, out hit, 1000f))
		{
			if (_inputWrapper.GetKey (KeyCode.Mouse0) == true)
			{ 
				if (hit.transform.gameObject != gameObject)
				{
					if(tooLateToCancel == false)
					{
						clickedOn = false;
                        StartCoroutine(ResetPlayer());
					}
				}
			}
		}
	}

    /// <summary>
    /// Clears the player's NavMeshAgent path after a 0.1 second wait, stopping the walk toward
    /// desiredPlayerLocation.
    /// </summary>
    private IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
    }
	
    /// <summary>
    /// Entry point that starts the approach. It is ignored while an interaction is under way,
    /// because interactedWith is still true then.
    /// </summary>
    public void ClickedOn()
    {
        if (!interactedWith)
        {
	        clickedOn = true;
        }
	}
}
