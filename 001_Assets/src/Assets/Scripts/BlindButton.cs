using System.Collections;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

public class BlindButton : MonoBehaviour, IMessageSubscriber
{
    public GameObject myPlayer;
    public Vector3 desiredPlayerLocation;
    public string animationToPlay;
    private RaycastHit hit;
    private GameData data;
    public bool clickedOn;
    /// <summary>
    /// Set once the player comes within 20 units; after that a click elsewhere no longer cancels
    /// the approach. Update clears it again on arrival.
    /// </summary>
    public bool tooLateToCancel;
    public GameObject Blind;
    /// <summary>
    /// Guards HitSwitch against re-entry. It is set at the end of HitSwitch and cleared only when
    /// FakeAnimationDelay finishes, so arrivals during the sequence are ignored.
    /// </summary>
    public bool ChangedState;
    private CursorManager cursor;
    /// <summary>
    /// Sampled once in Start. CheckPlayerClicks uses it to choose the joystick cursor or the mouse
    /// for its ray, while other checks ask the cursor manager each time.
    /// </summary>
    private bool usingXbox;
    public AudioSource noise;
    public AudioClip click;
    public bool Lily;
    public GameObject sceneManager;
    public GameObject objectToAnimate;
    public GameObject playerShadow;
    public GameObject sfx;
    public GameObject inputPupUp;
    public GameObject dialogueHolder;
    private DialogueAudio speakAudio;

    public bool secondTime;
    public GameObject textDisplayBox;
    private Text text;

    public int blindDownSFXNumber;
    public int blindUpSFXNumber;
    /// <summary>
    /// Counts HitSwitch calls that get past the ChangedState guard. The achievement condition
    /// checks for exactly 20 with Lily set.
    /// </summary>
    private int buttonCount;

    [Inject]
    private GameSettings _settings;
    [Inject]
    private InputWrapper _inputWrapper;

    /// <summary>
    /// Text shown in textDisplayBox. TranslateText copies one of the per-language fields below into
    /// it and leaves it unchanged for any language not listed.
    /// </summary>
    public string line1;
    public string englishLine1;
    public string spanishLine1;
    public string frenchLine1;
    public string germanLine1;
    public string russianLine1;
    public string portugueseLine1;

    // Use this for initialization
    void Start()
    {
        // Pairs with the Unsubscribe in OnDestroy, so HandleMessage stops being called once this
        // object is destroyed.
        Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);

        speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
        text = textDisplayBox.GetComponent<Text>();

        cursor = Camera.main.GetComponent<CursorManager>();
        // Only ever set to true here, so a later switch of input device does not change usingXbox.
        if (cursor.FindIfControllerIsBeingUsed()) usingXbox = true;

        SetUp();
        TranslateText();
    }

    void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Ignores every message type except LanguageChanged, and does not read the payload.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int) MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
            line1 = englishLine1;
        else if (_settings.CurrentLanguage == Language.Spanish)
            line1 = spanishLine1;
        else if (_settings.CurrentLanguage == Language.French)
            line1 = frenchLine1;
        else if (_settings.CurrentLanguage == Language.German)
            line1 = germanLine1;
        else if (_settings.CurrentLanguage == Language.Russian)
            line1 = russianLine1;
        else if (_settings.CurrentLanguage == Language.Portuguese)
            line1 = portugueseLine1;
    }

    void OnLevelWasLoaded()
    {
        SetUp();
    }

    void SetUp()
    {
    }

    /// <summary>
    /// Only raises the flag. The distance checks, the input lock and the switch itself all run from
    /// Update.
    /// </summary>
    public void ClickedOn()
    {
        clickedOn = true;
    }

    void Update()
    {
        if (clickedOn)
        {
            // Runs on the first frame within 20 units: it freezes input and fixes the destination.
            // Example: at 15 units this block runs once, tooLateToCancel becomes true, and
            // CheckPlayerClicks stops cancelling.
            if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20f)
            {
                tooLateToCancel = true;
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
                cam.FreezePlayerInput();
                cam.SetPlayerDestination(desiredPlayerLocation);

                ControllerMovement c = myPlayer.GetComponent<ControllerMovement>();
                c.inputFrozen = true;
            }

            // Runs every frame while clickedOn is set, so a click on another object can cancel the
            // approach before the 20-unit lock.
            CheckPlayerClicks();

            // At 5 units the player is placed exactly on desiredPlayerLocation before the sequence
            // starts, removing the leftover gap.
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5f)
            {
                myPlayer.transform.position = desiredPlayerLocation;
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();

                // Controller and mouse modes freeze the player through different components, and
                // both force the Idle_DownLeft pose.
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement a = myPlayer.GetComponent<ControllerMovement>();
                    a.inputFrozen = true;
                    a.autoAnimate = false;
                    a.OverrRideAnimation("Idle_DownLeft");
                    SynovoBigWorldMovement b = myPlayer.GetComponent<SynovoBigWorldMovement>();
                    b.enabled = false;
                }
                else
                {
                    cam.SetPlayerDestinationToCurrentPosition();
                    cam.FreezePlayer();
                    cam.AnimationOveride();
                    cam.ForceAnimationOnPlayer("Idle_DownLeft");
                }


                // Stops click-to-move through the camera checker. FakeAnimationDelay re-enables it
                // only in mouse mode.
                cam.enabled = false;

                CursorManager d = Camera.main.GetComponent<CursorManager>();
                d.HideCursor = true;
                d.HideHotSpots();
                d.HideInventoryY(true);

                // Clearing both flags stops Update from entering this block again on the next
                // frame.
                clickedOn = false;
                tooLateToCancel = false;

                HitSwitch();

                if (playerShadow)
                {
                    playerShadow.SetActive(false);
                }
            }
        }
    }

    void HitSwitch()
    {
        if (ChangedState)
        {
            return;
        }

        buttonCount++;
        // The condition passed with achievement 4 is true only when Lily is set and this is the
        // 20th counted hit.
        Hub.Platform.UnlockAchievement(4, () => Lily && buttonCount == 20);
        if (buttonCount == 20 && Lily)
        {
        }

        if (sfx)
        {
            SFXManager effectsToPlay = sfx.GetComponent<SFXManager>();
            // In this shared block only Lily plays a sound, index 1 or 0 chosen by
            // arthurBlindDown.
            if (GameProgress.current.arthurBlindDown == true)
            {
                if (Lily)
                {
                    effectsToPlay.PlayDesiredSound(1);
                }
            }
            else
            {
                if (Lily)
                    effectsToPlay.PlayDesiredSound(0);
            }
        }
        if (objectToAnimate)
        {
            // The spoken line plays only when neither secondTime nor Lily is set; otherwise the
            // switch acts at once.
            if (!secondTime & ! Lily)
            {
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement a = myPlayer.GetComponent<ControllerMovement>();
                    a.autoAnimate = false;
                    a.inputFrozen = true;
                    // Resets the controller animation to idle, using the name of the clip
                    // currently playing.
                    a.ResetToIdle(a.anim.CurrentClip.name);
                }

                speakAudio.FindAndPlay(8);
                text.text = line1;
                StartCoroutine(SpeakFirstWithAnimationObject());
            }
            else
            {
                SFXManager effectsToPlay = sfx.GetComponent<SFXManager>();
                if (GameProgress.current.arthurBlindDown == true)
                {
                    effectsToPlay.PlayDesiredSound(blindUpSFXNumber);
                }
                else
                {
                    effectsToPlay.PlayDesiredSound(blindDownSFXNumber);
                }

                // The player is hidden and objectToAnimate takes its place; HitCompleteDelegate
                // reverses this when the ButtonPress clip ends.
                myPlayer.SetActive(false);
                objectToAnimate.SetActive(true);

                var tempSprite = objectToAnimate.GetComponent<tk2dSpriteAnimator>();
                tempSprite.Play();
                // Assignment replaces any handler already on this animator rather than adding
                // another.
                tempSprite.AnimationCompleted = HitCompleteDelegate;
                StartCoroutine(FakeAnimationDelay());
            }
        }
        else
        {
            if (!secondTime & !Lily)
            {
                speakAudio.FindAndPlay(8);
                text.text = line1;
                StartCoroutine(SpeakFirst());
            }
            else
            {
                StartCoroutine(FakeAnimationDelay());

                SynovoBigWorldMovement anim = myPlayer.GetComponent<SynovoBigWorldMovement>();

                if (cursor.FindIfControllerIsBeingUsed())
                {
                    anim.enabled = false;
                    ControllerMovement a = myPlayer.GetComponent<ControllerMovement>();
                    a.OverrRideAnimation("FootSwitch");
                }
                else
                {
                    anim.anim.Play("FootSwitch");
                }
            }
        }
        // Set after every branch has started its coroutine. FakeAnimationDelay clears it 2 seconds
        // after it starts, which is 5.6 seconds here when the line is spoken first.
        ChangedState = true;
    }

    IEnumerator SpeakFirstWithAnimationObject()
    {
        yield return new WaitForSeconds(3.6f);
        SFXManager effectsToPlay = sfx.GetComponent<SFXManager>();
        if (GameProgress.current.arthurBlindDown == true)
        {
            effectsToPlay.PlayDesiredSound(8);
        }
        else
        {
            effectsToPlay.PlayDesiredSound(7);
        }

        text.text = string.Empty;
        myPlayer.SetActive(false);
        objectToAnimate.SetActive(true);

        var tempSprite = objectToAnimate.GetComponent<tk2dSpriteAnimator>();
        tempSprite.Play();
        tempSprite.AnimationCompleted = HitCompleteDelegate;
        StartCoroutine(FakeAnimationDelay());
    }

    IEnumerator SpeakFirst()
    {
        yield return new WaitForSeconds(3.6f);
        text.text = string.Empty;

        SynovoBigWorldMovement anim = myPlayer.GetComponent<SynovoBigWorldMovement>();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            anim.enabled = false;
            ControllerMovement c = myPlayer.GetComponent<ControllerMovement>();
            c.OverrRideAnimation("FootSwitch");
        }
        else
        {
            anim.anim.Play("FootSwitch");
        }

        StartCoroutine(FakeAnimationDelay());
    }

    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        // Dispatches on the name of the finished clip; any other clip is ignored.
        switch (clipId.name)
        {
            // ButtonPress restores the player in the Idle_DownLeftWithGear pose, mirrors the pose
            // on ControllerMovement in controller mode, and brings back the shadow that Update
            // hid.
            case "ButtonPress":
                CameraInputChecker cam1 = Camera.main.GetComponent<CameraInputChecker>();
                cam1.ForceAnimationOnPlayer("Idle_DownLeftWithGear");

                if (cursor.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement c = myPlayer.GetComponent<ControllerMovement>();
                    c.OverrRideAnimation("Idle_DownLeftWithGear");
                }

                myPlayer.SetActive(true);
                objectToAnimate.SetActive(false);
                if (playerShadow)
                {
                    playerShadow.SetActive(true);
                    var tempSprite = playerShadow.GetComponent<tk2dSpriteAnimator>();
                    tempSprite.Play("Shadow_IdleDiagonal");
                }
                break;

            // FootSwitch settles the player and hides objectToAnimate, without touching the
            // shadow.
            case "FootSwitch":
                CameraInputChecker cam2 = Camera.main.GetComponent<CameraInputChecker>();
                cam2.ForceAnimationOnPlayer("Settle_DownLeft");
                myPlayer.SetActive(true);
                objectToAnimate.SetActive(false);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Timeline: 0.8 s, then the click sound; 0.2 s, then the handler is notified; 1 s, then
    /// control returns, for 2 seconds in all. With Lily set, the scene manager's
    /// ArthurRoomLilySceneManager is notified; otherwise the camera's ArthurRoomMachinePuzzle
    /// receives this object.
    /// </summary>
    IEnumerator FakeAnimationDelay()
    {
        yield return new WaitForSeconds(.8f);
        noise.PlayOneShot(click);
        yield return new WaitForSeconds(.2f);

        if (Lily)
        {
            ArthurRoomLilySceneManager lily = sceneManager.GetComponent<ArthurRoomLilySceneManager>();
            lily.HitBlind();
        }
        else
        {
            ArthurRoomMachinePuzzle puzzle = Camera.main.GetComponent<ArthurRoomMachinePuzzle>();
            puzzle.HitBlind(gameObject);
        }

        yield return new WaitForSeconds(1);
        CameraInputChecker free = Camera.main.GetComponent<CameraInputChecker>();

        // In controller mode, control returns through ControllerMovement: input is unfrozen, the
        // path cleared and Settle_DownLeft played. The mouse path reverses the freezes made in
        // Update and re-enables the camera checker.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            SynovoBigWorldMovement anim = myPlayer.GetComponent<SynovoBigWorldMovement>();
            anim.enabled = false;
            ControllerMovement a = myPlayer.GetComponent<ControllerMovement>();
            a.inputFrozen = false;
            a.autoAnimate = false;
            a.nav.ResetPath();
            a.anim.Play("Settle_DownLeft");
            a.CheckAnimation();

            InputPopUp pop = inputPupUp.GetComponent<InputPopUp>();
            pop.Restore();
        }
        else
        {
            free.UnFreezePlayerInput();
            free.UnFreezePlayer();
            free.ReturnAnimationControl();
            cursor.HideCursor = false;
            free.enabled = true;
        }

        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);

        // Cleared last, so the next arrival can trigger HitSwitch again.
        ChangedState = false;
    }

    /// <summary>
    /// Casts up to 1000 units from the joystick cursor when usingXbox is set, otherwise from the
    /// mouse. Holding the left button over any other object before the 20-unit lock cancels the
    /// interaction.
    /// </summary>
    void CheckPlayerClicks()
    {
        Ray r = new Ray();

        if (usingXbox == true)
        {
            Vector2 cursorHitPosition = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            r = Camera.main.ScreenPointToRay(cursorHitPosition);
        }
        else
        {
            r = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

        if (Physics.Raycast(r, out hit, 1000f))
        {
            if (_inputWrapper.GetKey(KeyCode.Mouse0))
            {
                if (hit.transform.gameObject != gameObject)
                {
                    if (!tooLateToCancel)
                    {
                        clickedOn = false;
                        tooLateToCancel = false;
                        StartCoroutine(ResetPlayer());
                    }
                }

            }
        }
    }

    /// <summary>
    /// Clears the player's NavMeshAgent path 0.1 seconds after a cancel, stopping the walk.
    /// </summary>
    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(.1f);
        myPlayer.GetComponent<NavMeshAgent>().ResetPath();
    }
}
