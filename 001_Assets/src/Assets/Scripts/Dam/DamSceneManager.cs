using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Pewter.Core.Messaging;
using Pewter.Core;
using Assets.Scripts.App;
using Zenject;

/// <summary>
/// Runs the dam scene: on start it restores which objects show from the saved GameProgress flags,
/// then plays timed cutscenes through coroutines and tk2d animation-completion callbacks. Each
/// sequence freezes player control first and later calls ReturnControl. It also rewrites its three
/// subtitle lines when the language changes.
/// </summary>
public class DamSceneManager :  MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// The order in Start matters. TranslateText fills line1 to line3 before any dialogue coroutine
    /// can read them. sfx, cursor, cam, text and speak are fetched before SetUpBasedOnProgress,
    /// because NinaLeaves and ArriveAtDoor use cursor, cam and sfx straight away.
    /// </summary>
    private void Start()
    {
        // Observe for any change in language
        Hub.MessageBus.Subscribe(
            (int)MessageTypes.LanguageChanged,
            this);

        // Translate once now, because the subscription only reports later changes.
        TranslateText();

        Cursor.visible = false;
        sfx = sfxManager.GetComponent<SFXManager>();
        cursor = Camera.main.GetComponent<CursorManager>();
        cam = Camera.main.GetComponent<CameraInputChecker>();
        text = textDisplayBox.GetComponent<Text>();
        speak = DialogueHolder.GetComponent<DialogueAudio>();
        SetUpBasedOnProgress();
    }

    /// <summary>
    /// Only LanguageChanged is handled. The data payload is ignored, and the lines are read again
    /// from the injected settings.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data)
        where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies the inspector strings for the current language into line1, line2 and line3, which
    /// TalkAfterCatFail and TalkAfterCatSuccess show. A language not in this chain leaves the lines
    /// unchanged, so they keep their previous or inspector values.
    /// </summary>
    void TranslateText()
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

    // Destroy
    void OnDestroy()
    {
        // Unsubscribes so the bus stops calling HandleMessage on this destroyed object.
        Hub.MessageBus.Unsubscribe(
            (int)MessageTypes.LanguageChanged,
            this);
    }

    // Asigns parameters 
    public GameObject catOnPlant;
    public GameObject catByVent;
    public GameObject keyOnGround;
    public GameObject keyOnGroundSprite;
    public GameObject LockedVent;
    public GameObject OpenVent;
    public GameObject ventHotSpot;
    public GameObject VentFinished;
    public GameObject LockedDoor;
    public GameObject UnLockedDoor;
    public GameObject WindowOpen;
    public GameObject WindowDescriber;
    public GameObject NinaLeavingAnimation;
    public GameObject SynovoReactToNina;
    public GameObject synovo;
    public bool doorLocked;
    public GameObject currentWalkOverAnimation;
    CursorManager cursor;
    public GameObject myPlayer;
    public GameObject secondScaler;
    public GameObject thirdScaler;
    public GameObject CatEnterVentAnimation;
    CameraInputChecker cam;
    public GameObject synovoLadderArriveAnimation;
    public GameObject hazmatIdle;
    public GameObject catAttackHazmatFail;
    public GameObject catAttackHazmatSuccess;
    public GameObject catIdleUnderBench;
    public GameObject synovoOpenVentAnimation;
    public GameObject synovoOpenVentAnimation2;
    public GameObject finishLevelLoader;
    public GameObject openingDialogue;
    public GameObject window;
    public GameObject windowAnimation;
    public GameObject ventOpenInputPopUp;

    // Text
    Text text;
    public GameObject textDisplayBox;

        // Dialogue
    public GameObject DialogueHolder;
    private DialogueAudio speak;
    //TK Animated AnimationObjects
    public GameObject doorAnimation;
    /// <summary>
    /// Set by VentOpenTriggered to ignore repeat clicks. It is cleared only at the end of
    /// DoorOpenAnimation, which runs on the fail path.
    /// </summary>
    public bool ventOpenTriggered;
    public GameObject chainOnDoor;
    public GameObject cupFall;
    public GameObject sfxManager;
    SFXManager sfx;
    public GameObject birdChirping;
    public GameObject ventSprite;
    public GameObject musicHolder;

    public GameObject catAttack3Animation;

    public GameObject footSteps;
    public GameObject inventory;

    [Inject]
    GameSettings _settings;

    /// <summary>
    /// line1, line2 and line3 hold the text currently shown. The language-specific fields below
    /// each one are only sources that TranslateText copies from.
    /// </summary>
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


    //if we need to set up the scene based on completion of a puzzle, call this
    void SetUpBasedOnProgress()
    {
        // With no loaded progress, a new object is made, so every flag below reads false and the
        // scene starts from the opening.
        if (GameProgress.current == null) GameProgress.current = new GameProgress();

        //make sure this stuff is there
        if (GameProgress.current.NinaLeftAtDam == false)
        {
            // NinaLeaves sets NinaLeftAtDam to true. With fresh progress, the next check therefore
            // also passes (ArrivedAtDamDoor is still false), and the camera is placed at the
            // exterior in the same call.
            NinaLeaves();
        }

        if (GameProgress.current.NinaLeftAtDam == true && GameProgress.current.ArrivedAtDamDoor == false)
        {
                NinaHasLeftButStillAtExterior();
        }

        if (GameProgress.current.NinaLeftAtDam == true && GameProgress.current.ArrivedAtDamDoor == true)
        {
            // Once the door was reached, every load replays the ladder arrival. Control comes back
            // through the DamLadderArrive case of HitCompleteDelegate.
            ArriveAtDoor();
        }

        // If the cat has moved but the window is still closed, the cat waits by the vent. The key
        // reappears only if it was not taken, not used for the padlock and not used to lock the
        // door.
        if (GameProgress.current.NinaLeftAtDam == true && GameProgress.current.catMovedOffWall == true && GameProgress.current.windowOpen == false)
        {
            catOnPlant.SetActive(false);
            catByVent.SetActive(true);
            if (GameProgress.current.hasDamKey == false && GameProgress.current.hasPadlock == false && GameProgress.current.lockOnDoor == false)
            {
                keyOnGround.SetActive(true);
                keyOnGroundSprite.SetActive(true);
            }
        }

        // This runs after the block above, so an unlocked vent hides the key even if that block
        // just showed it.
        if (GameProgress.current.hasDamKey == true || GameProgress.current.ventUnLocked == true)
            keyOnGround.SetActive(false);


        if (GameProgress.current.ventUnLocked == true)
        {
            OpenVent.SetActive(true);
            LockedVent.SetActive(false);
        }

        if (GameProgress.current.lockOnDoor == true)
        {
            LockedDoor.SetActive(true);
            chainOnDoor.SetActive(true);
            UnLockedDoor.SetActive(false);
        }

        // The finished puzzle state is applied last, so it overrides the setup above. For example,
        // it turns off the OpenVent that the ventUnLocked block may have just turned on, and
        // places the window at a fixed position.
        if (GameProgress.current.windowOpen == true)
        {
            OpenVent.SetActive(false);
            catByVent.SetActive(true);
            ventHotSpot.SetActive(false);
            catOnPlant.SetActive(false);
            hazmatIdle.SetActive(false);
            WindowOpen.SetActive(true);
            windowAnimation.GetComponent<tk2dSpriteAnimator>().Play("WindowOpened");
            WindowDescriber.SetActive(false);
            window.transform.position = new Vector3(56.8f, -27.7f, 153.9f);
        }

    }


    public void NinaHasLeftButStillAtExterior()
    {
        // Moves the camera to a fixed exterior position. Only the camera moves; no progress flag
        // changes.
        Camera.main.transform.position = new Vector3(-34.6f, 57f, -75f);
    }

    /// <summary>
    /// Hands off to the level loader's fade-and-load. No progress flag is changed here.
    /// </summary>
    public void ClimbInWindow()
    {
        var levelLoader = finishLevelLoader.GetComponent<BigWorldLevelLoader>();
        levelLoader.FadeOutAndLoadLevel();
    }

    /// <summary>
    /// Starts the opening cutscene. It hides the walking Synovo, freezes control and lets the
    /// camera Animator drive the view. NinaLeftAtDam is set straight away, so a reload skips this.
    /// Three coroutines then run side by side: offsets reset at 0.05 s, dialogue at 0.5 s, and the
    /// Synovo reaction at 2 s. OpeningSceneOver later undoes these changes.
    /// </summary>
    public void NinaLeaves(){
        //Stop synovo walking off and start animation
        synovo.SetActive(false);
        cursor.HideCursor = true;
        StopControl();
        Camera.main.GetComponent<Animator>().enabled = true;
        StartCoroutine(DelayCameraOffsets());
        NinaLeavingAnimation.SetActive(true);
        tk2dSpriteAnimator anim = NinaLeavingAnimation.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        GameProgress.current.NinaLeftAtDam = true;
        StartCoroutine(DelaySynovoReactToNinaLeave());
        StartCoroutine(DelayNinaTalk());
        
    }

    IEnumerator DelaySynovoReactToNinaLeave()
    {
        yield return new WaitForSeconds(2f);
        SynovoReactToNina.SetActive(true);
    }

    /// <summary>
    /// Resets the parallax camera offsets 0.05 s after the camera Animator was enabled in
    /// NinaLeaves.
    /// </summary>
    IEnumerator DelayCameraOffsets()
    {
        yield return new WaitForSeconds(.05f);
        Camera.main.GetComponent<tk2dParallaxCamera>().ResetOffsets();
    }

    /// <summary>
    /// StartCoroutine returns at once, so the 23 s wait counts from when the talking starts, not
    /// from when it ends. Sound 0 plays about 23.5 s after NinaLeaves.
    /// </summary>
    IEnumerator DelayNinaTalk()
    {
        yield return new WaitForSeconds(.5f);
        CustomDialogueHolder subtitle = openingDialogue.GetComponent<CustomDialogueHolder>();
        StartCoroutine(subtitle.StartTalking());
        yield return new WaitForSeconds(23f);
        sfx.PlayDesiredSound(0);
    }

    /// <summary>
    /// The key drops by the vent here. catMovedOffWall lets SetUpBasedOnProgress rebuild this state
    /// after a reload.
    /// </summary>
    public void CatScaredOffPlant()
    {
        catOnPlant.SetActive(false);
        catByVent.SetActive(true);
        keyOnGround.SetActive(true);
        keyOnGroundSprite.SetActive(true);
        GameProgress.current.catMovedOffWall = true;
    }

    /// <summary>
    /// Saves through the inventory right after setting the flag, so the unlocked vent survives a
    /// reload.
    /// </summary>
    public void VentUnlocked()
    {
        OpenVent.SetActive(true);
        LockedVent.SetActive(false);
        GameProgress.current.ventUnLocked = true;
    	inventory.GetComponent<InventoryManager>().SaveProgress();
    }

    /// <summary>
    /// The outcome depends on lockOnDoor. With the door chained, sound 10 plays and SuccessBreak
    /// runs on to the open window. Otherwise sound 9 plays, and the end of the fail clip is routed
    /// to the CatAttack case.
    /// </summary>
    public void VentOpenTriggered()
    {
        // Prevent spamming of click that causes a yet unresolved bug
        if (ventOpenTriggered)
        {
            return;
        }

        CatEnterVentAnimation.SetActive(false);
        hazmatIdle.SetActive(false);
        catAttackHazmatFail.SetActive(true);
        CatEnterVentAnimation.GetComponent<MeshRenderer>().enabled = true;
        tk2dSpriteAnimator anim = CatEnterVentAnimation.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        tk2dSpriteAnimator anim2 = catAttackHazmatFail.GetComponent<tk2dSpriteAnimator>();
        anim2.Play();
        if (GameProgress.current.lockOnDoor == true)
        {
            sfx.PlayDesiredSound(10);
            StartCoroutine(SuccessBreak());
            StartCoroutine(ChangeSuccessHeight());
        }

        else
        {
            sfx.PlayDesiredSound(9);
            // Assigning with = replaces any handler set earlier on this animator, so only
            // HitCompleteDelegate hears this clip end.
            anim2.AnimationCompleted = HitCompleteDelegate;
            StartCoroutine(DoorOpenAnimation());  
        }
        ventOpenTriggered = true;
    }

    /// <summary>
    /// Fail timing from the click: the door opens at 7.5 s and closes at 11.5 s. Then the click
    /// guard clears so the vent can be tried again.
    /// </summary>
    IEnumerator DoorOpenAnimation()
    {   
        yield return new WaitForSeconds(7.5f);
        doorAnimation.GetComponent<tk2dSpriteAnimator>().Play("DoorOpen");
        yield return new WaitForSeconds(4f);
        doorAnimation.GetComponent<tk2dSpriteAnimator>().Play("DoorClose");
        ventOpenTriggered = false;
    }

    /// <summary>
    /// Success timeline from the click: at 1.75 s the fail animation hides and the cup falls; the
    /// chain animates at 3.75 s; the vent hides and the success clip starts at 5.75 s; the window
    /// animates at 9.35 s. The success clip ends in the CatAttackSuccess case.
    /// </summary>
    IEnumerator SuccessBreak()
    {
        yield return new WaitForSeconds(1.75f);
        catAttackHazmatFail.SetActive(false);
        cupFall.SetActive(true);
        yield return new WaitForSeconds(2f);
        chainOnDoor.GetComponent<tk2dSpriteAnimator>().Play();
        yield return new WaitForSeconds(2f);
        OpenVent.SetActive(false);
        ventHotSpot.SetActive(false);
        catAttackHazmatSuccess.SetActive(true);
        tk2dSpriteAnimator anim3 = catAttackHazmatSuccess.GetComponent<tk2dSpriteAnimator>();
        anim3.Play();
        anim3.AnimationCompleted = HitCompleteDelegate;        
        yield return new WaitForSeconds(3.6f);
        windowAnimation.GetComponent<tk2dSpriteAnimator>().Play();


    }

    /// <summary>
    /// Runs alongside SuccessBreak. At 10.5 s, which is 4.75 s after the success clip starts, it
    /// moves that object to a fixed position.
    /// </summary>
    IEnumerator ChangeSuccessHeight()
    {
        yield return new WaitForSeconds(10.5f);
        catAttackHazmatSuccess.transform.position = new Vector3(3.51f, 7f, 116.7f);
    }

    /// <summary>
    /// lockOnDoor is the flag VentOpenTriggered reads to choose the success path. It also stops the
    /// key from reappearing on reload.
    /// </summary>
    public void LockTheDoor()
    {
        LockedDoor.SetActive(true);
        UnLockedDoor.SetActive(false);
        GameProgress.current.lockOnDoor = true;
    }

    /// <summary>
    /// After 2 s it shows the open window and the finished vent, then frees the player from the
    /// walk-over animation. Setting the agent's destination to its own position leaves nothing to
    /// walk, and toggling the agent off and on resets it there.
    /// </summary>
    IEnumerator CatEnterDoorLocked()
    {
        catByVent.SetActive(false);
        yield return new WaitForSeconds(2f);
        WindowDescriber.SetActive(false);
        WindowOpen.SetActive(true);
        windowAnimation.GetComponent<tk2dSpriteAnimator>().Play();
        VentFinished.SetActive(true);
        OpenVent.SetActive(false);
        WalkOverAnimateAndSpeak tell = currentWalkOverAnimation.GetComponent<WalkOverAnimateAndSpeak>();
        tell.FreePlayer();
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(myPlayer.transform.position);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
    }

    /// <summary>
    /// Same release as above, but the cat returns by the vent after 2 s and the window is left
    /// unchanged.
    /// </summary>
    IEnumerator CatEnterDoorOpen()
    {
        catByVent.SetActive(false);
        yield return new WaitForSeconds(2f);
        catByVent.SetActive(true);
        WalkOverAnimateAndSpeak tell = currentWalkOverAnimation.GetComponent<WalkOverAnimateAndSpeak>();
        tell.FreePlayer();
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(myPlayer.transform.position);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
    }

    /// <summary>
    /// Reverses StopControl for the active input device. With a controller, ControllerMovement
    /// drives the player and SynovoBigWorldMovement is off. With a mouse, the cursor, hotspots, cam
    /// and SynovoBigWorldMovement come back on. Both paths clear animationOveride and show the
    /// sprite mesh again.
    /// </summary>
    public void ReturnControl()
    {
        ControllerMovement myControl = cam.Synovo.GetComponent<ControllerMovement>();
        SynovoBigWorldMovement myMovement = cam.Synovo.GetComponent<SynovoBigWorldMovement>();

        myControl.inputFrozen = false;
        cam.UnFreezePlayer();
        cam.UnFreezePlayerInput();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            myControl.enabled = true;
            myMovement.enabled = false;
            myMovement.animationOveride = false;
            myMovement.myAnimationObject.GetComponent<MeshRenderer>().enabled = true;
        }
        else
        {
            cursor.enabled = true;
            cursor.HideCursor = false;
            cursor.ShowHotSpots();
            cam.enabled = true;
            myMovement.enabled = true;
            myMovement.animationOveride = false;
            myMovement.myAnimationObject.GetComponent<MeshRenderer>().enabled = true;
        }
        cursor.ShowInventoryY(true);
    }

    /// <summary>
    /// Freezes input according to the device in use. In every case it hides hotspots, inventory and
    /// cursor and disables cam. ReturnControl turns cam back on only on its mouse path.
    /// </summary>
    void StopControl()
    {
       if (cursor.FindIfControllerIsBeingUsed())
       {
           ControllerMovement myControl = myPlayer.GetComponent<ControllerMovement>();
           myControl.inputFrozen = true;
       }
       else
       {
           cam.FreezePlayer();
           cam.FreezePlayerInput();

       }
       cursor.HideHotSpots();
       cursor.HideInventoryY(true);
       cursor.HideCursor = true;
       cam.enabled = false;
    }


    /// <summary>
    /// Plays the ladder arrival at the door. It sets ArrivedAtDamDoor, freezes control and hides
    /// the player while the ladder sprite plays. The DamLadderArrive completion then shows the
    /// player and calls ReturnControl.
    /// </summary>
    public void ArriveAtDoor()
    {
    	footSteps.GetComponent<FootStepsSFX>().ChangeToWood();
    	musicHolder.SetActive(true);
        GameProgress.current.ArrivedAtDamDoor = true;
        birdChirping.SetActive(true);
        StopControl();
        sfx.PlayDesiredSound(5);
        //sprite arrives on ladder
        synovoLadderArriveAnimation.SetActive(true);
        tk2dSpriteAnimator settleAnim = synovoLadderArriveAnimation.GetComponent<tk2dSpriteAnimator>();
        settleAnim.Play();
        settleAnim.AnimationCompleted = HitCompleteDelegate;

        //synovo leaves

        myPlayer.SetActive(false);
        // The camera Animator is turned off so the camera keeps the fixed position set next.
        Camera.main.GetComponent<Animator>().enabled = false;
        Camera.main.transform.position = new Vector3(-33f, 57f, 134f);
        // Limits the controller cursor to 52..215 on both axes, then centres it in that range.
        cursor.SetXboxJoyStickMinAndMax(52, 215, 52, 215);
        cursor.SetXboxCursorToCentre();
        var nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // The NavMeshAgent is off while the player is moved, so it cannot hold the old position.
        // Turning it back on places the agent at the new spot.
        nav.enabled = false;
        myPlayer.transform.position = new Vector3(59.49f, -22.93f, 33.7f);
        nav.enabled = true;

        //sprite animation ends
        secondScaler.SetActive(false);
        thirdScaler.SetActive(true);
        // Interior movement speeds: agent speed 80 and controller speed 60.
        nav.speed = 80;
        cam.ForceAnimationOnPlayer("Settle_UpLeft");
        ControllerMovement myControl = myPlayer.GetComponent<ControllerMovement>();
        myControl.ChangeSpeed(60f);
    }

    /// <summary>
    /// One completion handler is shared by several tk2d animators and picks its case by clip name.
    /// Any other clip name does nothing.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            // The player's spot depends on catLetInOnce: the first time it is (66.6, -22.93,
            // 77.4), later (82.8, -22.9, 77). The stored windowOpen makes a reload apply the final
            // state.
            case "CatAttackSuccess":
                catAttackHazmatSuccess.SetActive(false);
                catIdleUnderBench.SetActive(true);
                myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                if (GameProgress.current.catLetInOnce == false)
                {
                    myPlayer.transform.position = new Vector3(66.6f, -22.93f, 77.4f);
                    cam.ForceAnimationOnPlayer("Settle_UpLeft");
                }
                else
                {
                    myPlayer.transform.position = new Vector3(82.8f, -22.9f, 77f);
                    cam.ForceAnimationOnPlayer("Idle_Left");
                }
                myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                cam.ForceAnimationOnPlayer("Idle_Left");
                StartCoroutine(TalkAfterCatSuccess());
                WindowOpen.SetActive(true);
                WindowDescriber.SetActive(false);
                GameProgress.current.windowOpen = true;
                break;

            // Resets the cat and the hazmat idle, moves the player, and restores the vent input
            // popup so the attempt can be repeated. TalkAfterCatFail then returns control.
            case "CatAttack":
                catByVent.SetActive(true);
                hazmatIdle.SetActive(true);
                tk2dSpriteAnimator myAnim = hazmatIdle.GetComponent<tk2dSpriteAnimator>();
                myAnim.Play();
                catAttackHazmatFail.SetActive(false);
                catIdleUnderBench.SetActive(true);
                myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                if (GameProgress.current.catLetInOnce == false)
                {
                    myPlayer.transform.position = new Vector3(66.6f, -22.93f, 77.4f);
                    cam.ForceAnimationOnPlayer("Settle_UpLeft");
                }
                else
                {
                    myPlayer.transform.position = new Vector3(82.8f, -22.9f, 77f);
                    cam.ForceAnimationOnPlayer("Idle_Left");
                }
                myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                ventOpenInputPopUp.GetComponent<InputPopUp>().Restore();
                StartCoroutine(TalkAfterCatFail());
                break;

            case "GivePuzzleBox":
                break;

            // The ladder arrival has ended: the real player object replaces the ladder sprite
            // before control is handed back.
            case "DamLadderArrive":
                synovoLadderArriveAnimation.SetActive(false);
                myPlayer.SetActive(true);
                SynovoBigWorldMovement myMoveMent = myPlayer.GetComponent<SynovoBigWorldMovement>();
                myMoveMent.myAnimationObject.GetComponent<MeshRenderer>().enabled = true;
                myMoveMent.animationOveride = false;
                ReturnControl();
                break;

        }
    }

    /// <summary>
    /// Does the same reset as the CatAttack case, but is called directly rather than from a clip
    /// callback, and also hides catAttack3Animation.
    /// </summary>
    public void FinishedCatAttackAnimation()
    {
        catAttack3Animation.SetActive(false);
        catByVent.SetActive(true);
        hazmatIdle.SetActive(true);
        tk2dSpriteAnimator myAnim = hazmatIdle.GetComponent<tk2dSpriteAnimator>();
        myAnim.Play();
        catAttackHazmatFail.SetActive(false);
        catIdleUnderBench.SetActive(true);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        if (GameProgress.current.catLetInOnce == false)
        {
            myPlayer.transform.position = new Vector3(66.6f, -22.93f, 77.4f);
            cam.ForceAnimationOnPlayer("Settle_UpLeft");
        }
        else
        {
            myPlayer.transform.position = new Vector3(82.8f, -22.9f, 77f);
            cam.ForceAnimationOnPlayer("Idle_Left");
        }
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        ventOpenInputPopUp.GetComponent<InputPopUp>().Restore();
        StartCoroutine(TalkAfterCatFail());
    }


    /// <summary>
    /// Hides the vent sprite for a fixed window. The first time it is hidden from 2.58 s to 9.46 s,
    /// later from 1.08 s to 7.43 s. The flag is read again after the first block's waits.
    /// </summary>
    public IEnumerator VentHiding()
    {
        if (GameProgress.current.catLetInOnce == false)
        {
            yield return new WaitForSeconds(2.58f);
            ventSprite.SetActive(false);
            yield return new WaitForSeconds(6.88f);
            ventSprite.SetActive(true);
        }
        if (GameProgress.current.catLetInOnce == true)
        {
            yield return new WaitForSeconds(1.08f);
            ventSprite.SetActive(false);
            yield return new WaitForSeconds(6.35f);
            ventSprite.SetActive(true);
        }
    }
        
    /// <summary>
    /// Audio clip 22 plays only when a dialogue holder is assigned. line1 shows for 3.3 s and line2
    /// for 2.7 s, then the text clears. Setting catLetInOnce switches later attempts to the second
    /// positions and timings.
    /// </summary>
    IEnumerator TalkAfterCatFail()
    {
        if (DialogueHolder)
        {
            speak.FindAndPlay(22);
        }

        text.text = line1;

            yield return new WaitForSeconds(3.3f);
        text.text = line2;

        yield return new WaitForSeconds(2.7f);

        text.text = string.Empty;

        synovoOpenVentAnimation.SetActive(false);
        synovoOpenVentAnimation2.SetActive(false);
        OpenVent.GetComponent<WalkOverAnimateAndSpeak>().objectToAnimate = synovoOpenVentAnimation;
        GameProgress.current.catLetInOnce = true;
        synovo.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Settle_UpLeft");
        ReturnControl();
    }

    /// <summary>
    /// Audio clip 13 plays when a dialogue holder is assigned, and line3 shows for 2 s before the
    /// text clears and control returns.
    /// </summary>
    IEnumerator TalkAfterCatSuccess()
    {
        if (DialogueHolder)
        {
            speak.FindAndPlay(13);
        }
        text.text = line3;

        yield return new WaitForSeconds(2f);

        text.text = string.Empty;

        synovoOpenVentAnimation.SetActive(false);
        synovoOpenVentAnimation2.SetActive(false);
        ReturnControl();
    }

    //stop double sprites from showing up, use on open trigger
    public void OpeningSceneOver(){
        // Ends the opening: hides Nina and the reaction sprite, brings back the walking Synovo,
        // stops the camera Animator and returns control.
        SynovoReactToNina.SetActive(false);
        synovo.SetActive(true);
        NinaLeavingAnimation.SetActive(false);
        Camera.main.GetComponent<Animator>().enabled = false;
        GameProgress.current.NinaLeftAtDam = true;
        ReturnControl();
    }

}
