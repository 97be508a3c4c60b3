/*
 * Runs the scene where the player walks up to Lily and hands over the puzzle box, then switches
 * the camera into the puzzle-box view. ClickedOnWithPuzzle arms the approach. Each frame, Update
 * locks input once the player is within 20 units, lets a click elsewhere cancel before that point,
 * and within 5 units snaps the player into place and starts UsePuzzle. TranslateText copies the
 * localised strings from the per-language fields in SetUp and again on every LanguageChanged
 * message. GotTheKey rewrites this object's Sentence after the key is given, and ClickDescribed
 * plays a short spoken line before handing input back.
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

public class LilyPuzzleReceiver : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Its tk2dSpriteAnimator is cached in anim by SetUp; UsePuzzle plays "Dance" on it once the
    /// box line finishes.
    /// </summary>
    public GameObject myAnimation;
    private tk2dSpriteAnimator anim;
    public GameObject puzzleBoxScene;

    public bool sleeping;
    public bool clickedOn;

    /// <summary>
    /// Set the first time the player comes within 20 units while clickedOn is true; after that,
    /// CheckPlayerClicks no longer cancels the approach. This class never sets it back to false.
    /// </summary>
    public bool tooLateToCancel;
    public GameObject myPlayer;
    /// <summary>
    /// Target point for the approach; Update measures the player's distance to it every frame and
    /// snaps the player onto it on arrival.
    /// </summary>
    public Vector3 desiredPlayerLocation;

    /// <summary>
    /// Reused raycast result, overwritten on each CheckPlayerClicks call.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Only when this is true does arrival start UsePuzzle; a cancelling click clears it together
    /// with clickedOn.
    /// </summary>
    public bool withPuzzle;
    public Vector3 desiredCameraPosition;
    GameData data;
    public GameObject inventoryObject;

    InventoryManager inventory;
    /// <summary>
    /// Fixed in SetUp from the cursor's controller flag and only ever set to true here; it chooses
    /// whether clicks are aimed from the joystick cursor or the mouse.
    /// </summary>
    bool usingXbox;

    public GameObject textDsiplayBox;
    public GameObject washingLine;
    public GameObject LilyFromWashingLine;
    public GameObject dougal;
    public GameObject hotSpot;
    public GameObject dialogueHolder;
    private DialogueAudio speakAudio;
   private Text text;

    /// <summary>
    /// Chooses the second dance clip and the shorter line in UsePuzzle, and skips the closing
    /// "right" reply.
    /// </summary>
    public bool secondTimeAsking;
    public GameObject sfxManager;
    SFXManager sfx;

    public GameObject danceReaction;
    public GameObject secondDanceReaction;
    private CursorManager cursor;

    [Inject]
    private GameSettings _settings;

    [Inject]
    InputWrapper _inputWrapper;

    /// <summary>
    /// The unprefixed strings in these groups hold the current language's text. TranslateText
    /// overwrites them from the matching language-prefixed fields, so edit the prefixed fields
    /// instead.
    /// </summary>
    public string puzzleBoxFirstTime;
    public string englishPuzzleFirstTime;
    public string spanishPuzzleFirstTime;
    public string frenchPuzzleFirstTime;
    public string germanPuzzleFirstTime;
    public string russianPuzzleFirstTime;
    public string portuguesePuzzleFirstTime;

    public string puzzleBoxSecondTime;
    public string englishPuzzleSecondTime;
    public string spanishPuzzleSecondTime;
    public string frenchPuzzleSecondTime;
    public string germanPuzzleSecondTime;
    public string russianPuzzleSecondTime;
    public string portuguesePuzzleSecondTime;

    public string right;
    public string englishRight;
    public string spanishRight;
    public string frenchRight;
    public string germanRight;
    public string russianRight;
    public string portugueseRight;

    public string lilyWasntQuiteAwakeLine;
    public string englishLilyWasntQuiteAwakeLine;
    public string spanishLilyWasntQuiteAwakeLine;
    public string frenchLilyWasntQuiteAwakeLine;
    public string germanLilyWasntQuiteAwakeLine;
    public string russianLilyWasntQuiteAwakeLine;
    public string portugueseLilyWasntQuiteAwakeLine;

    public string lilyWasFearless;
    public string englishLilyWasFearless;
    public string spanishLilyWasFearless;
    public string frenchLilyWasFearless;
    public string germanLilyWasFearless;
    public string russianLilyWasFearless;
    public string portugueseLilyWasFearless;

    public GameObject boxText;
    public string boxLine;
    public string englishBoxLine;
    public string spanishBoxLine;
    public string frenchBoxLine;
    public string germanBoxLine;
    public string russianBoxLine;
    public string portugueseBoxLine;

    /// <summary>
    /// TranslateText puts bitter on boxText for Russian and boxFont for the other handled
    /// languages.
    /// </summary>
    public Font bitter;
    public Font poetson;
    public Font boxFont;

    /// <summary>
    /// The subscription is paired with the Unsubscribe in OnDestroy. sfx and speakAudio are fetched
    /// only here, not in SetUp.
    /// </summary>
    void Start()
    {
      Hub.MessageBus.Subscribe((int) MessageTypes.LanguageChanged, this);

        sfx = sfxManager.GetComponent<SFXManager>();
        speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
        SetUp();
    }

    /// <summary>
    /// Re-runs SetUp after a scene load so the text, cursor, animator and inventory references are
    /// fetched again and hotSpot is reactivated.
    /// </summary>
    void OnLevelWasLoaded()
    {
        SetUp();
    }

    /// <summary>
    /// TranslateText reads only serialized fields and _settings, so calling it before the text
    /// component is cached is fine.
    /// </summary>
    void SetUp()
    {
        TranslateText();
        text = textDsiplayBox.GetComponent<Text>();
        cursor = Camera.main.GetComponent<CursorManager>();
        anim = myAnimation.GetComponent<tk2dSpriteAnimator>();
        if (cursor.UsingXboxController)
        {
            usingXbox = true;
        }
        inventory = inventoryObject.GetComponent<InventoryManager>();
        hotSpot.SetActive(true);
    }

    /// <summary>
    /// Other message types and the payload are ignored.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int) MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int) MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Example: with Russian selected, the six russian* strings are copied and boxText gets the
    /// bitter font. A language outside these six keeps the previous strings and font.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            puzzleBoxFirstTime = englishPuzzleFirstTime;
            puzzleBoxSecondTime = englishPuzzleSecondTime;
            right = englishRight;
            lilyWasntQuiteAwakeLine = englishLilyWasntQuiteAwakeLine;
            lilyWasFearless = englishLilyWasFearless;
            boxLine = englishBoxLine;

            ChangeFontToNotRussian();
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            puzzleBoxFirstTime = spanishPuzzleFirstTime;
            puzzleBoxSecondTime = spanishPuzzleSecondTime;
            right = spanishRight;
            lilyWasntQuiteAwakeLine = spanishLilyWasntQuiteAwakeLine;
            lilyWasFearless = spanishLilyWasFearless;
            boxLine = spanishBoxLine;

            ChangeFontToNotRussian();
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            puzzleBoxFirstTime = frenchPuzzleFirstTime;
            puzzleBoxSecondTime = frenchPuzzleSecondTime;
            right = frenchRight;
            lilyWasntQuiteAwakeLine = frenchLilyWasntQuiteAwakeLine;
            lilyWasFearless = frenchLilyWasFearless;
            boxLine = frenchBoxLine;

            ChangeFontToNotRussian();
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            puzzleBoxFirstTime = germanPuzzleFirstTime;
            puzzleBoxSecondTime = germanPuzzleSecondTime;
            right = germanRight;
            lilyWasntQuiteAwakeLine = germanLilyWasntQuiteAwakeLine;
            lilyWasFearless = germanLilyWasFearless;
            boxLine = germanBoxLine;

            ChangeFontToNotRussian();
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            puzzleBoxFirstTime = russianPuzzleFirstTime;
            puzzleBoxSecondTime = russianPuzzleSecondTime;
            right = russianRight;
            lilyWasntQuiteAwakeLine = russianLilyWasntQuiteAwakeLine;
            lilyWasFearless = russianLilyWasFearless;
            boxLine = russianBoxLine;

            ChangeFontToRussian();
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            puzzleBoxFirstTime = portuguesePuzzleFirstTime;
            puzzleBoxSecondTime = portuguesePuzzleSecondTime;
            right = portugueseRight;
            lilyWasntQuiteAwakeLine = portugueseLilyWasntQuiteAwakeLine;
            lilyWasFearless = portugueseLilyWasFearless;
            boxLine = portugueseBoxLine;

            ChangeFontToNotRussian();
        }

        // Runs for every language, so an unmatched language still refreshes boxText with whatever
        // boxLine already holds.
        boxText.GetComponent<Text>().text = boxLine;
    }

    void ChangeFontToRussian()
    {
        boxText.GetComponent<Text>().font = bitter;
    }

    void ChangeFontToNotRussian()
    {
        boxText.GetComponent<Text>().font = boxFont;
    }

    /// <summary>
    /// Trace, assuming clickedOn is true: at 30 units only the click check runs; at 18 units input
    /// freezes and the destination is set; at 4 units the player snaps to the target, is frozen,
    /// and UsePuzzle starts if withPuzzle is true.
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

            // clickedOn is cleared here so that UsePuzzle starts only once per click.
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5)
            {
                myPlayer.transform.position = desiredPlayerLocation;
                CameraInputChecker restrict = Camera.main.GetComponent<CameraInputChecker>();
                restrict.FreezePlayer();
                if (withPuzzle)
                {
                    StartCoroutine(UsePuzzle());
                }

                clickedOn = false;
            }
        }
    }

    /// <summary>
    /// With a controller, the joystick cursor's world position is converted to screen space before
    /// casting; otherwise the mouse position is used. The ray reaches 1000 units. A miss never
    /// cancels, and GetKey reacts while the button is held, not only on the press.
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
                // Hitting this object, or clicking after the input lock, leaves the approach
                // running.
                if (hit.transform.gameObject != gameObject && !tooLateToCancel)
                {
                    clickedOn = false;
                    withPuzzle = false;
                    StartCoroutine(ResetPlayer());
                }
            }
        }
    }

    /// <summary>
    /// Clears the agent's path 0.1 s after a cancelling click rather than in the same frame.
    /// </summary>
    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<NavMeshAgent>().ResetPath();
    }

    /// <summary>
    /// Timeline on a first visit: 0.9 s dance reaction, 4.1 s box line, 8 s dance with the washing
    /// line, then a 2 s reply, for 15.0 s in total before GoToPuzzleBox. On a second visit it is
    /// 0.9 + 3.0 + 8 = 11.9 s.
    /// </summary>
    IEnumerator UsePuzzle()
    {
        // This local cursor hides the cursor field for the rest of the coroutine.
        CursorManager cursor;
        CameraInputChecker tell;
        cursor = Camera.main.GetComponent<CursorManager>();
        tell = Camera.main.GetComponent<CameraInputChecker>();

        //Freeze player
        cursor.HideCursor = true;
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
        // CameraInputChecker stays disabled from here on; GoToPuzzleBox enables
        // PuzzleBoxInputChecker instead.
        tell.enabled = false;


        // The player object is deactivated here and is not reactivated anywhere in this class.
        myPlayer.SetActive(false);

        //Start dance before giving puzzle
        if (secondTimeAsking)
        {
            secondDanceReaction.SetActive(true);
            secondDanceReaction.GetComponent<tk2dSpriteAnimator>().Play("DanceReactSecond");
        }
        else
        {
            danceReaction.SetActive(true);
            tk2dSpriteAnimator anim = danceReaction.GetComponent<tk2dSpriteAnimator>();
            anim.Play("DanceReact");
        }

        //delay so character can square off to player
        yield return new WaitForSeconds(0.9f);

        //give the box to Lily
        if (secondTimeAsking)
        {
            speakAudio.FindAndPlay(3);
            text.text = puzzleBoxSecondTime;
            yield return new WaitForSeconds(3.0f);
        }
        else
        {
            speakAudio.FindAndPlay(7);
            text.text = puzzleBoxFirstTime;
            yield return new WaitForSeconds(4.1f);
        }
        text.text = string.Empty;
        // This anim is the field from SetUp; the local anim declared in the else block above is
        // out of scope here.
        anim.Play("Dance");
        sfx.PlayDesiredSound(4);
        //Start washing line 
        washingLine.SetActive(true);
        // Dougal is hidden by turning off its renderer, yet its Sentence is made available.
        dougal.GetComponent<Renderer>().enabled = false;
        Sentence dog = dougal.GetComponent<Sentence>();
        dog.notAvailable = false;

        yield return new WaitForSeconds(8.0f);

        
               
        //Lily responds
        if (!secondTimeAsking)
        {
            text.text = right;
            speakAudio.FindAndPlay(11);
            yield return new WaitForSeconds(2.0f);

        }
        text.text = string.Empty;
        
        GoToPuzzleBox();
    }

    /// <summary>
    /// Resets the puzzle's clickedExit flag, moves Camera.main to a fixed position, restores the
    /// cursor and hotspots, and keeps the joystick cursor inside 302 to 444 on both axes before
    /// enabling the puzzle input.
    /// </summary>
    void GoToPuzzleBox()
    {
        PuzzleBoxInputChecker puzzle = Camera.main.GetComponent<PuzzleBoxInputChecker>();
        puzzle.clickedExit = false;

        Camera.main.transform.position = new Vector3(290, 100, 374);
        CursorManager cursors = Camera.main.GetComponent<CursorManager>();
        cursors.HideCursor = false;
        cursors.ShowHotSpots();
        cursors.enabled = true;

        cursors.SetXboxJoyStickMinAndMax(302, 444, 302, 444);
        cursors.SetXboxCursorToCentre();

        puzzle.enabled = true;
        inventory.backButton.SetActive(true);
    }

    /// <summary>
    /// Waits 6 s before calling GotTheKey.
    /// </summary>
    IEnumerator DelayGettingKey()
    {
        yield return new WaitForSeconds(6.0f);
        GotTheKey();
    }

    /// <summary>
    /// Adds "MachineKey" to a free inventory slot, sets hasValveKeyForMachine, saves and shows the
    /// inventory, then starts DelayNotes so the notes page opens 2 s later.
    /// </summary>
    void GotTheKey()
    {
        inventory.FindAFreeSlot("MachineKey");
        GameProgress.current.hasValveKeyForMachine = true;
        inventory.SaveProgress();
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.ShowInventoryY(true);
        inventory.DisplayInventory();


        StartCoroutine(DelayNotes());

        // line1 takes the already translated lilyWasntQuiteAwakeLine, then each language variant
        // is set explicitly.
        Sentence sentence = GetComponent<Sentence>();
        sentence.notAvailable = false;
        sentence.line1 = lilyWasntQuiteAwakeLine;
        sentence.englishLine1 =
            "Lily wasn’t quite awake yet, which meant there was still time to do a little more snooping around.";
        sentence.spanishLine1 =
            "Lily todavía no estaba del todo despierta, lo que significaba que todavía había tiempo para fisgonear un poco más.";
        sentence.frenchLine1 =
            "Lily n'était pas encore complètement réveillée. J'avais donc encore le temps de fureter un peu.";
        sentence.germanLine1 =
            "Lily war noch nicht wach, es war also noch Zeit, ein bisschen herumzuschnüffeln.";
        sentence.russianLine1 =
            "Лили еще не до конца проснулась, а значит, у меня было немного времени, чтобы осмотреться.";
        sentence.portugueseLine1 = "Lily ainda não estava bem acordada, o que significava que ainda havia tempo para dar uma vasculhadinha.";
        sentence.line1Timer = 4.6f;
        sentence.line2 = string.Empty;
        sentence.englishLine2 = string.Empty;
        sentence.spanishLine2 = string.Empty;
        sentence.line2Timer = 0.0f;
        sentence.normalLineNumber = 10; //Lily wasn't quite awake
        // Runs after every field above has been assigned, so it sees the new values.
        sentence.TranslateText();
    }

    public void ChangeToSecondTimePuzzleUse()
    {
    }

    /// <summary>
    /// Redisplays the inventory before switching it to the notes view.
    /// </summary>
    IEnumerator DelayNotes()
    {
        yield return new WaitForSeconds(2.0f);
        inventory.DisplayInventory();
        inventory.ChangeToNotes();
    }

    /// <summary>
    /// Has the signature of a tk2d AnimationCompleted callback. Only the "GivePuzzleBox" clip
    /// triggers GotTheKey; other clips are ignored.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case ("GivePuzzleBox"):
                GotTheKey();
                break;

        }
    }
    
    /// <summary>
    /// Both flags are set together so that arrival in Update runs UsePuzzle.
    /// </summary>
    public void ClickedOnWithPuzzle()
    {
        withPuzzle = true;
        clickedOn = true;
    }

    /// <summary>
    /// If givenPuzzleForLily is false, the fearless line plays with audio 9; otherwise the
    /// not-awake line plays with audio 10. After 4 s the text clears and input and the cursor are
    /// restored.
    /// </summary>
    IEnumerator Text()
    {
        if (!GameProgress.current.givenPuzzleForLily)
        {
            text.text = lilyWasFearless;
            speakAudio.FindAndPlay(9);
        }
        else
        {
            text.text = lilyWasntQuiteAwakeLine;
            speakAudio.FindAndPlay(10);
        }
        yield return new WaitForSeconds(4.0f);
        text.text = string.Empty;

        CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
        stop.UnFreezePlayerInput();
        CursorManager hide = Camera.main.GetComponent<CursorManager>();
        hide.HideCursor = false;
        // Uses the cursor field cached in SetUp, not the local hide.
        cursor.ShowInventoryY(true);
    }

    /// <summary>
    /// Freezes input and hides the cursor until Text undoes both after 4 s.
    /// </summary>
    public void ClickDescribed()
    {
        CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();
        stop.FreezePlayerInput();
        CursorManager hide = Camera.main.GetComponent<CursorManager>();
        hide.HideCursor = true;
        StartCoroutine(Text());

    }
}
