/*
 * Runs a scripted sequence in which a climbing sprite lifts lily to a new spot. ToldBugsyToClimb
 * waits 0.1 s, freezes input, hides the cursor UI and walks lily to desiredLilyPosition. Update
 * then snaps her in place within 5 units, calls StopControl and starts the climbing sprite. When
 * its clip ends, HitCompleteDelegate moves lily to newLilyPosition, shows her again and calls
 * ReturnControl, which toggles the configured objects and restores input for the current device.
 * In the BugsyArea scene a camera pan and a spoken line run alongside.
 */
using System.Collections;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

public class BugsyClimbSpot : MonoBehaviour, IMessageSubscriber
{
    public GameObject bugsyIdle;
    public GameObject bugsyClimbing;
    public GameObject bugsyLadder;
    public bool distractingMonster;
    public GameObject synovoDistractPopUp;
    public GameObject walkOverToTellBugsy;
    public Vector3 desiredLilyPosition;
    public GameObject sceneManager;
    /// <summary>
    /// Set by DelaySetDestination and cleared on arrival, so the arrival code runs once per
    /// request.
    /// </summary>
    private bool waitingForPlayer;
    public GameObject lily;
    public Vector3 newLilyPosition;
    public GameObject bugsyIdleAfterLift;
    public GameObject dialogueHolder;
    private DialogueAudio dialogue;
    public GameObject textDisplayBox;
    private Text text;
    public GameObject[] thingsToActivateAfter;
    /// <summary>
    /// ReturnControl deactivates each of these with SetActive(false).
    /// </summary>
    public GameObject[] thingsToDestroyAfter;
    public GameObject sfxManager;
    private SFXManager sfx;
    /// <summary>
    /// When set, FlipLily rescales lily's animation object to 4.3 on x and y before she reappears.
    /// </summary>
    public bool changeAnimationScale;

    [Inject]
    private GameSettings _settings;

    /// <summary>
    /// Filled by TranslateText from the per-language fields; it stays unchanged for any language
    /// not listed.
    /// </summary>
    public string line1;
    public string englishLine1;
    public string spanishLine1;
    public string frenchLine1;
    public string russianLine1;
    public string portugueseLine1;
    public string germanLine1;

    // Use this for initialization
    void Start()
    {
        Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);

        TranslateText();
        sfx = sfxManager.GetComponent<SFXManager>();
        dialogue = dialogueHolder.GetComponent<DialogueAudio>();
        text = textDisplayBox.GetComponent<Text>();

    }

    void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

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

    // Update is called once per frame
    void Update()
    {
        if (waitingForPlayer)
        {

            // The check is strictly under 5 units, and the snap removes the leftover gap before
            // the climb starts.
            if (Vector3.Distance(lily.transform.position, desiredLilyPosition) < 5)
            {
                lily.transform.position = desiredLilyPosition;
                waitingForPlayer = false;
                // Control is frozen before the climb sequence starts, and ReturnControl undoes it
                // when the clip ends.
                StopControl();
                ArrivedAtToldBugsyToClimbPosition();
            }
        }

        if (Input.GetKeyDown(KeyCode.B))
        {

        }
    }

    public void ToldBugsyToClimb()
    {
        // The coroutine's 0.1-second delay pushes the freeze and the destination past the current
        // frame.
        StartCoroutine(DelaySetDestination());
    }

    IEnumerator DelaySetDestination()
    {
        yield return new WaitForSeconds(.1f);
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        cam.FreezePlayerInput();

        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.HideInventoryY(true);
        cursor.HideCursor = true;
        cursor.HideHotSpots();

        // Controller mode moves lily through ControllerMovement with autoAnimate on; mouse mode
        // routes the destination through the camera input checker.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement a = lily.GetComponent<ControllerMovement>();
            a.SetCustomDestination(desiredLilyPosition);
            a.autoAnimate = true;
            a.inputFrozen = true;
        }
        else
        {
            cam.SetPlayerDestination(desiredLilyPosition);
        }

        // Set last, so Update checks for arrival only after the destination has been issued.
        waitingForPlayer = true;
    }

    public void ArrivedAtToldBugsyToClimbPosition()
    {
        bugsyIdle.SetActive(false);
        bugsyClimbing.SetActive(true);
        var tempSprite = bugsyClimbing.GetComponent<tk2dSpriteAnimator>();
        tempSprite.Play();
        // The same handler serves both the BugsyLiftLily and FlipLily clips, whichever one this
        // animator plays.
        tempSprite.AnimationCompleted = HitCompleteDelegate;

        // Application.loadedLevelName is the active scene name. In BugsyArea lily is hidden at
        // once; in other scenes she is hidden after 0.9 s.
        if (Application.loadedLevelName == "BugsyArea")
        {
            lily.SetActive(false);

            BugsyAreaSceneManager scene = sceneManager.GetComponent<BugsyAreaSceneManager>();
            scene.CameraPanUp();
            StartCoroutine(TellBugsyToClimb());
        }
        else
        {
            StartCoroutine(HideLilyAfterTime());
        }
        // After 5.55 s bugsyIdleAfterLift is shown, whatever state the animation is in.
        StartCoroutine(SpawnIdleBugsyAfter());
    }

    IEnumerator HideLilyAfterTime()
    {
        if (Camera.main.GetComponent<CursorManager>().FindIfControllerIsBeingUsed())
        {
            lily.GetComponent<ControllerMovement>().OverrRideAnimation("Idle_DownLeft");
        }
        else
        {
            Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");
        }
        yield return new WaitForSeconds(.9f);
        lily.SetActive(false);
    }

    IEnumerator TellBugsyToClimb()
    {
        // Shows line1 for 2 seconds with dialogue clip 4 and sound 7, then clears it.
        dialogue.FindAndPlay(4);
        sfx.PlayDesiredSound(7);
        text.text = line1;
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
        yield return new WaitForSeconds(3f);
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
    }

    IEnumerator SpawnIdleBugsyAfter()
    {
        yield return new WaitForSeconds(5.55f);
        bugsyIdleAfterLift.SetActive(true);
    }

    IEnumerator TempTimer()
    {
        yield return new WaitForSeconds(2);
        bugsyClimbing.SetActive(false);
        bugsyLadder.SetActive(true);
        if (synovoDistractPopUp)
        {
            synovoDistractPopUp.SetActive(false);
        }

        ReturnControl();

        gameObject.SetActive(false);
    }

    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            // Besides restoring lily, BugsyLiftLily sets the joystick cursor limits to 245 and 525
            // on each axis and re-centres the cursor.
            case ("BugsyLiftLily"):

                bugsyClimbing.SetActive(false);
                lily.transform.position = newLilyPosition;
                lily.SetActive(true);
                Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");
                ReturnControl();
                // The collider is turned off once the lift finishes, so this spot stops receiving
                // physics hits.
                gameObject.GetComponent<Collider>().enabled = false;
                Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(245, 525, 245, 525);
                Camera.main.GetComponent<CursorManager>().SetXboxCursorToCentre();
                break;
            case ("FlipLily"):
                bugsyClimbing.SetActive(false);
                lily.transform.position = newLilyPosition;

                if (changeAnimationScale == true)
                {
                    lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.transform.localScale = new Vector3(4.3f, 4.3f, 1);
                }

                lily.SetActive(true);
                // Records LilyOnLedge in GameProgress.current, so the state outlasts this object.
                GameProgress.current.LilyOnLedge = true;
                Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");
                ReturnControl();
                gameObject.GetComponent<Collider>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// Toggles the configured objects, then unfreezes the ControllerMovement on cam.Synovo in every
    /// mode. The mouse path also re-enables the cursor manager and the camera checker and shows the
    /// cursor.
    /// </summary>
    void ReturnControl()
    {
        foreach (GameObject activate in thingsToActivateAfter)
        {
            activate.SetActive(true);
        }

        foreach (GameObject destroy in thingsToDestroyAfter)
        {
            destroy.SetActive(false);
        }

        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();
        ControllerMovement Synovo = cam.Synovo.GetComponent<ControllerMovement>();
        Synovo.inputFrozen = false;
        Synovo.autoAnimate = false;
        cam.UnFreezePlayer();
        cam.UnFreezePlayerInput();

        if (cursor.FindIfControllerIsBeingUsed())
        {
            Synovo.enabled = true;
        }
        else
        {
            cursor.enabled = true;
            cam.enabled = true;
            cursor.HideCursor = false;
            cursor.ShowHotSpots();
        }

        cursor.ShowInventoryY(true);
        cursor.SetXboxCursorToCentre();
    }

    /// <summary>
    /// The counterpart of ReturnControl. Controller mode freezes only ControllerMovement input,
    /// while mouse mode freezes the player and disables the cursor manager and camera checker. Both
    /// modes hide the hot spots and the Y inventory.
    /// </summary>
    void StopControl()
    {
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();

        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement a = cam.Synovo.GetComponent<ControllerMovement>();
            a.inputFrozen = true;
        }
        else
        {
            cursor.enabled = false;
            cam.FreezePlayer();
            cam.FreezePlayerInput();
            cam.enabled = false;
        }

        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
    }
}
