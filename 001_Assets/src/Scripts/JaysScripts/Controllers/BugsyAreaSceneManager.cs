/*
 * Runs one game area's scripted scenes and rebuilds the area from the saved flags in
 * GameProgress.current whenever the scene starts. Start freezes player input first, then applies
 * every progress branch whose flags match, so several branches can stack and each may hand control
 * back. Cutscenes are coroutines that step through timed subtitle lines from the lines array, move
 * or zoom the cameras, and set progress flags when they finish; other components call the public
 * methods as the story moves on. Control is always toggled through StopControl and ReturnControl,
 * which handle the gamepad path and the pointer path separately, and sprite clip completions are
 * sent to HitCompleteDelegate.
 */
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using System.Collections;
using Zenject;

/// <summary>
/// Listens on the Hub message bus for language changes so that the subtitle buffer in lines can be
/// refilled while the scene is running.
/// </summary>
public class BugsyAreaSceneManager : MonoBehaviour, IMessageSubscriber
{
    public GameObject Lily;
    public GameObject LilyFromMonster;

    public GameObject MeetBugsyTrigger;
    public GameObject BugsyFirstMeet;

    public GameObject BugsyIdleTrapped;
    public GameObject BugsyFree;
    public GameObject LilyDecideToBreakOut;
    public GameObject LilyGetSwordBack;

    public GameObject textDisplayBox;
    /// <summary>
    /// Found on textDisplayBox in Start; every coroutine writes its subtitles here, and
    /// string.Empty is used to clear the box between lines.
    /// </summary>
    UnityEngine.UI.Text text;

    public GameObject levelLoader;
    public GameObject finishedLevelLoader;

    public GameObject lilyJumpDownAnimation;
    public GameObject lilyOutOfFlowerAnimation;
    public GameObject bugsyGetSword;
    public GameObject bugsyIdleAfterSword;
    public GameObject penExit;

    public GameObject lilyFlyOutOfFlower;

    public GameObject fence;
    /// <summary>
    /// Camera target for OpeningPan, which lerps from the camera's current position to this point
    /// over three seconds.
    /// </summary>
    public Vector3 openingPanDown;

    public GameObject shaker;

    //dialogue
    public GameObject dialogueHolder;
    /// <summary>
    /// Cached in Start; BugsyMeetTalk uses a local variable with the same name that it fetches
    /// again instead of this field.
    /// </summary>
    DialogueAudio speak;

    /// <summary>
    /// Camera target for LilyThrownUp, reached by the same three-second smoothstep pan as
    /// OpeningPan.
    /// </summary>
    public Vector3 panUp;

    public GameObject vinePickUp;
    public GameObject climbspot;

    //CAMERA AND LILY SPOTS

    public GameObject LilyApproachBirrel;
    public GameObject lilyIdleInPond;
    public GameObject zoomedOutClickSpot;
    public GameObject inventoryManager;

    //the trap
    public GameObject BugsyAfterBirrelAttackWaitingOnFur;
    public GameObject BugsyIdleInWater;
    public GameObject BugsyIdleLoopFX;
    public GameObject bugsySniffFurUseClick;
    public GameObject bugsyIdleAfterSwordGet;

    public GameObject birrelFurPickUp;
    public GameObject bugsyWaitingOnFur;
    public GameObject fur;

    public GameObject plant1Describer;
    public GameObject plant1Correct;
    public GameObject bugsySniffingCorrectPlant;

    public GameObject flowerJumpDownSpot;

    /// <summary>
    /// All of these are switched on together when Start restores the pen-open state.
    /// </summary>
    public GameObject[] bugsyBarrierRightSide;
    public GameObject exitPenBarrier;

    public GameObject ropeAfterFreeing;

    public GameObject gate;
    public GameObject gateAfter;

    public GameObject flowerDescriber;
    public GameObject flowerDescriberAfterTeleport;

    public GameObject lilyScoldBugsy;

    // movement animation
    public GameObject lilyAnimationsNoWing;
    public GameObject lilyAnimations;

    public GameObject bugsyJumpReact;

    public GameObject clickCheckerFromMonster;

    public GameObject sfxHolder;
    SFXManager sfx;

    //Cameras
    public GameObject[] myCams;

    public GameObject sword;
    public GameObject pathToFlowerBarrier;

    public GameObject musicHolder;
    public GameObject musicHolderArrival;


    [Inject]
    GameSettings _settings;


    /// <summary>
    /// The active subtitle buffer that all dialogue coroutines read by index. Indices 0–6 are used
    /// by OpeningTalk, 7–10 by FromFlowerTalk, 11 by UsedBugsyOnVine, 12 by MonsterLandingShakes
    /// and 13–17 by BirrelAttackScene, so it needs at least 18 entries.
    /// </summary>
    public string[] lines;

    /// <summary>
    /// Source arrays copied into lines by TranslateText, index for index; each one must be no
    /// longer than lines.
    /// </summary>
    public string[] englishLines;
    public string[] spanishLines;
    public string[] frenchLines;
    public string[] germanLines;
    public string[] russianLines;
    public string[] portugueseLines;

    // Use this for initialization
    void Start()
    {
        //setup text and display
        text = textDisplayBox.GetComponent<UnityEngine.UI.Text>();
        // The cursor stays hidden until ReturnControl sets HideCursor to false for the pointer
        // path.
        Cursor.visible = false;

        // Subscribing before the first TranslateText means a language change during the scene also
        // refills lines; OnDestroy removes the subscription.
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this); // Update localized text when language is changed.
        TranslateText(); // Initial text localization.

        text = textDisplayBox.GetComponent<UnityEngine.UI.Text>();
        speak = dialogueHolder.GetComponent<DialogueAudio>();
        sfx = sfxHolder.GetComponent<SFXManager>();

        // Input is frozen before any progress branch runs. Branches that reach a playable state
        // call ReturnControl or DelayReturnControl, and the cutscene branches leave control off
        // until their own ending hands it back.
        StopControl();

        // A new GameProgress has all flags at their defaults, so a scene opened with no saved
        // progress takes the first-arrival path into SpatOutByMonster.
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }

        // First arrival: plays the arrival music instead of the regular music and starts the
        // spat-out-by-monster opening.
        if (!GameProgress.current.lilyMetBugsy)
        {
            sfx.PlayDesiredSound(3);
            musicHolder.SetActive(false);
            musicHolderArrival.SetActive(true);
            //from monster opening
            SpatOutByMonster();
        }

        if (GameProgress.current.lilyMetBugsy)
        {
            MeetBugsyTrigger.SetActive(false);
            exitPenBarrier.SetActive(true);
        }

        // Met but not yet decided to leave: replay the freeing cutscene. OpeningTalk sets
        // lilyDecidedToLeave at its end, so on the next load the branch below runs instead.
        if (GameProgress.current.lilyMetBugsy && GameProgress.current.lilyDecidedToLeave == false)
        {
            TalkToBugsy();
        }

        // After the decision but still inside the pen, Lily is restored as a free-moving player.
        // Bugsy's trapped idle shows only if the freeing flag was never set.
        if (GameProgress.current.lilyDecidedToLeave == true && GameProgress.current.gotOutOfPen == false)
        {
            WaitingToLeavePen();

            if (!GameProgress.current.lilyFreedBugsy)
            {
                BugsyIdleTrapped.SetActive(true);
            }
        }

        //is in pen but not out of it, after getting sword back
        if (GameProgress.current.InPenWithPenOpen == true && GameProgress.current.gotOutOfPen == false)
        {
            foreach(GameObject pen in bugsyBarrierRightSide)
            {
                pen.SetActive(true);
            }
            // Turning the agent off and on makes it pick up Lily's current transform position
            // instead of the position it had before.
            Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

            ropeAfterFreeing.SetActive(true);
            vinePickUp.SetActive(false);
            climbspot.SetActive(false);
            flowerDescriber.SetActive(false);
            flowerDescriberAfterTeleport.SetActive(true);
            penExit.SetActive(true);

            BugsyFree.SetActive(false);
            bugsyIdleAfterSwordGet.SetActive(true);

            Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(145, 425, 145, 425);
            Camera.main.GetComponent<CursorManager>().SetXboxCursorToCentre();
        }

        if (GameProgress.current.gotOutOfPen == true)
        {
            //back in bug land
            OutsidePen();
        }

        //loop in pen
        if (GameProgress.current.lilyFreedBugsy == true && GameProgress.current.gotOutOfPen == false
            && GameProgress.current.InPenWithPenOpen == false)
        {
            BugsyFree.SetActive(true);
        }

        //when jumped down vine the first time but didnt meet bugsy
        if (GameProgress.current.gotVine == true && GameProgress.current.InPenWithPenOpen == false)
        {
            vinePickUp.SetActive(false);
            climbspot.SetActive(true);
        }

        //set up after birrel wings taken
        if (GameProgress.current.wingsStolen == true)
        {
            AfterBirrelBit();
        }

        if (GameProgress.current.gotBirrelBit == true)
        {
            fur.SetActive(false);
        }

        if (GameProgress.current.usedBirrelBit == true)
        {
            fur.SetActive(false);
            bugsySniffFurUseClick.SetActive(false);
            plant1Correct.SetActive(true);
            plant1Describer.SetActive(false);
            bugsySniffingCorrectPlant.SetActive(true);
        }
    }

    private static void __Compile()
    {
        new BugsyAreaSceneManager().HandleMessage<Language>(-1, Language.English);
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        // Only language-change messages are handled; any other message type is ignored.
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies the array for the current language into lines element by element. A language with no
    /// branch here leaves lines unchanged, and a source array shorter than lines leaves the later
    /// entries from the language used before.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            for (int i = 0; i < englishLines.Length; i++)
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
            for (int i = 0; i < frenchLines.Length; i++)
            {
                lines[i] = frenchLines[i];
            }
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            for (int i = 0; i < germanLines.Length; i++)
            {
                lines[i] = germanLines[i];
            }
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            for (int i = 0; i < portugueseLines.Length; i++)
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
        // Matches the Subscribe in Start so the bus no longer refers to this object after it is
        // destroyed.
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    //end of game
    public void LeftInThePlant()
    {
        // Unlocks a platform achievement and then fades to the level held by finishedLevelLoader.
        Hub.Platform.UnlockAchievement(10, null);
        //load new level
        BigWorldLevelLoader level = finishedLevelLoader.GetComponent<BigWorldLevelLoader>();
        level.FadeOutAndLoadLevel();
    }

    /// <summary>
    /// Restores the pond area after the wings were taken, using the same position, joystick bounds
    /// and wingless animation swap as WingsWereTaken. The camera position matches the end point of
    /// BirrelAttackCamera.
    /// </summary>
    void AfterBirrelBit()
    {
        // Fur not yet picked up: show the pickup and Bugsy waiting on it. Fur picked up but not
        // used: show only Bugsy waiting. Fur already used: neither, and Start's usedBirrelBit
        // branch handles the plant.
        if (!GameProgress.current.gotBirrelBit && !GameProgress.current.usedBirrelBit)
        {
            birrelFurPickUp.SetActive(true);
            BugsyAfterBirrelAttackWaitingOnFur.SetActive(true);
        }

        if (GameProgress.current.gotBirrelBit && !GameProgress.current.usedBirrelBit)
        {
            bugsyWaitingOnFur.SetActive(true);
        }

        BugsyIdleLoopFX.SetActive(false);
        BugsyIdleInWater.SetActive(false);

        // Both movement components are pointed at the wingless animation object and refreshed, so
        // the gamepad path and the pointer path show the same sprite.
        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject = lilyAnimationsNoWing;
        Lily.GetComponent<ControllerMovement>().myAnimation = lilyAnimationsNoWing;
        Lily.GetComponent<SynovoBigWorldMovement>().ChangeAnim();
        Lily.GetComponent<ControllerMovement>().ChangeAnim();

        lilyAnimations.SetActive(false);
        lilyAnimationsNoWing.SetActive(true);

        // Lily is moved while inactive so her components start again at the new position when she
        // is reactivated.
        Lily.SetActive(false);
        Lily.transform.position = new Vector3(1059.4f, -2.98f, -114.9f);
        Lily.SetActive(true);

        Camera.main.transform.position = new Vector3(887, 57, -68);
        foreach (GameObject cam in myCams)
        {
            // Every camera is zoomed out to 208 to frame the pond area.
            cam.GetComponent<Camera>().orthographicSize = 208;
        }

        Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-270, 140, -270, 140);

        inventoryManager.GetComponent<InventoryManager>().ClickSpot = zoomedOutClickSpot;
        ReturnControl();
    }

    /// <summary>
    /// Puts Lily outside the pen with the gate shown open and the flower path barrier on, then
    /// returns control.
    /// </summary>
    void OutsidePen()
    {
        pathToFlowerBarrier.SetActive(true);

        gate.SetActive(false);
        gateAfter.SetActive(true);

        //set game object based on if they visited flower cave
        Lily.SetActive(false);
        Lily.transform.position = new Vector3(348.6f, -2.9f, 161f);
        Lily.SetActive(true);

        //camera clamp will work
        Camera.main.transform.position = new Vector3(317, 57, 128);
        ReturnControl();
    }

    /// <summary>
    /// Freeing cutscene. Lily stays hidden while the LilyDecideToBreakOut animation plays; its
    /// completion runs the FreedByLily case of HitCompleteDelegate, which shows Lily again and
    /// returns control. Dialogue, sound, zoom and pan run as separate coroutines started at the
    /// same time.
    /// </summary>
    void TalkToBugsy()
    {
        //lily shoulders
        Lily.SetActive(false);
        MeetBugsyTrigger.SetActive(false);
        Lily.transform.position = new Vector3(56.6f, -3, 256.3f);
        LilyDecideToBreakOut.SetActive(true);

        //hit delegate
        tk2dSpriteAnimator mySpriteAnimator = LilyDecideToBreakOut.GetComponent<tk2dSpriteAnimator>();
        mySpriteAnimator.Play();
        mySpriteAnimator.AnimationCompleted = HitCompleteDelegate;

        //appear fence
        fence.transform.position = new Vector3(fence.transform.position.x, 30, fence.transform.position.z);

        //talk
        StartCoroutine(OpeningTalk());

        //zoom
        foreach (GameObject cam in myCams)
        {
            // Starts zoomed in at 75; ZoomOutFromBugsyTalk then opens it up to 140.
            cam.GetComponent<Camera>().orthographicSize = 75;
        }

        Camera.main.transform.position = new Vector3(20, 57, 274);

        StartCoroutine(ZoomOutFromBugsyTalk());
        StartCoroutine(MoveCameraBugsyTalk());//move cam
        StartCoroutine(TalkSFX());
    }

    /// <summary>
    /// Fires 23.8 s in, which is 0.5 s before OpeningTalk (5+3+3+1.8+1.5+4+3+3 = 24.3 s) clears its
    /// last line.
    /// </summary>
    IEnumerator TalkSFX()
    {
        yield return new WaitForSeconds(23.8f);
        sfx.PlayDesiredSound(6);
    }

    /// <summary>
    /// Grows each camera by 2.5 per second, so going from 75 to 140 takes about 65 / 2.5 = 26 s.
    /// The final assignment snaps every camera to exactly 140 to undo the overshoot from the last
    /// frame.
    /// </summary>
    IEnumerator ZoomOutFromBugsyTalk()
    {
        while (Camera.main.orthographicSize < 140)
        {
            foreach (GameObject cam in myCams)
            {
                cam.GetComponent<Camera>().orthographicSize += 2.5f * Time.deltaTime;
            }
            yield return null;
        }
        foreach (GameObject cam in myCams)
        {
            cam.GetComponent<Camera>().orthographicSize = 140;
        }
    }

    /// <summary>
    /// Smoothstep over 25 s moves the camera from x 20 to x 133. The loop runs until 30 s, so for
    /// the last 5 s the clamped value keeps it at the target. The end point matches the camera that
    /// WaitingToLeavePen sets on a reload.
    /// </summary>
    IEnumerator MoveCameraBugsyTalk()
    {
        Vector3 desiredPos = new Vector3(133, 57, 274);
        float elapsedTime = 0f;
        Vector3 startPos = Camera.main.transform.position;
        while (elapsedTime <= 30f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, desiredPos, Mathf.SmoothStep(0, 1, elapsedTime / 25f));
            yield return null;
        }
        Camera.main.transform.position = desiredPos;
    }

    IEnumerator OpeningTalk()
    {
        //do lines w time
        speak.FindAndPlay(1);
        text.text = lines[0];
        yield return new WaitForSeconds(5f);
        text.text = lines[1];
        yield return new WaitForSeconds(3f);
        text.text = lines[2];
        yield return new WaitForSeconds(3f);
        text.text = lines[3];
        yield return new WaitForSeconds(1.8f);
        text.text = "......";
        yield return new WaitForSeconds(1.5f);
        text.text = lines[4];
        yield return new WaitForSeconds(4f);
        text.text = lines[5];
        yield return new WaitForSeconds(3f);
        text.text = lines[6];
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        GameProgress.current.lilyFreedBugsy = true;
        GameProgress.current.lilyDecidedToLeave = true;
    }

    /// <summary>
    /// Reload state after the decision to leave. It uses the same camera position and zoom as the
    /// end of the freeing cutscene, and clears any stored destination so Lily does not walk off
    /// right away.
    /// </summary>
    void WaitingToLeavePen()
    {
        //lily shoulders
        Lily.SetActive(false);
        Lily.transform.position = new Vector3(43f, -2.98f, 232);
        Lily.SetActive(true);

        Camera.main.transform.position = new Vector3(133, 57, 274);
        //zoom
        foreach (GameObject cam in myCams)
        {
            cam.GetComponent<Camera>().orthographicSize = 140;
        }

        ropeAfterFreeing.SetActive(true);

        Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();

        // Control comes back after 0.2 s instead of at once, giving the re-enabled agent and the
        // cleared destination a moment to settle.
        StartCoroutine(DelayReturnControl());
    }

    IEnumerator DelayReturnControl()
    {
        yield return new WaitForSeconds(0.2f);
        ReturnControl();
    }

    /// <summary>
    /// First-arrival opening. The real Lily is hidden while the LilyFromMonster sprite plays, and
    /// MonsterThrewUpLily swaps them back and returns control. The camera pan and the landing shake
    /// run alongside.
    /// </summary>
    void SpatOutByMonster()
    {
        //set here so can be read at right time
        Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-180, 150, -180, 150);
        inventoryManager.GetComponent<InventoryManager>().ClickSpot = clickCheckerFromMonster;
        
        fence.transform.position = new Vector3(98.8f, 16, 214);

        MeetBugsyTrigger.SetActive(true);
        BugsyFirstMeet.SetActive(true);

        Lily.SetActive(false);
        LilyFromMonster.SetActive(true);
        tk2dSpriteAnimator mySpriteAnimator = LilyFromMonster.GetComponent<tk2dSpriteAnimator>();
        mySpriteAnimator.Play();

        StartCoroutine(OpeningPan());
        StartCoroutine(MonsterLandingShakes());
    }

    public IEnumerator FromFlowerTalk()
    {
        yield return new WaitForSeconds(2f);
        speak.FindAndPlay(13);
        text.text = lines[7];
        yield return new WaitForSeconds(5f);
        text.text = lines[8];
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
        yield return new WaitForSeconds(2f);

        yield return new WaitForSeconds(4f);
        text.text = lines[9];
        yield return new WaitForSeconds(3f);
        text.text = lines[10];
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
    }

    public IEnumerator UsedBugsyOnVine()
    {
        StopControl();
        speak.FindAndPlay(13);
        text.text = lines[11];
        yield return new WaitForSeconds(5f);
        ReturnControl();
    }

    IEnumerator MonsterLandingShakes()
    {
        CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();

        yield return new WaitForSeconds(6.4f);
        shake.ShakeSetUp(1f, 0.2f, 0.8f);
        yield return new WaitForSeconds(3.6f);
        speak.FindAndPlay(2);
        text.text = lines[12];
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
    }

    IEnumerator OpeningPan()
    {
        Vector3 startPos = Camera.main.transform.position;
        float elapsedTime = 0f;
        // Three-second smoothstep pan from wherever the camera is to openingPanDown, then a snap
        // to the exact point.
        while (elapsedTime <= 3f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, openingPanDown, Mathf.SmoothStep(0, 1, elapsedTime / 3f));
            yield return null;
        }
        Camera.main.transform.position = openingPanDown;
    }

    /// <summary>
    /// Order matters: the agent is disabled before Lily is teleported and enabled after she is
    /// activated, so she starts on the navmesh at the new spot. InPenWithPenOpen is set here so
    /// that Start rebuilds this same state on a reload.
    /// </summary>
    public void GotSwordBack()
    {
        Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        Lily.transform.position = new Vector3(57.6f, -2.9f, 275);
        LilyGetSwordBack.SetActive(false);
        Lily.SetActive(true);
        Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<Renderer>().enabled = true;

        Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
        GameProgress.current.InPenWithPenOpen = true;
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownRight");

        Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(145, 425, 145, 425);
        Camera.main.GetComponent<CursorManager>().SetXboxCursorToCentre();

        ReturnControl();
    }

    /// <summary>
    /// The 2.5 s delay lets the throw play out before Lily is hidden and the camera pans to panUp.
    /// </summary>
    public void CameraPanUp()
    {
        StartCoroutine(LilyThrownUp());
    }

    IEnumerator LilyThrownUp()
    {
        yield return new WaitForSeconds(2.5f);
        Lily.SetActive(false);

        Vector3 startPos = Camera.main.transform.position;
        float elapsedTime = 0f;
        while (elapsedTime <= 3f)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, panUp, Mathf.SmoothStep(0, 1, elapsedTime / 3f));
            yield return null;
        }
        Camera.main.transform.position = panUp;
    }

    /// <summary>
    /// Shrinks each camera by 4.3 per second until Camera.main drops below 113, then snaps every
    /// camera to exactly 113.
    /// </summary>
    IEnumerator ZoomToLedge()
    {
        while (Camera.main.orthographicSize > 113)
        {
            foreach (GameObject cam in myCams)
            {
                cam.GetComponent<Camera>().orthographicSize -= 4.3f * Time.deltaTime;
            }
            yield return null;
        }
        foreach (GameObject cam in myCams)
        {
            cam.GetComponent<Camera>().orthographicSize = 113;
        }
    }

    //reaction to cone of stink
    public IEnumerator BirrelAttackCamera()
    {
        StartCoroutine(BirrelAttackScene());

        Vector3 desiredPos = new Vector3(887, 57, -68);
        yield return new WaitForSeconds(6f);
        while (Camera.main.transform.position != desiredPos)
        {
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, desiredPos, 20f * Time.deltaTime);
            yield return null;
        }
    }

    //changing from monster to pond
    public void WingsWereTaken()
    {
        // The flag is saved first so that a reload goes through AfterBirrelBit, which repeats the
        // setup below.
        GameProgress.current.wingsStolen = true;
        //OUTPUT POINT TO SWAMP
        Lily.transform.position = new Vector3(1059.4f, -2.98f, -114.9f);

        Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-270, 140, -270, 140);

        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject = lilyAnimationsNoWing;
        Lily.GetComponent<ControllerMovement>().myAnimation = lilyAnimationsNoWing;
        Lily.GetComponent<SynovoBigWorldMovement>().ChangeAnim();
        Lily.GetComponent<ControllerMovement>().ChangeAnim();

        lilyAnimations.SetActive(false);
        lilyAnimationsNoWing.SetActive(true);

        Lily.SetActive(true);
        // Only the movement component for the input device currently in use is enabled;
        // ReturnControl then sets the other flags for that device.
        if (Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed() == true)
        {
            Lily.GetComponent<ControllerMovement>().enabled = true;
        }
        else
        {
            Lily.GetComponent<SynovoBigWorldMovement>().enabled = true;
        }

        inventoryManager.GetComponent<InventoryManager>().ClickSpot = zoomedOutClickSpot;//point here so can be read at right time
        ReturnControl();
    }

    public IEnumerator ChangeHisHeight()
    {
        // After 1 s the scolding object is lifted to height 16, keeping its x and z.
        yield return new WaitForSeconds(1f);
        lilyScoldBugsy.transform.position = new Vector3(lilyScoldBugsy.transform.position.x, 16, lilyScoldBugsy.transform.position.z);
    }

    public IEnumerator BugsyJumpReact()
    {
        yield return new WaitForSeconds(1.7f);
        // Bugsy's water idle is hidden by turning off its renderer rather than deactivating it,
        // and the jump reaction object is shown in its place.
        BugsyIdleInWater.GetComponent<MeshRenderer>().enabled = false;
        bugsyJumpReact.SetActive(true);
    }

    IEnumerator BirrelAttackScene()
    {
        yield return new WaitForSeconds(3f);
        speak.FindAndPlay(21);
        text.text = lines[13]; //punish
        yield return new WaitForSeconds(2f);
        text.text = lines[14];//doesnt know why i left
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        yield return new WaitForSeconds(3f);
        text.text = lines[15];//scared wings taken
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;

        yield return new WaitForSeconds(1f);
        lilyIdleInPond.SetActive(false);
        speak.FindAndPlay(22);
        //bold text
        text.text = "Bugsy!";
        yield return new WaitForSeconds(0.8f);
        text.text = lines[16];
        yield return new WaitForSeconds(1.9f);
        text.text = lines[17];
        yield return new WaitForSeconds(1f);
        text.text = string.Empty;
    }

    //helper
    public void MonsterThrewUpLily()
    {
        LilyFromMonster.SetActive(false);
        // Places Lily back in the pond area and shows her, ending the opening that
        // SpatOutByMonster started.
        Lily.transform.position = new Vector3(-98.7f, -3, -21.9f); //back to pond pointing
        Lily.SetActive(true);
        ReturnControl();
    }

    /// <summary>
    /// Handles clip completions for the animators that assign this method. The clip name picks the
    /// action: MonsterThrowUp does nothing, FreedByLily ends the freeing cutscene, and SwampReact
    /// fades to the level held by finishedLevelLoader.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "MonsterThrowUp":
                break;

            case "FreedByLily":
                LilyDecideToBreakOut.SetActive(false);
                Lily.SetActive(true);
                StartCoroutine(SetAnimation());
                BugsyFree.SetActive(true);
                ropeAfterFreeing.SetActive(true);
                // Set here as well as at the end of OpeningTalk, so a reload after the animation
                // but before the talk ends still resumes in the waiting-to-leave state.
                GameProgress.current.lilyDecidedToLeave = true;
                Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                // The destination is reset to where Lily stands so the movement does not resume
                // toward an older target.
                Lily.GetComponent<SynovoBigWorldMovement>().endDestination = Lily.transform.position;
                ReturnControl();
                break;

            case "SwampReact":
                BigWorldLevelLoader sadlevel = finishedLevelLoader.GetComponent<BigWorldLevelLoader>();
                sadlevel.FadeOutAndLoadLevel();
                break;
        }
    }

    /// <summary>
    /// The short first wait lets the newly activated Lily start up before her idle is forced.
    /// Animation control is handed back 0.1 s later.
    /// </summary>
    IEnumerator SetAnimation()
    {
        //change anim first so it looks right then passes over
        yield return new WaitForSeconds(0.01f);
        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_DownLeft");
        Camera.main.GetComponent<CameraInputChecker>().AnimationOveride();
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");

        yield return new WaitForSeconds(0.1f);
        Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
    }

    /// <summary>
    /// Undoes StopControl for whichever input device is active. With a gamepad, the other movement
    /// component is turned off and ControllerMovement is turned on. With the pointer, player and
    /// input are unfrozen, movement is enabled with the destination cleared, and the cursor and
    /// hotspots are shown. Both paths show the inventory.
    /// </summary>
    public void ReturnControl()
    {
        CursorManager myCursor = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker myInput = Camera.main.GetComponent<CameraInputChecker>();
        ControllerMovement lilyController = Lily.GetComponent<ControllerMovement>();
        lilyController.inputFrozen = false;
        lilyController.autoAnimate = false;

        if (myCursor.FindIfControllerIsBeingUsed() == true)
        {
            // The agent is toggled before gamepad movement takes over so it starts from Lily's
            // current position.
            Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            Lily.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            SynovoBigWorldMovement lilyPlayer = Lily.GetComponent<SynovoBigWorldMovement>();
            lilyPlayer.enabled = false;

            //controller
            lilyController.inputFrozen = false;
            lilyController.autoAnimate = false;
            lilyController.enabled = true;
        }

        else
        {
            myInput.UnFreezePlayer();
            myInput.UnFreezePlayerInput();
            myInput.ReturnAnimationControl();

            SynovoBigWorldMovement lilyPlayer = Lily.GetComponent<SynovoBigWorldMovement>();
            Lily.GetComponent<SynovoBigWorldMovement>().endDestination = Lily.transform.position;
            lilyPlayer.enabled = true;
            myCursor.enabled = true;
            myInput.enabled = true;
            myCursor.HideCursor = false;
            myCursor.ShowHotSpots();
        }
        myCursor.ShowInventoryY(true);
    }

    /// <summary>
    /// Freezes whichever input path is active and hides the hotspots, inventory and cursor.
    /// CameraInputChecker is disabled on both paths, and only the pointer branch of ReturnControl
    /// turns it back on.
    /// </summary>
    public void StopControl()
    {
        CursorManager myCursor = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker myInput = Camera.main.GetComponent<CameraInputChecker>();
        if (myCursor.FindIfControllerIsBeingUsed() == true)
        {
            ControllerMovement lilyController = Lily.GetComponent<ControllerMovement>();
            lilyController.inputFrozen = true;
        }

        else
        {
            myInput.FreezePlayer();
            myInput.FreezePlayerInput();
        }

        myCursor.HideHotSpots();
        myCursor.HideInventoryY(true);

        myCursor.HideCursor = true;
        myInput.enabled = false;

    }

    public void MetBugsy()
    {
        CameraInputChecker myInput = Camera.main.GetComponent<CameraInputChecker>();
        // The destination is cleared and the pose is forced before input is frozen so Lily stops
        // in place facing up-left.
        myInput.SetPlayerDestinationToCurrentPosition();
        myInput.ForceAnimationOnPlayer("Idle_UpLeft");
        StopControl();
        StartCoroutine(BugsyMeetTalk());
    }

    IEnumerator BugsyMeetTalk()
    {
        // Plays dialogue clip 0, waits 5 s, then starts the fade. The lilyMetBugsy flag is set
        // right after the fade begins, so the reloaded scene takes the met-Bugsy branches.
        yield return new WaitForSeconds(0.8f);
        DialogueAudio speak = dialogueHolder.GetComponent<DialogueAudio>();
        speak.FindAndPlay(0);
        yield return new WaitForSeconds(5f);
        BigWorldLevelLoader tell = levelLoader.GetComponent<BigWorldLevelLoader>();
        tell.FadeOutAndLoadLevel();
        GameProgress.current.lilyMetBugsy = true;
    }

    /// <summary>
    /// Swaps Lily's jump-down sprite for the out-of-flower sprite and Bugsy's free idle for the
    /// sword pickup. TempTimer finishes the swap after 0.71 s.
    /// </summary>
    public void FlowerTeleport()
    {
        lilyJumpDownAnimation.SetActive(false);
        lilyOutOfFlowerAnimation.SetActive(true);

        BugsyFree.SetActive(false);
        bugsyGetSword.SetActive(true);
        StartCoroutine(TempTimer());
    }

    IEnumerator TempTimer()
    {
        yield return new WaitForSeconds(0.71f);

        bugsyGetSword.SetActive(false);
        bugsyIdleAfterSword.SetActive(true);

        lilyOutOfFlowerAnimation.SetActive(false);

        // The agent is disabled while Lily is teleported so that it starts again at the new
        // position when it is re-enabled.
        UnityEngine.AI.NavMeshAgent nav = Lily.GetComponent<UnityEngine.AI.NavMeshAgent>();
        nav.enabled = false;
        Lily.transform.position = new Vector3(-79.7f, -2.9f, 99.8f);
        nav.enabled = true;

        Lily.SetActive(true);

        CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
        stop.ReturnAnimationControl();

        SynovoBigWorldMovement player = Lily.GetComponent<SynovoBigWorldMovement>();
        player.myAnimationObject.GetComponent<Renderer>().enabled = true;
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.HideCursor = false;
        ReturnControl();
        // The pen exit appears only after control is back.
        penExit.SetActive(true);
    }

    //pipe
    public void JumpedInRightFlower()
    {
        Camera.main.transform.position = new Vector3(1032, 57, 255);
        lilyFlyOutOfFlower.SetActive(true);

        tk2dSpriteAnimator mySpriteAnimator = lilyFlyOutOfFlower.GetComponent<tk2dSpriteAnimator>();
        mySpriteAnimator.Play();
        mySpriteAnimator.AnimationCompleted = HitCompleteDelegate;

    }
}
