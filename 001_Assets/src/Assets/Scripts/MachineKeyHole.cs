/*
 * Handles using the valve key on the machine. A click arms the approach, Update watches the
 * player's walk, and on arrival UseKey starts a long timed cutscene that ends by fading out and
 * loading levelToLoad. The approach reuses the same 20-unit input lock, 5-unit arrival and
 * click-elsewhere cancel pattern. interactedWith keeps UseKey to a single run. line1 and line2 are
 * refreshed from their per-language fields at Start and on each LanguageChanged message.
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

public class MachineKeyHole : MonoBehaviour, IMessageSubscriber
{
    public bool clickedOn;

    public bool tooLateToCancel;
    public GameObject myPlayer;
    public Vector3 desiredPlayerLocation;

    RaycastHit hit;
    GameData data;
    public GameObject inventoryManager;
    CursorManager cursor;
    bool usingXbox;
    /// <summary>
    /// Set right after UseKey and never cleared, so arrival triggers the cutscene only once even
    /// though clickedOn stays true.
    /// </summary>
    bool interactedWith;

    public GameObject hotSpot;

    public GameObject blacknessFade;

    public GameObject lilyWakingUp;

    public GameObject flash1;
    public GameObject flash2;

    public GameObject whiteFlash;
    public GameObject machineEffects;
    public GameObject shaker;
    public GameObject scaler;
    public GameObject sfxManager;
    SFXManager sfx;

    public GameObject dialogueHolder;
    private DialogueAudio speak;

    public GameObject textDisplayBox;
    private Text text;

    public string levelToLoad;
    [Inject]
    private GameSettings _settings;

    [Inject]
    private InputWrapper _inputWrapper;
    
    /// <summary>
    /// line1 and line2 are overwritten by TranslateText from the language-prefixed fields, so edit
    /// those fields instead.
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

    /// <summary>
    /// The controller check is taken once here. TranslateText runs last, after the references are
    /// cached.
    /// </summary>
    private void Start()
    {
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        text = textDisplayBox.GetComponent<Text>();
        sfx = sfxManager.GetComponent<SFXManager>();
        speak = dialogueHolder.GetComponent<DialogueAudio>();
        cursor = Camera.main.GetComponent<CursorManager>();
        if (cursor.UsingXboxController)
        {
            usingXbox = true;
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

    /// <summary>
    /// A language outside these six leaves line1 and line2 unchanged.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1 = englishLine1;
            line2 = englishLine2;
        } else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
        } else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
        } else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
        } else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
        }
    }

    void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Trace, assuming clickedOn is true: within 20 units input locks and the destination is set;
    /// within 5 units the player snaps to the target and UseKey runs once.
    /// </summary>
    void Update()
    {

        if (clickedOn)
        {
            if (!tooLateToCancel && Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
            {
                tooLateToCancel = true;
                CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
                stop.FreezePlayerInput();
                stop.SetPlayerDestination(desiredPlayerLocation);
            }
            CheckPlayerClicks();

            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5 && !interactedWith)
            {
                myPlayer.transform.position = desiredPlayerLocation;
                UseKey();
                interactedWith = true;
            }
        }
        
    }

    public void ClickedOn()
    {
        clickedOn = true;
    }

    /// <summary>
    /// Turns off the NavMeshAgent and scaler before setting the player's scale to 7.8 and placing
    /// it by hand. It also clears the key flag and the current inventory slot and hides the cursor,
    /// inventory and hotspots.
    /// </summary>
    void UseKey()
    {
        scaler.SetActive(false);
        NavMeshAgent nav = myPlayer.GetComponent<NavMeshAgent>();
        nav.enabled = false;
        myPlayer.transform.localScale = new Vector3(7.8f, 7.8f, 1.0f);
        myPlayer.transform.position = new Vector3(77.2f, -2.3f, -100.3f);
        GameProgress.current.hasValveKeyForMachine = false;
        cursor.EmptyCurrentSlot();
        CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
        cursor.HideCursor = true;
        cursor.HideInventoryY(true);
        cursor.HideHotSpots();
        // Reads the cursor's controller flag live rather than the cached usingXbox. The controller
        // path plays the climb-in through ControllerMovement after switching autoAnimate off; the
        // other path forces it through CameraInputChecker.
        if (cursor.UsingXboxController)
        {
            ControllerMovement cont = myPlayer.GetComponent<ControllerMovement>();
            cont.autoAnimate = false;
            cont.OverrRideAnimation("MachineClimbIn_New");

        }
        else
        {
            stop.ForceAnimationOnPlayer("MachineClimbIn_New");
        }

        StartCoroutine(CameraShake());
    }

    /// <summary>
    /// Cumulative timeline: the sound at 0.2 s, line1 at 0.7 s, line2 at 5.5 s, the shake at 7.5 s,
    /// effects at 8.5 s, the scream at 8.8 s, flashes and the first camera cut at 11.3 s, the
    /// second cut at 13.34 s, and the fade at 16.34 s.
    /// </summary>
    IEnumerator CameraShake()
    {


        //Get in and do machine stuff
        yield return new WaitForSeconds(0.2f);
        sfx.PlayDesiredSound(0);
        yield return new WaitForSeconds(0.5f);
        speak.FindAndPlay(12);
        text.text = line1;
        yield return new WaitForSeconds(2.0f);

        text.text = string.Empty;

        yield return new WaitForSeconds(2.8f);

        text.text = line2;
        speak.FindAndPlay(11);
        yield return new WaitForSeconds(2.0f);

        //Shakey Shake
        CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();
        shake.ShakeSetUp(5.0f, 0.8f, 3.0f);
        yield return new WaitForSeconds(1.0f);


        machineEffects.SetActive(true);

        //WOOSH FLASH TIME


        yield return new WaitForSeconds(0.3f);

        speak.FindAndPlay(13);
        text.text = "AHHHHHHHH!";

        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;

        // Runs alongside the rest, so the white flash shows from 1.6 s to 1.8 s after the first
        // camera cut, before the second cut at 2.04 s.
        StartCoroutine(FlashTimer());


        tk2dSpriteAnimator anim = flash1.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        anim = flash2.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        Camera.main.transform.position = new Vector3(472, 57, -323);

        yield return new WaitForSeconds(2.04f);

        Camera.main.transform.position = new Vector3(487, 57, -82);

        anim = lilyWakingUp.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        // The completion callback is attached to lilyWakingUp's animator and dispatches on the
        // clip name.
        anim.AnimationCompleted = HitCompleteDelegate;

        yield return new WaitForSeconds(3.0f);
        BlacknessFade blacknessFad = blacknessFade.GetComponent<BlacknessFade>();
        // The scene to load comes from levelToLoad, not the fixed names in LoadLevel.
        blacknessFad.FadeOutAndLoadLevel(levelToLoad);
    }

    IEnumerator FlashTimer()
    {
        yield return new WaitForSeconds(1.6f);
        whiteFlash.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        whiteFlash.SetActive(false);
    }

    /// <summary>
    /// Sets LevelToLoad to "Lab" and then loads "LoadingScene".
    /// </summary>
    void LoadLevel()
    {
        GameProgress.current.LevelToLoad = "Lab";
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// Only the "Lily_WakeFromNap" clip is acted on; other clips are ignored.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case ("Lily_WakeFromNap"):
                GoToHouseCutAway();
                break;
        }
    }

    void GoToHouseCutAway()
    {
        
    }

    /// <summary>
    /// Same aiming and cancel rules as the approach: a held left button on anything other than this
    /// object, within 1000 units and before the lock, cancels.
    /// </summary>
    void CheckPlayerClicks()
    {
        Ray ray = new Ray();
        if (usingXbox)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
          ray = Camera.main.ScreenPointToRay(pos);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (_inputWrapper.GetKey(KeyCode.Mouse0))
            {
                if (hit.transform.gameObject != gameObject  && !tooLateToCancel)
                {
                    clickedOn = false;
                    StartCoroutine(ResetPlayer());
                }
            }
        }
    }

    /// <summary>
    /// Clears the agent's path 0.1 s after a cancelling click.
    /// </summary>
    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<NavMeshAgent>().ResetPath();
    }
}
