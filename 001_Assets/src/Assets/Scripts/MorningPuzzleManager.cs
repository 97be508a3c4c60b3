/*
 * Runs a single bedroom puzzle scene as a state machine: the player gathers shirt, stick,
 * trousers, boots and sweater while a character called Dougal moves through a chain of sprite
 * states. Each frame Update raycasts from the mouse or controller cursor to set hover text, and
 * while `idle` is true a click or the A button goes to CheckClick. CheckClick picks a branch from
 * the tag and name of the object hit and from the item on the cursor. Each branch swaps sprite
 * GameObjects, shows a localized line, plays audio and starts a timed coroutine. tk2d animation
 * completions come back through HitCompleteDelegate, which keys on clip names and moves the next
 * step on. The `talking` and `idle` flags, paired with ClickedOnSomething and UnFreezeInventory,
 * decide when the player may act again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pewter.Core;
using Assets.Scripts.Utils;
using Zenject;

/// <summary>
/// Keeps two sets of progress: its own bool fields, and the matching flags on
/// `GameProgress.current`. Whenever a flag changes, the HintManager is refreshed.
/// </summary>
public class MorningPuzzleManager : MonoBehaviour
{
    /// <summary>
    /// `hoverHit` is filled by the raycast run each frame for hover text, and `hit` by the raycast
    /// run on a click. The click handlers read `hit` again after their raycast, for example to
    /// destroy the clicked object.
    /// </summary>
    RaycastHit hit, hoverHit;
    public GameObject inventory;
    /// <summary>
    /// Fetched from this same GameObject. It holds the cursor's held item (`currentItem`), its
    /// hover text, its hidden state and the hotspot display that the click branches test and
    /// change.
    /// </summary>
    CursorManager cursor;

    /// <summary>
    /// Set active at scene start. Its BlacknessFade component also runs the fade-out before the
    /// next scene loads.
    /// </summary>
    public GameObject blackness;

    /// <summary>
    /// Local puzzle state. The progress flags set here are copied to `GameProgress.current` under
    /// sometimes different names: `hasSweater` becomes `hasJumper` and `lilyOffSweater` becomes
    /// `jumperIsFree`. `sandwichOnSweater` only changes which Lily branch runs.
    /// </summary>
    public bool idle, hasShirt, hasStick, hasTrousers, hasBoots, hasSweater, dougalHasBadBreath, lilyOffSweater, sandwichOnSweater, dougalChewingJumper, fullyDressed;

    public GameObject sweater, sweaterHotSpot, chewSweater, stick;

    /// <summary>
    /// Each player pose or animation is its own GameObject. A pose change deactivates the current
    /// one and activates the next, so a new animation must have its idle pose switched off or two
    /// poses show together.
    /// </summary>
    public GameObject SynovoIdle, SynovoIdleWithShirt, SynovoIdleWithSweater, SynovoShirtGrab, SynovoGiveMeStick, SynovoTrouserReachFail, SynovoTrouserReachFailNoShirt, SynovoTrouserReachWithStick, SynovoFindSandwich, SynovoPutSandwichAway, SynovoStickGrab,
        SynovoBootsGrab, SynovoBootsGrabWithSweater, SynovoSandwichFind, SynovoSpinDougal, SynovoSpinDougal2, SynovoGiveDougalSandwich, SynovoThrowingSandwich, SynovoTakingSweater, SynovoLeaving, SynovoTouchFloor;

    /// <summary>
    /// Dougal's states, swapped in the same way. Their order runs from under the shirt, to chewing
    /// the stick, to no stick, to bad breath, to rolling, to chewing the sweater, to sleeping with
    /// the stick, to leaving.
    /// </summary>
    public GameObject DougalUnderShirt, DougalChewingStick, DougalChewingStickHotSpot, DougalStickYawn, DougalNoStick, DougalEatSandwich, DougalBadBreatheRight, DougalRollLeft, DougalRollRight, DougalOnHisBack, DougalBiteSweater,
        DougalChewSweaterLeft, DougalRollWithSweaterRight, DougalChewSweaterRight, DougalChewSweaterHotSpot, DougalChewSweaterYawn, DougalLostSweaterGainStick, DougalSleepWithStick, DougalLeave, Dougal;

    public GameObject Lily, lilyRollLeft, lilyIdleLeft, lilyAnnoyed;

    public GameObject monologue, sandwich;

    /// <summary>
    /// While true, Update skips hover updates and CheckClick ignores clicks. It is cleared mainly
    /// by DelayTextGoingBlank once a spoken line's time runs out.
    /// </summary>
    public bool talking = false;

    public Texture2D halfSandwich;

    public GameObject textDisplayBox;
    /// <summary>
    /// Text component on `textDisplayBox`. CheckClick treats any non-empty text as "a line is
    /// showing" and ignores clicks until it is cleared.
    /// </summary>
    Text text;
    /// <summary>
    /// Supplies the localized strings by index through `lines`. The index given to `lines` and the
    /// number given to FindAndPlay are chosen separately at each call site.
    /// </summary>
    LanguageManager checkLanguage;

    /// <summary>
    /// Activated only when OpeningLines ends. The hotspot objects are hidden or moved as the puzzle
    /// goes on, so their hint markers stop pointing at finished steps.
    /// </summary>
    public GameObject XboxController, dougalsHotSpot, lilyHotSpot, bootsHotSpot, trousersHotSpot;

    public GameObject hintManager, dialogueAudio;
    /// <summary>
    /// Taken from `dialogueAudio` in Start. FindAndPlay is given a clip number that matches the
    /// line shown at the same time.
    /// </summary>
    DialogueAudio speakAudio;

    /// <summary>
    /// Set by CheckState once all four clothing flags are true. It stops
    /// DelayReturnControlAfterBoots from giving control back while the leaving sequence plays.
    /// </summary>
    public bool dougalLeaving;

    public GameObject sfxManager;
    SFXManager sfx;

    public GameObject loopingLilySounds, loopingDougalChewingStick, loopingDougalChewJumperAndYawn, loopingDougalBadBreathe, stickOnFloor, cursorTextHolder;

    /// <summary>
    /// Zenject fills this field. It is used only for the mouse position when the controller is not
    /// in use.
    /// </summary>
    [Inject]
    private InputWrapper _inputWrapper;

    // Use this for initialization
    void Start()
    {

        // Start resets the scene's progress flags, refreshes hints and caches components. It then
        // locks input through ClickedOnSomething, so nothing can be clicked during the timed
        // opening lines. OpeningLines later undoes that lock.
        sfx = sfxManager.GetComponent<SFXManager>();

        /*Progress reset*/
        GameProgress.current.hasTrousers = false;
        // Resets the shared progress so hints reflect a fresh puzzle each time the scene starts.
        // The local bool fields are not reset here and keep their Inspector values.
        GameProgress.current.hasShirt = false;
        GameProgress.current.hasBoots = false;
        GameProgress.current.hasStick = false;
        GameProgress.current.dougalHasBadBreath = false;
        GameProgress.current.jumperIsFree = false;
        GameProgress.current.dougalChewingJumper = false;
        GameProgress.current.hasJumper = false;
        GameProgress.current.fullyDressed = false;

        // UpdateHints must run after the progress reset so the hints start from a fresh state.
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();

        speakAudio = dialogueAudio.GetComponent<DialogueAudio>();

        cursor = GetComponent<CursorManager>();
        // Hotspots stay hidden until UnFreezeInventory(true) shows them again at the end of
        // OpeningLines.
        cursor.HideHotSpots();

        blackness.SetActive(true);

        text = textDisplayBox.GetComponent<Text>();
        checkLanguage = textDisplayBox.GetComponent<LanguageManager>();
        // Set `talking` true and `idle` false together to block both hover and click handling
        // until OpeningLines restores them.
        talking = true;
        idle = false;

        StartCoroutine(OpeningLines());

        // Freezes the inventory, hides the Y button, cursor and hotspots for the intro.
        // StartCoroutine only schedules OpeningLines, so this lock is in place before the
        // coroutine's first wait ends.
        ClickedOnSomething(true, true, true, true);
    }

    /// <summary>
    /// Repeats the progress reset and restarts OpeningLines when a level loads. It does not fetch
    /// `speakAudio` or `checkLanguage` again, so both must already be set by Start before
    /// OpeningLines reaches them.
    /// </summary>
    void OnLevelWasLoaded()
    {
        /*Progress reset*/
        GameProgress.current.hasTrousers = false;
        GameProgress.current.hasShirt = false;
        GameProgress.current.hasBoots = false;
        GameProgress.current.hasStick = false;
        GameProgress.current.dougalHasBadBreath = false;
        GameProgress.current.jumperIsFree = false;
        GameProgress.current.dougalChewingJumper = false;
        GameProgress.current.hasJumper = false;
        GameProgress.current.fullyDressed = false;

        cursor = GetComponent<CursorManager>();

        blackness.SetActive(true);

        text = textDisplayBox.GetComponent<Text>();
        talking = true;
        idle = false;

        StartCoroutine(OpeningLines());
    }

    IEnumerator OpeningLines()
    {
        yield return new WaitForSeconds(1.0f);
        speakAudio.FindAndPlay(10);
        text.text = checkLanguage.lines[0];
        yield return new WaitForSeconds(4.8f);
        text.text = checkLanguage.lines[1];
        yield return new WaitForSeconds(5.5f);
        // Swaps the idle pose for the floor-touch pose. SynovoIdle stays off after this, so later
        // clicks such as the shirt grab switch off an already inactive object.
        SynovoIdle.SetActive(false);
        SynovoTouchFloor.SetActive(true);
        sfx.PlayDesiredSound(16);
        text.text = checkLanguage.lines[2];
        yield return new WaitForSeconds(5.3f);
        talking = false;
        text.text = string.Empty;
        idle = true;
        // Undoes the Start lock and shows cursor and hotspots. The controller object appears only
        // from here on.
        UnFreezeInventory(true);
        XboxController.SetActive(true);
    }

    /// <summary>
    /// Hover text is refreshed every frame whenever no line is playing. Clicks are handled only
    /// while `idle`, and only when the cursor is not busy with the inventory. Mouse button 0 and
    /// the A button take the same path.
    /// </summary>
    void Update()
    {
        // `InputBlocked` comes from the CursorManager. Checking it here keeps hover text from
        // changing while the cursor says input is blocked.
        if (!talking && !cursor.lookingAtInventory && !cursor.InputBlocked)
        {
            SetCursorBeforeClick();
        }

        if (idle == true)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) && !cursor.inventorySelectClick && !cursor.lookingAtInventory)
            {
                if (!cursor.InputBlocked)
                {
                    CheckClick();
                }
            }

            // The A button goes through the same guards as the mouse. A frame where both are
            // pressed calls CheckClick twice.
            if (Input.GetButtonDown("A") && !cursor.inventorySelectClick && !cursor.lookingAtInventory)
            {
                if (!cursor.InputBlocked)
                {
                    CheckClick();
                }
            }
        }
    }

    /// <summary>
    /// Builds a ray from the cursor position and sets `cursorText` and the hover look from whatever
    /// it hits. The checks are independent `if`s, so an object matching none of them leaves the
    /// cursor as it was in the previous frame.
    /// </summary>
    void SetCursorBeforeClick()
    {
        Ray ray = new Ray();
        Vector2 point = new Vector2();

        // In controller mode the cursor is a world-space transform. Its position is projected to
        // screen space first, so both input modes build the ray with ScreenPointToRay.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            point = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            ray = Camera.main.ScreenPointToRay(point);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

        // Range 1000 units. On a miss `hoverHit.transform` is null and nothing below runs.
        Physics.Raycast(ray, out hoverHit, 1000f);
        if (hoverHit.transform)
        {
            // Named objects carry a Sentence component with their hover string. Objects matched by
            // name but lacking that component would throw here.
            if ((hoverHit.transform.tag == "Lily"))
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Trousers")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Boots")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Exit")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Lily")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Stick")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "Sweater")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            if (hoverHit.transform.gameObject.name == "ChewSweater")
            {
                cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                cursor.SetToOnHover();
            }

            // The background resets the cursor and clears both the stored text and the on-screen
            // text holder. Only this branch clears `cursorTextHolder`.
            if ((hoverHit.transform.tag == "Background") && !cursor.lookingAtInventory)
            {
                cursor.SetToNormal();
                cursor.cursorText = string.Empty;
                cursorTextHolder.GetComponent<Text>().text = string.Empty;
            }

            // Inventory slots show the slot's item name instead of a Sentence string.
            if (hoverHit.transform.tag == "Item")
            {
                Slot mySlot = hoverHit.transform.gameObject.GetComponent<Slot>();
                cursor.SetToOnHover();
                cursor.cursorText = mySlot.currentItem;
            }

            // Both branches set the same hover look and the Sentence string, so the shirt state
            // does not change the hover result.
            if (hoverHit.transform.tag == "DougalBedroom")
            {
                if (hasShirt)
                {
                    cursor.SetToOnHover();
                    cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                }

                else
                {
                    cursor.SetToOnHover();
                    cursor.cursorText = hoverHit.transform.gameObject.GetComponent<Sentence>().cursorString;
                }
            }
        }
    }

    /// <summary>
    /// Resolves a click into one puzzle step. A tag switch runs first, then a name switch; both use
    /// the same hit, so an object whose tag and name both match has both branches run. Held-item
    /// tests compare `cursor.currentItem` against "Stick", "Sandwich" and "Half Sandwich". An empty
    /// cursor is "Hover", "Regular" or the empty string.
    /// </summary>
    void CheckClick()
    {
        // Rejects clicks while a line is playing, while text is still on screen, while the cursor
        // is hidden, or while any sequence has cleared `idle`. This is the main guard against
        // starting two steps at once.
        if (talking || text.text != string.Empty || cursor.HideCursor || !idle)
        {
            return;
        }

        Ray ray = new Ray();
        Vector2 point = new Vector2();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            point = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            ray = Camera.main.ScreenPointToRay(point);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

        // Same ray building as the hover path, but the result goes into `hit`. On a miss
        // `hit.transform` is null and the click does nothing.
        Physics.Raycast(ray, out hit, 1000f);
        if (hit.transform)
        {

            // Dispatch by tag. "Sentence" does nothing. "Lily" handles Lily only before she has
            // moved off the sweater and before the sweater is taken.
            switch (hit.transform.tag)
            {
                case "Sentence":
                    break;

                case "Lily":
                    if (!hasSweater && !lilyOffSweater)
                    {
                        ClickedOnSomething(true, true, true, true);
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            text.text = checkLanguage.lines[3];
                            StartCoroutine(DelayTextShowingUp(3.5f, 3.5f, checkLanguage.lines[4], true, true));
                            speakAudio.FindAndPlay(11);
                        }
                        else if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[5];
                            StartCoroutine(DelayTextShowingUp(3.9f, 2.8f, checkLanguage.lines[6], true, true));
                            speakAudio.FindAndPlay(21);
                        }
                        else if (cursor.currentItem == "Sandwich")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[7];
                            speakAudio.FindAndPlay(29);
                            StartCoroutine(DelayTextGoingBlank(3.2f, true, true));
                        }
                        else if (cursor.currentItem == "Half Sandwich")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[8];
                            speakAudio.FindAndPlay(20);
                            StartCoroutine(DelayTextGoingBlank(4.6f, true, true));
                        }
                    }

                    break;
            }

            // Dispatch by the hit object's name. These branches carry the puzzle progress.
            switch (hit.transform.gameObject.name)
            {
                // Clicking the sleeping Dougal only gives a remark. It drops any held item and
                // returns control after 4 s.
                case "DougalSleepWithStick":
                    idle = false;
                    ClickedOnSomething(true, true, true, true);
                    speakAudio.FindAndPlay(0);
                    talking = true;
                    text.text = checkLanguage.lines[9];
                    StartCoroutine(DelayTextGoingBlank(4.0f, true, true));
                    cursor.EmptyCursor();
                    break;

                // Holding the stick succeeds; anything else plays the failed reach. The object is
                // destroyed 1.4 s after success so it can no longer be clicked.
                case "Trousers":
                    idle = false;
                    ClickedOnSomething(true, true, true, true);
                    // The two tests are separate `if`s, but they cannot both be true:
                    // ReachForTrousersAndFail does not change `currentItem`.
                    if (cursor.currentItem != "Stick")
                    {
                        ReachForTrousersAndFail();
                    }
                    if (cursor.currentItem == "Stick")
                    {
                        ReachForTrousersAndSucceed();
                        cursor.EmptyCursor();
                        StartCoroutine(DestroyAfterTime(hit.transform.gameObject, 1.4f));
                    }
                    break;

                // Starts the shirt grab. The lock is applied only when the shirt is not yet taken.
                // The "GrabShirt" clip completion unlocks again.
                case "DougalUnderShirt":
                    if (!hasShirt)
                    {
                        ClickedOnSomething(true, true, true, true);
                    }
                    StartCoroutine(TakeShirtOffDougal());
                    break;

                // Plays the "give me the stick" pose. Its "Dialogue_GiveMeStick" clip completion
                // restores the shirt idle pose, while DelayTextGoingBlank gives control back after
                // 2.6 s.
                case "DougalChewingStick":
                    talking = true;
                    ClickedOnSomething(true, true, true, true);
                    idle = false;
                    text.text = checkLanguage.lines[10];
                    SynovoIdleWithShirt.SetActive(false);
                    SynovoGiveMeStick.SetActive(true);
                    tk2dSpriteAnimator horrorAnim = SynovoGiveMeStick.GetComponent<tk2dSpriteAnimator>();
                    horrorAnim.Play();
                    // Assigning with `=` replaces any handler already on that animator. Every
                    // animator in this class is pointed at the single HitCompleteDelegate, which
                    // tells clips apart by name.
                    horrorAnim.AnimationCompleted = HitCompleteDelegate;
                    speakAudio.FindAndPlay(9);
                    StartCoroutine(DelayTextGoingBlank(2.6f, true, true));
                    break;

                case "DougalStickYawn":
                    break;

                // Dougal after losing the stick. The sandwich moves the puzzle on through
                // GiveDougalSandwich; the stick or an empty cursor only gives a line.
                case "DougalNoStick":
                    if (cursor.currentItem == "Sandwich")
                    {
                        ClickedOnSomething(true, true, true, true);
                        GiveDougalSandwich();
                        cursor.EmptyCursor();
                        idle = false;
                    }

                    else if (cursor.currentItem == "Stick")
                    {
                        ClickedOnSomething(true, true, true, true);
                        speakAudio.FindAndPlay(32);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[11];
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                        cursor.EmptyCursor();
                    }

                    else
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[12];
                        speakAudio.FindAndPlay(3);
                        StartCoroutine(DelayTextGoingBlank(3.9f, true, true));
                    }
                    break;

                // Dougal with bad breath. The stick rolls him left, and RollDougalLeft hides his
                // hotspot. The checks are an if/else-if, then a separate `if` for the half
                // sandwich.
                case "DougalBadBreatheRight":
                    if (cursor.currentItem == "Stick")
                    {
                        ClickedOnSomething(true, true, true, true);
                        RollDougalLeft();
                        cursor.EmptyCursor();
                    }
                    else if (cursor.currentItem == "Regular" || cursor.currentItem == "Hover" || cursor.currentItem == string.Empty)
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[13];
                        speakAudio.FindAndPlay(35);
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                    }

                    // Separate from the chain above. A "Half Sandwich" cursor matches none of the
                    // earlier tests, so only this branch runs for it.
                    if (cursor.currentItem == "Half Sandwich")
                    {
                        cursor.EmptyCursor();
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[14];
                        speakAudio.FindAndPlay(6);
                        StartCoroutine(DelayTextGoingBlank(3.7f, true, true));
                    }
                    break;

                // Dougal on his back. Only an empty cursor or the half sandwich gets a reply;
                // other held items leave the click with no effect.
                case "DougalOnHisBack":
                    if (cursor.currentItem == "Regular" || cursor.currentItem == "Hover" || cursor.currentItem == string.Empty)
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[15];
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                    }

                    if (cursor.currentItem == "Half Sandwich")
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[16];
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                        cursor.EmptyCursor();
                    }
                    break;

                // Holding the stick here starts the roll to the right with the sweater. The same
                // roll also runs after the "DougalGrabSweater" clip completes.
                case "DougalChewSweaterLeft":
                    if (cursor.currentItem == "Stick")
                    {
                        ClickedOnSomething(true, true, true, true);
                        RollDougalRightWithSweater();
                        cursor.EmptyCursor();
                    }

                    else
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[17];
                        speakAudio.FindAndPlay(18);
                        StartCoroutine(DelayTextGoingBlank(3.3f, true, true));
                    }
                    break;

                case "DougalChewSweaterRight":
                    if (cursor.currentItem == "Regular" || cursor.currentItem == "Hover" || cursor.currentItem == string.Empty)
                    {
                        talking = true;
                        idle = false;
                        ClickedOnSomething(true, true, true, true);
                        text.text = checkLanguage.lines[18];
                        speakAudio.FindAndPlay(4);
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                    }

                    if (cursor.currentItem == "Stick")
                    {
                        cursor.EmptyCursor();
                        talking = true;
                        idle = false;
                        ClickedOnSomething(true, true, true, true);
                        text.text = checkLanguage.lines[19];
                        speakAudio.FindAndPlay(1);
                        StartCoroutine(DelayTextGoingBlank(2.5f, true, true));
                    }
                    break;

                // Clicking Dougal himself during the yawn gives a line only. The sweater is taken
                // through the "ChewSweater" object below.
                case "DougalChewSweaterYawn":
                    if (cursor.currentItem == "Stick")
                    {
                        cursor.EmptyCursor();
                        talking = true;
                        idle = false;
                        ClickedOnSomething(true, true, true, true);
                        text.text = checkLanguage.lines[20];
                        speakAudio.FindAndPlay(22);
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));

                    }
                    else
                    {
                        talking = true;
                        idle = false;
                        ClickedOnSomething(true, true, true, true);
                        text.text = checkLanguage.lines[21];
                        speakAudio.FindAndPlay(4);
                        StartCoroutine(DelayTextGoingBlank(2f, true, true));
                    }
                    break;

                case "ChewSweater":
                    if (cursor.currentItem == "Stick")
                    {
                        if (DougalChewSweaterYawn.activeSelf)
                        {
                            ClickedOnSomething(true, true, true, true);
                            chewSweater.SetActive(false);
                            StartCoroutine(ReplaceWithStick());
                            // The stick is used up: its inventory slot is emptied here, and the
                            // cursor is emptied after the if/else.
                            cursor.EmptyCurrentSlot();
                            DougalChewSweaterHotSpot.SetActive(false);
                        }
                        else
                        {
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[22];
                            speakAudio.FindAndPlay(16);
                            StartCoroutine(DelayTextGoingBlank(2.2f, true, true));
                        }
                        cursor.EmptyCursor();
                    }
                    else
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[23];
                        speakAudio.FindAndPlay(8);
                        StartCoroutine(DelayTextGoingBlank(4f, true, true));
                    }
                    break;

                // Clicking empty background while holding an item either hides the inventory
                // panel, if it is showing, or drops the item from the cursor.
                case "NewBackground":
                    if (cursor.currentItem != string.Empty)
                    {
                        InventoryManager inventoryManager = inventory.GetComponent<InventoryManager>();
                        if (inventoryManager.showingDisplay)
                        {
                            inventoryManager.moveUpToHide = true;
                        }
                        else
                        {
                            cursor.EmptyCursor();
                        }
                    }
                    break;

                case "Stick":
                    if (!DougalStickYawn.activeSelf)
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        text.text = checkLanguage.lines[24];
                        speakAudio.FindAndPlay(14);
                        StartCoroutine(DelayTextGoingBlank(4.5f, true, true));
                    }
                    else
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        DougalChewingStickHotSpot.SetActive(false);
                        text.text = checkLanguage.lines[43];
                        speakAudio.FindAndPlay(30);
                        // Unfreezes the inventory after 2 s but leaves the cursor hidden.
                        // TakeStick shows the cursor again at 2.2 s, and only for mouse users.
                        StartCoroutine(DelayTextGoingBlank(2.0f, false, true));
                        StartCoroutine(TakeStick());
                    }
                    break;

                // Before Lily moves, every item only gives a line. After she moves, the half
                // sandwich starts ThrowSandwich and uses up its slot. The tests are separate
                // `if`s, but each branch empties the cursor, so only one matches.
                case "Sweater":
                    if (lilyOffSweater)
                    {
                        if (cursor.currentItem == "Regular" || cursor.currentItem == "Hover" || cursor.currentItem == string.Empty)
                        {
                            talking = true;
                            idle = false;
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            StartCoroutine(DelayTextShowingUp(0.0f, 4f, checkLanguage.lines[25], true, true));
                            speakAudio.FindAndPlay(15);
                        }

                        if (cursor.currentItem == "Half Sandwich")
                        {
                            ThrowSandwich();
                            // `SlotClickedOn` is the inventory slot the half sandwich was picked
                            // from. Emptying it removes the item from the inventory as well as
                            // from the cursor.
                            Slot mySlot = cursor.SlotClickedOn.GetComponent<Slot>();
                            mySlot.EmptyThisSlot();
                            idle = false;
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            sweaterHotSpot.SetActive(false);
                        }
                        if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            talking = true;
                            idle = false;
                            ClickedOnSomething(true, true, true, true);
                            speakAudio.FindAndPlay(5);
                            text.text = checkLanguage.lines[26];
                            StartCoroutine(DelayTextGoingBlank(3.1f, true, true));
                        }
                    }

                    else
                    {
                        if (cursor.currentItem == "Regular" || cursor.currentItem == "Hover" || cursor.currentItem == string.Empty)
                        {
                            cursor.cursorText = string.Empty;
                            cursor.SetToNormal();
                            talking = true;
                            idle = false;
                            ClickedOnSomething(true, true, true, true);
                            text.text = checkLanguage.lines[27];
                            speakAudio.FindAndPlay(33);
                            StartCoroutine(DelayTextGoingBlank(3.2f, true, true));

                        }
                        if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[26];
                            speakAudio.FindAndPlay(5);
                            StartCoroutine(DelayTextGoingBlank(3.1f, true, true));
                        }

                        if (cursor.currentItem == "Sandwich" || cursor.currentItem == "Half Sandwich")
                        {
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[27];
                            speakAudio.FindAndPlay(33);
                            StartCoroutine(DelayTextGoingBlank(3.2f, true, true));

                        }
                    }
                    break;

                // Boots can be taken only after the trousers. Before that, clicking them gives a
                // refusal line.
                case "Boots":
                    if (!hasTrousers)
                    {
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            cursor.cursorText = string.Empty;
                            cursor.SetToNormal();
                            talking = true;
                            idle = false;
                            ClickedOnSomething(true, true, true, true);
                            text.text = checkLanguage.lines[30];
                            speakAudio.FindAndPlay(24);
                            StartCoroutine(DelayTextGoingBlank(5.5f, true, true));
                        }
                        if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[31];
                            speakAudio.FindAndPlay(17);
                            StartCoroutine(DelayTextGoingBlank(3.8f, true, true));
                        }
                    }

                    else
                    {
                        // Takes the boots. Progress is recorded at once and the boots object is
                        // destroyed after 0.5 s. The text-clear call passes false/false, so after
                        // 2 s it only clears `talking` and sets `idle`. The inventory and cursor
                        // stay locked until DelayReturnControlAfterBoots runs from the boots
                        // clip's completion.
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            ClickedOnSomething(true, true, true, true);
                            idle = false;
                            TakeBoots();
                            GameProgress.current.hasBoots = true;
                            HintManager myHints = hintManager.GetComponent<HintManager>();
                            myHints.UpdateHints();
                            hasBoots = true;
                            StartCoroutine(DestroyAfterTime(hit.transform.gameObject, 0.5f));
                            talking = true;
                            text.text = checkLanguage.lines[42];
                            speakAudio.FindAndPlay(2);
                            StartCoroutine(DelayTextGoingBlank(2, false, false));
                        }
                        else if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[31];
                            speakAudio.FindAndPlay(17);
                            StartCoroutine(DelayTextGoingBlank(2f, true, true));
                        }

                        if (cursor.currentItem == "Sandwich" || cursor.currentItem == "Half Sandwich")
                        {
                            speakAudio.FindAndPlay(31);
                            cursor.EmptyCursor();
                            ClickedOnSomething(true, true, true, true);
                            talking = true;
                            idle = false;
                            text.text = checkLanguage.lines[32];
                            StartCoroutine(DelayTextGoingBlank(2.7f, true, true));
                        }
                    }

                    break;

                // Second handler for an object named "Lily", with the same first branch as the tag
                // case. Its other branches cover Lily after she has rolled off the sweater and
                // after the sandwich has been thrown.
                case "Lily":
                    if (!hasSweater && !lilyOffSweater)
                    {
                        ClickedOnSomething(true, true, true, true);
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            text.text = checkLanguage.lines[3];
                            StartCoroutine(DelayTextShowingUp(3.5f, 3.5f, checkLanguage.lines[4], true, true));
                            speakAudio.FindAndPlay(11);
                        }
                        else if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[5];
                            StartCoroutine(DelayTextShowingUp(3.9f, 2.8f, checkLanguage.lines[6], true, true));
                            speakAudio.FindAndPlay(21);
                        }
                        else if (cursor.currentItem == "Sandwich")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[7];
                            speakAudio.FindAndPlay(29);
                            StartCoroutine(DelayTextGoingBlank(3.2f, true, true));
                        }
                        else if (cursor.currentItem == "Half Sandwich")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[8];
                            speakAudio.FindAndPlay(20);
                            StartCoroutine(DelayTextGoingBlank(4.6f, true, true));
                        }
                    }

                    if (!hasSweater && lilyOffSweater && !sandwichOnSweater)
                    {
                        ClickedOnSomething(true, true, true, true);
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            StartCoroutine(DelayTextShowingUp(0.0f, 4f, checkLanguage.lines[25], true, true));
                            speakAudio.FindAndPlay(15);
                        }

                        else if (cursor.currentItem == "Stick")
                        {
                            cursor.EmptyCursor();
                            text.text = checkLanguage.lines[5];
                            StartCoroutine(DelayTextShowingUp(3.9f, 2.8f, checkLanguage.lines[6], true, true));
                            speakAudio.FindAndPlay(21);
                        }
                        else if (cursor.currentItem == "Sandwich")
                        {
                            text.text = checkLanguage.lines[7];
                            cursor.EmptyCursor();
                            speakAudio.FindAndPlay(29);
                            StartCoroutine(DelayTextGoingBlank(3.2f, true, true));
                        }
                        else if (cursor.currentItem == "Half Sandwich")
                        {
                            text.text = checkLanguage.lines[8];
                            cursor.EmptyCursor();
                            speakAudio.FindAndPlay(20);
                            StartCoroutine(DelayTextGoingBlank(4.6f, true, true));
                        }
                    }

                    if (sandwichOnSweater)
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        cursor.EmptyCursor();
                        StartCoroutine(DelayTextShowingUp(0.0f, 4f, checkLanguage.lines[25], true, true));
                        speakAudio.FindAndPlay(15);
                    }
                    break;

                // Leaving needs all four clothing flags and an empty cursor. It plays
                // SynovoLeaving, whose completion handler is expected to hit the "GetOutOfBed"
                // case and load the next scene.
                case "Exit":
                    if (hasSweater && hasBoots && hasShirt && hasTrousers
                        && (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty))
                    {
                        if (!talking && idle)
                        {
                            ClickedOnSomething(true, true, true, true);
                            idle = false;
                            SynovoIdleWithSweater.SetActive(false);
                            SynovoLeaving.SetActive(true);
                            tk2dSpriteAnimator fuck = SynovoLeaving.GetComponent<tk2dSpriteAnimator>();
                            fuck.AnimationCompleted = HitCompleteDelegate;
                            sfx.PlayDesiredSound(1);
                            Hub.Platform.UnlockAchievement(25);
                        }
                    }
                    else if (!talking && idle)
                    {
                        ClickedOnSomething(true, true, true, true);
                        talking = true;
                        idle = false;
                        if (cursor.currentItem == "Hover" || cursor.currentItem == "Regular" || cursor.currentItem == string.Empty)
                        {
                            text.text = checkLanguage.lines[33];
                            speakAudio.FindAndPlay(12);
                            StartCoroutine(DelayTextGoingBlank(2.8f, true, true));
                        }
                        else
                        {
                            text.text = checkLanguage.lines[34];
                            cursor.EmptyCursor();
                            speakAudio.FindAndPlay(34);
                            StartCoroutine(DelayTextGoingBlank(1.6f, true, true));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Locks input for the length of a sequence. The four flags control inventory use, the Y
    /// button, the cursor and the hotspots. Every call in this class passes all true.
    /// UnFreezeInventory is the counterpart; it re-enables everything.
    /// </summary>
    void ClickedOnSomething(bool freezeInventoryUse, bool hideYButton, bool hideCursor, bool hideHotSpots)
    {
        if (freezeInventoryUse)
        {
            InventoryManager myInventory = inventory.GetComponent<InventoryManager>();
            // Disabling the InventoryManager component stops Unity calling its Update, which
            // blocks inventory interaction without hiding what is shown.
            myInventory.enabled = false;
        }

        if (hideYButton)
        {
            InventoryManager myInventory = inventory.GetComponent<InventoryManager>();
            myInventory.HideYButton();
        }

        if (hideCursor)
        {
            cursor.HideCursor = true;
        }

        if (hideHotSpots)
        {
            cursor.HideHotSpots();
        }
    }

    /// <summary>
    /// Re-enables the inventory and its Y button every time. The cursor and hotspots come back only
    /// when `showCursor` is true, so a sequence can hand back inventory use while the cursor stays
    /// hidden.
    /// </summary>
    void UnFreezeInventory(bool showCursor)
    {
        InventoryManager myInventory = inventory.GetComponent<InventoryManager>();
        myInventory.enabled = true;
        myInventory.ShowYButton();
        if (showCursor)
        {
            cursor.HideCursor = false;
            cursor.ShowHotSpots();
        }
    }

    /// <summary>
    /// Waits `time`, clears the text, then normally sets `talking` false and `idle` true. The
    /// unfreeze step is optional, so callers that pass false leave the lock to an
    /// animation-completion handler.
    /// </summary>
    IEnumerator DelayTextGoingBlank(float time, bool showCursor, bool unfreezeInventory)
    {
        yield return new WaitForSeconds(time);
        text.text = string.Empty;
        // While the trouser-success pose is active, clearing the text does not give control back.
        // The "SynovoTrouserReachSuccess" completion handler does that instead.
        if (!SynovoTrouserReachWithStick.activeSelf)
        {
            talking = false;
            idle = true;
        }
        if (unfreezeInventory)
        {
            UnFreezeInventory(showCursor);
        }
    }

    /// <summary>
    /// Shows `newText` after `time`, then chains to DelayTextGoingBlank for `textTime`. For
    /// example, (4, 8) shows text at 4 s and clears it at 12 s.
    /// </summary>
    IEnumerator DelayTextShowingUp(float time, float textTime, string newText, bool showCursor, bool unfreeInventory)
    {
        yield return new WaitForSeconds(time);
        text.text = newText;
        StartCoroutine(DelayTextGoingBlank(textTime, showCursor, unfreeInventory));
    }

    /// <summary>
    /// Takes the stick from Dougal. It stops the yawn loop, records the stick and plays the grab.
    /// After 1.2 s it switches Dougal to the no-stick sprite and adds "Stick" to the inventory;
    /// after a further 1 s it opens the inventory and shows the mouse cursor.
    /// </summary>
    IEnumerator TakeStick()
    {
        sfx.PlayDesiredSound(5);
        loopingDougalChewingStick.SetActive(false);
        stick.SetActive(false);
        // The name overload of StopCoroutine only stops coroutines started by name. StickYawnCycle
        // is always started with its string name, so this call reaches it.
        StopCoroutine("StickYawnCycle");
        DougalChewingStick.SetActive(false);
        DougalStickYawn.SetActive(true);
        DougalStickYawn.GetComponent<tk2dSpriteAnimator>().Play("DougalYawnLoop");
        GameProgress.current.hasStick = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();
        hasStick = true;
        SynovoIdleWithShirt.SetActive(false);
        SynovoStickGrab.SetActive(true);
        tk2dSpriteAnimator anim = SynovoStickGrab.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        // 1.2 s matches the point in the grab where Dougal's sprite changes. Both stick sprites
        // are switched off in case the yawn cycle had swapped them.
        yield return new WaitForSeconds(1.2f);
        DougalStickYawn.SetActive(false);
        DougalChewingStick.SetActive(false);
        DougalNoStick.SetActive(true);
        InventoryManager tell = inventory.GetComponent<InventoryManager>();
        tell.FindAFreeSlot("Stick");
        StartCoroutine(ShowInventory(1f));
        yield return new WaitForSeconds(1.0f);
        // Controller users keep the cursor hidden at this point.
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            cursor.HideCursor = false;
        }
    }

    /// <summary>
    /// Throws the half sandwich onto the sweater. Timeline: the sandwich sprite appears at 1.05 s
    /// and hides at 4.25 s; Dougal switches to biting at 2 s; the sweater object is destroyed at 5
    /// s. The "DougalGrabSweater" clip completion then starts the roll right with the sweater.
    /// </summary>
    void ThrowSandwich()
    {
        SynovoIdleWithShirt.SetActive(false);
        SynovoThrowingSandwich.SetActive(true);
        tk2dSpriteAnimator anim = SynovoThrowingSandwich.GetComponent<tk2dSpriteAnimator>();
        // The "ThrowSandwich" clip completion restores the shirt idle pose and sets `idle`. The
        // text call below passes false/false, so the inventory and cursor remain locked after the
        // throw.
        anim.AnimationCompleted = HitCompleteDelegate;
        sandwichOnSweater = true;
        StartCoroutine(DelayDougalBiteSweater());
        tk2dSpriteAnimator myAnim = DougalBiteSweater.GetComponent<tk2dSpriteAnimator>();
        myAnim.AnimationCompleted = HitCompleteDelegate;
        StartCoroutine(DestroyAfterTime(sweater, 5));
        StartCoroutine(MakeSandwichLand());
        idle = false;
        ClickedOnSomething(true, true, true, true);
        talking = true;
        text.text = checkLanguage.lines[35];
        speakAudio.FindAndPlay(19);
        StartCoroutine(DelayTextGoingBlank(2f, false, false));
    }

    /// <summary>
    /// Sound first, then the sandwich sprite is shown for 3.2 s, from 1.05 s to 4.25 s after the
    /// throw.
    /// </summary>
    IEnumerator MakeSandwichLand()
    {
        sfx.PlayDesiredSound(8);
        yield return new WaitForSeconds(1.05f);
        sandwich.SetActive(true);
        yield return new WaitForSeconds(3.2f);
        sandwich.SetActive(false);
    }

    /// <summary>
    /// 2 s delay before Dougal moves from lying on his back to biting the sweater.
    /// </summary>
    IEnumerator DelayDougalBiteSweater()
    {
        yield return new WaitForSeconds(2.0f);
        DougalOnHisBack.SetActive(false);
        DougalBiteSweater.SetActive(true);
    }

    /// <summary>
    /// Swaps the stick for the sweater during the yawn. It stops the yawn cycle and freezes the
    /// yawn frame, plays the take pose, and after 1.17 s swaps Dougal to the lost-sweater sprite.
    /// The "DougalLostSweaterGainStick" completion then puts him to sleep and runs CheckState.
    /// </summary>
    IEnumerator ReplaceWithStick()
    {
        ClickedOnSomething(true, true, true, true);
        idle = false;
        loopingDougalChewJumperAndYawn.SetActive(false);
        SynovoIdleWithShirt.SetActive(false);
        SynovoTakingSweater.SetActive(true);
        sfx.PlayDesiredSound(7);
        // Stops the by-name SweaterYawnCycle so it cannot reactivate the chewing or yawn sprites
        // that are switched off below.
        StopCoroutine("SweaterYawnCycle");
        tk2dSpriteAnimator dougalAnim = DougalChewSweaterYawn.GetComponent<tk2dSpriteAnimator>();
        dougalAnim.Pause();
        tk2dSpriteAnimator anim = SynovoTakingSweater.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        yield return new WaitForSeconds(1.17f);
        DougalChewSweaterRight.SetActive(false);
        DougalChewSweaterYawn.SetActive(false);
        DougalLostSweaterGainStick.SetActive(true);
        tk2dSpriteAnimator tell = DougalLostSweaterGainStick.GetComponent<tk2dSpriteAnimator>();
        tell.AnimationCompleted = HitCompleteDelegate;
        // Sets the local flag and the shared `hasJumper` flag together, then refreshes hints.
        hasSweater = true;
        GameProgress.current.hasJumper = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();
    }

    /// <summary>
    /// Takes the sweater only if the DougalMorningState on the lost-sweater object reports yawning.
    /// In that case it empties the slot the item came from. Otherwise it only resets the cursor
    /// look. This cursor manager is taken from the main camera, not from the `cursor` field.
    /// </summary>
    void CheckIfYouCanTakeTheSweater()
    {
        DougalMorningState myState = DougalLostSweaterGainStick.GetComponent<DougalMorningState>();
        if (myState.yawning)
        {
            TakeSweater();
            CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
            Slot slot = cursorManager.SlotClickedOn.GetComponent<Slot>();
            slot.EmptyThisSlot();
            idle = false;
        }
        else
        {
            CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
            cursorManager.SetToNormal();
        }
    }

    /// <summary>
    /// Starts the sweater-taking pose and flags the sweater as taken. One second later
    /// DelayStickSwap tells DougalMorningState the sweater is gone.
    /// </summary>
    void TakeSweater()
    {
        loopingDougalChewJumperAndYawn.SetActive(false);
        sfx.PlayDesiredSound(7);
        SynovoTakingSweater.SetActive(true);
        SynovoIdleWithShirt.SetActive(false);
        tk2dSpriteAnimator anim = SynovoTakingSweater.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        StartCoroutine(DelayStickSwap());
        hasSweater = true;
    }

    IEnumerator DelayStickSwap()
    {
        yield return new WaitForSeconds(1f);
        DougalMorningState tell = DougalLostSweaterGainStick.GetComponent<DougalMorningState>();
        tell.SweaterHasBeenTaken();
    }

    /// <summary>
    /// Runs when a boots-grab clip or the lost-sweater clip completes, so whichever of the two
    /// finishes last starts the leaving sequence. The trousers and shirt are needed earlier in the
    /// chain.
    /// </summary>
    void CheckState()
    {
        if (hasSweater && hasBoots && hasShirt && hasTrousers)
        {
            dougalLeaving = true;
            GetUpAndLeave();
        }
    }

    /// <summary>
    /// Guarded by the shared `fullyDressed` flag, so it runs only once until the flags are reset.
    /// It locks input and swaps the sleeping Dougal for the leaving animation; the "DougalLeave"
    /// completion handler continues from there.
    /// </summary>
    void GetUpAndLeave()
    {
        if (!GameProgress.current.fullyDressed)
        {
            GameProgress.current.fullyDressed = true;
            ClickedOnSomething(true, true, true, true);
            dougalsHotSpot.SetActive(false);
            DougalSleepWithStick.SetActive(false);
            DougalLeave.SetActive(true);
            tk2dSpriteAnimator anim = DougalLeave.GetComponent<tk2dSpriteAnimator>();
            anim.AnimationCompleted = HitCompleteDelegate;
            HintManager myHints = hintManager.GetComponent<HintManager>();
            myHints.UpdateHints();
            idle = false;
            sfx.PlayDesiredSound(14);
        }
    }

    /// <summary>
    /// Records the current scene name in the tagged GameData object, then fades to black and loads
    /// "House". This assumes an object tagged "GameData" exists.
    /// </summary>
    void LoadNextLevel()
    {
        GameObject myGameData = GameObject.FindGameObjectWithTag("GameData");
        GameData gameData = myGameData.GetComponent<GameData>();
        gameData.lastLevel = Application.loadedLevelName;
        BlacknessFade anim = blackness.GetComponent<BlacknessFade>();
        anim.FadeOutAndLoadLevel("House");
    }

    IEnumerator TakeShirtOffDougal()
    {
        sfx.PlayDesiredSound(4);
        idle = false;
        stick.SetActive(true);
        GameProgress.current.hasShirt = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();
        hasShirt = true;
        SynovoIdle.SetActive(false);
        SynovoShirtGrab.SetActive(true);
        tk2dSpriteAnimator anim = SynovoShirtGrab.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        // 1.42 s matches the moment in the grab when Dougal's sprite must change.
        yield return new WaitForSeconds(1.42f);
        DougalUnderShirt.SetActive(false);
        DougalChewingStick.SetActive(true);
        DougalChewingStickHotSpot.SetActive(true);
        talking = true;
        StartCoroutine(DelayTextShowingUp(0.5f, 2f, checkLanguage.lines[36], true, true));
        speakAudio.FindAndPlay(23);
        StartCoroutine("StickYawnCycle");
    }

    /// <summary>
    /// Repeating loop: 3 s chewing, then 1.44 s yawning, a 4.44 s period. The yawn is when the
    /// stick can be taken. The animator is reset and replayed so each yawn starts from its first
    /// frame.
    /// </summary>
    IEnumerator StickYawnCycle()
    {
        yield return new WaitForSeconds(3.0f);
        DougalStickYawn.SetActive(true);
        DougalChewingStick.SetActive(false);
        yield return new WaitForSeconds(1.44f);
        DougalChewingStick.SetActive(true);
        DougalStickYawn.SetActive(false);
        tk2dSpriteAnimator tell = DougalStickYawn.GetComponent<tk2dSpriteAnimator>();
        tell.StopAndResetFrame();
        tell.Play();
        // Restarts itself by string name rather than looping inside one coroutine, so
        // StopCoroutine("StickYawnCycle") can end whichever run is current.
        StartCoroutine("StickYawnCycle");
    }

    /// <summary>
    /// Same pattern for the sweater: 3 s chewing, then 1.2 s yawning, a 4.2 s period. The
    /// ChewSweater stick click succeeds only while the yawn sprite is active.
    /// </summary>
    IEnumerator SweaterYawnCycle()
    {
        yield return new WaitForSeconds(3.0f);
        DougalChewSweaterRight.SetActive(false);
        DougalChewSweaterYawn.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        DougalChewSweaterRight.SetActive(true);
        DougalChewSweaterYawn.SetActive(false);
        tk2dSpriteAnimator tell = DougalChewSweaterYawn.GetComponent<tk2dSpriteAnimator>();
        tell.StopAndResetFrame();
        tell.Play();
        StartCoroutine("SweaterYawnCycle");
    }

    /// <summary>
    /// Picks the boots-grab animation that matches the current outfit. The sweater version
    /// completes as "GrabBootsWithSweater"; the other completes as "GrabBootsWithShirt". Both clips
    /// then run CheckState.
    /// </summary>
    void TakeBoots()
    {
        sfx.PlayDesiredSound(3);
        bootsHotSpot.SetActive(false);
        SynovoIdleWithSweater.SetActive(false);
        SynovoIdleWithShirt.SetActive(false);
        if (hasSweater)
        {
            SynovoBootsGrabWithSweater.SetActive(true);
            tk2dSpriteAnimator anim = SynovoBootsGrabWithSweater.GetComponent<tk2dSpriteAnimator>();
            anim.AnimationCompleted = HitCompleteDelegate;
        }

        else
        {
            SynovoBootsGrab.SetActive(true);
            tk2dSpriteAnimator anim = SynovoBootsGrab.GetComponent<tk2dSpriteAnimator>();
            anim.AnimationCompleted = HitCompleteDelegate;
        }
    }

    /// <summary>
    /// Waits, then destroys the object. The caller passes the GameObject in at call time, so a
    /// later change to `hit` does not change what gets destroyed.
    /// </summary>
    IEnumerator DestroyAfterTime(GameObject objectToDestroy, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(objectToDestroy);
    }

    void ReachForTrousersAndFail()
    {
        sfx.PlayDesiredSound(0);
        SynovoIdle.SetActive(false);
        SynovoIdleWithShirt.SetActive(false);
        if (hasShirt)
        {
            SynovoTrouserReachFail.SetActive(true);
            tk2dSpriteAnimator anim = SynovoTrouserReachFail.GetComponent<tk2dSpriteAnimator>();
            anim.Play();
            anim.AnimationCompleted = HitCompleteDelegate;
        }
        else
        {
            SynovoTrouserReachFailNoShirt.SetActive(true);
            tk2dSpriteAnimator anim = SynovoTrouserReachFailNoShirt.GetComponent<tk2dSpriteAnimator>();
            anim.Play();
            anim.AnimationCompleted = HitCompleteDelegate;
        }
    }

    void ReachForTrousersAndSucceed()
    {
        sfx.PlayDesiredSound(9);
        trousersHotSpot.SetActive(false);
        SynovoIdleWithShirt.SetActive(false);
        SynovoTrouserReachWithStick.SetActive(true);
        tk2dSpriteAnimator anim = SynovoTrouserReachWithStick.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        hasTrousers = true;
        GameProgress.current.hasTrousers = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();
        talking = true;
        StartCoroutine(DelayAudio(4f, 27));
        StartCoroutine(ShowInventory(12.01f));
        StartCoroutine(DelayTextShowingUp(4f, 8f, checkLanguage.lines[37], true, true));

    }

    /// <summary>
    /// Plays a dialogue clip after a delay, in step with a DelayTextShowingUp that uses the same
    /// delay.
    /// </summary>
    IEnumerator DelayAudio(float myTimer, int lineNumber)
    {
        yield return new WaitForSeconds(myTimer);
        speakAudio.FindAndPlay(lineNumber);
    }

    /// <summary>
    /// Rolls Dougal left with the stick. The player's spin pose starts now and Dougal's roll sprite
    /// swaps in at 0.9 s. The "DougalSpinToLeft" completion puts him on his back and calls
    /// LilyRollsOver.
    /// </summary>
    void RollDougalLeft()
    {
        sfx.PlayDesiredSound(6);
        SynovoIdleWithShirt.SetActive(false);
        SynovoSpinDougal.SetActive(true);
        tk2dSpriteAnimator anim = SynovoSpinDougal.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        StartCoroutine(DelayDougalRollLeft());
        dougalsHotSpot.SetActive(false);
    }

    IEnumerator DelayDougalRollLeft()
    {
        yield return new WaitForSeconds(0.9f);
        DougalBadBreatheRight.SetActive(false);
        DougalRollLeft.SetActive(true);
        tk2dSpriteAnimator tell = DougalRollLeft.GetComponent<tk2dSpriteAnimator>();
        tell.AnimationCompleted = HitCompleteDelegate;
    }

    /// <summary>
    /// Rolls Dougal right while he holds the sweater. It stops the bad-breath loop, shows the chew
    /// target and disables Lily's collider and hotspot so she can't be clicked. The
    /// "DougalSpinToRight" completion makes things clickable again.
    /// </summary>
    void RollDougalRightWithSweater()
    {
        loopingDougalBadBreathe.SetActive(false);
        chewSweater.SetActive(true);
        DougalChewSweaterLeft.SetActive(false);
        DougalRollWithSweaterRight.SetActive(true);
        Lily.GetComponent<Collider>().enabled = false;
        lilyHotSpot.SetActive(false);
        idle = false;
        tk2dSpriteAnimator anim = DougalRollWithSweaterRight.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = HitCompleteDelegate;
        // Moves Dougal's hint hotspot to a fixed world position that matches his new place after
        // the roll.
        dougalsHotSpot.transform.position = new Vector3(-68.0f, -40.0f, -17.0f);
    }

    /// <summary>
    /// Turns Dougal through DougalMorningState. The player animation chosen depends on his current
    /// facing, and the two clip names complete through different cases: only "SynovoSpinDougal2"
    /// also unfreezes the inventory.
    /// </summary>
    void SpinDougalAround()
    {
        DougalMorningState myState = DougalLostSweaterGainStick.GetComponent<DougalMorningState>();
        if (!myState.facingLeft)
        {
            myState.RotateLeft();
            SynovoSpinDougal.SetActive(true);
            tk2dSpriteAnimator tell = SynovoSpinDougal.GetComponent<tk2dSpriteAnimator>();
            tell.Play();
            tell.AnimationCompleted = HitCompleteDelegate;
        }
        else
        {
            myState.RotateRight();
            SynovoSpinDougal2.SetActive(true);
            tk2dSpriteAnimator tell = SynovoSpinDougal2.GetComponent<tk2dSpriteAnimator>();
            tell.Play();
            tell.AnimationCompleted = HitCompleteDelegate;
        }

        SynovoIdleWithShirt.SetActive(false);
    }

    void GiveDougalSandwich()
    {
        StartCoroutine(DelayPanting());
        sfx.PlayDesiredSound(2);
        dougalHasBadBreath = true;
        GameProgress.current.dougalHasBadBreath = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();
        DougalNoStick.SetActive(false);
        DougalEatSandwich.SetActive(true);
        SynovoGiveDougalSandwich.SetActive(true);
        SynovoIdleWithShirt.SetActive(false);
        tk2dSpriteAnimator tell = SynovoGiveDougalSandwich.GetComponent<tk2dSpriteAnimator>();
        tell.AnimationCompleted = HitCompleteDelegate;
        // The held sandwich's slot is emptied before "Half Sandwich" is added, so the swap can
        // reuse that slot if FindAFreeSlot picks it.
        cursor.EmptyCurrentSlot();
        InventoryManager myInventory = inventory.GetComponent<InventoryManager>();
        myInventory.FindAFreeSlot("Half Sandwich");
        StartCoroutine(DelayAudio(2f, 28));
        StartCoroutine(DelayTextShowingUp(2.0f, 2f, checkLanguage.lines[13], false, false));
        tk2dSpriteAnimator myAnim = DougalEatSandwich.GetComponent<tk2dSpriteAnimator>();
        myAnim.AnimationCompleted = HitCompleteDelegate;
    }

    void FindSandwich()
    {
        InventoryManager inventoryManager = inventory.GetComponent<InventoryManager>();
        inventoryManager.FindAFreeSlot("Sandwich");
        talking = true;
        idle = false;
        text.text = "Huh?";
        StartCoroutine(DelayTextShowingUp(1f, 6f, checkLanguage.lines[39], true, true));
        speakAudio.FindAndPlay(27);
    }

    /// <summary>
    /// Opens the inventory display after a delay, as used after the stick and trouser steps.
    /// </summary>
    IEnumerator ShowInventory(float time)
    {
        yield return new WaitForSeconds(time);
        InventoryManager inventoryManager = inventory.GetComponent<InventoryManager>();
        inventoryManager.DisplayInventory();
    }

    public void LilyRollsOver()
    {
        Lily.SetActive(false);
        lilyRollLeft.SetActive(true);
        lilyHotSpot.transform.position = new Vector3(-264.0f, 34.0f, -67.0f);
        BoxCollider myBox = Lily.GetComponent<BoxCollider>();
        myBox.center = new Vector3(-26.7f, 5.5f, 1.3f);
        lilyOffSweater = true;

        GameProgress.current.jumperIsFree = true;
        HintManager myHints = hintManager.GetComponent<HintManager>();
        myHints.UpdateHints();

        idle = false;
        ClickedOnSomething(true, true, true, true);
        talking = true;
        StartCoroutine(DelayTextShowingUp(0f, 4f, checkLanguage.lines[25], true, true));
        speakAudio.FindAndPlay(15);
    }

    /// <summary>
    /// Single completion callback for every animator this class sets up. The case is chosen by
    /// `CurrentClip.name`, so renaming a clip in the animation library stops its case from running
    /// with no error, and the scene can stay locked.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (mySprite.CurrentClip.name)
        {
            case "Dialogue_GiveMeStick":
                SynovoIdleWithShirt.SetActive(true);
                SynovoGiveMeStick.SetActive(false);
                break;
            // The with-shirt and no-shirt failure cases differ only in which idle pose comes back.
            case "SynovoTrouserReachFail":
                SynovoIdleWithShirt.SetActive(true);
                SynovoTrouserReachFail.SetActive(false);
                talking = true;
                idle = false;
                ClickedOnSomething(true, true, true, true);
                text.text = checkLanguage.lines[40];
                speakAudio.FindAndPlay(25);
                StartCoroutine(DelayTextGoingBlank(2f, true, true));
                break;
            case "SynovoTrousersReachFailNoShirt":
                SynovoIdle.SetActive(true);
                SynovoTrouserReachFailNoShirt.SetActive(false);
                talking = true;
                idle = false;
                ClickedOnSomething(true, true, true, true);
                text.text = checkLanguage.lines[40];
                speakAudio.FindAndPlay(25);
                StartCoroutine(DelayTextGoingBlank(2f, true, true));
                break;
            // The shirt grab ends by giving back full control and hotspots. The text coroutine
            // started in TakeShirtOffDougal also unlocks later.
            case "GrabShirt":
                idle = true;
                SynovoIdleWithShirt.SetActive(true);
                SynovoShirtGrab.SetActive(false);
                UnFreezeInventory(true);
                cursor.ShowHotSpots();
                break;
            case "GrabStick":
                idle = true;
                SynovoIdleWithShirt.SetActive(true);
                SynovoStickGrab.SetActive(false);
                break;
            case "FindSandwich":
                SynovoIdleWithShirt.SetActive(true);
                SynovoSandwichFind.SetActive(false);
                talking = true;
                idle = false;
                speakAudio.FindAndPlay(27);
                text.text = checkLanguage.lines[37];
                StartCoroutine(DelayTextGoingBlank(4f, false, false));
                break;
            // Adds the sandwich and hands control back, then chains find and put-away animations
            // through this same callback. `idle` is already true while those two play.
            case "SynovoTrouserReachSuccess":
                SynovoTrouserReachWithStick.SetActive(false);
                InventoryManager inventoryManager = inventory.GetComponent<InventoryManager>();
                inventoryManager.FindAFreeSlot("Sandwich");
                talking = false;
                idle = true;
                SynovoFindSandwich.SetActive(true);
                SynovoFindSandwich.GetComponent<tk2dSpriteAnimator>().Play();
                SynovoFindSandwich.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
                break;
            // Next links of the sandwich chain: "SynovoFindSandwich", then
            // "SynovoPutAwaySandwich", then the shirt idle pose.
            case "SynovoFindSandwich":
                SynovoFindSandwich.SetActive(false);
                SynovoPutSandwichAway.SetActive(true);
                SynovoPutSandwichAway.GetComponent<tk2dSpriteAnimator>().Play();
                SynovoPutSandwichAway.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
                break;
            case "SynovoPutAwaySandwich":
                SynovoPutSandwichAway.SetActive(false);
                SynovoIdleWithShirt.SetActive(true);
                break;
            // Boots done. Control is handed back after 2 s unless CheckState, which runs right
            // after, has started the leaving sequence.
            case "GrabBootsWithSweater":
                SynovoIdleWithSweater.SetActive(true);
                SynovoBootsGrabWithSweater.SetActive(false);
                StartCoroutine(DelayReturnControlAfterBoots());
                CheckState();
                break;
            case "GrabBootsWithShirt":
                SynovoIdleWithShirt.SetActive(true);
                SynovoBootsGrab.SetActive(false);
                StartCoroutine(DelayReturnControlAfterBoots());
                CheckState();
                break;
            // The first spin only sets `idle`; "SynovoSpinDougal2" also unfreezes the inventory.
            case "SynovoSpinDougal":
                idle = true;
                SynovoIdleWithShirt.SetActive(true);
                SynovoSpinDougal.SetActive(false);
                break;
            case "SynovoSpinDougal2":
                idle = true;
                UnFreezeInventory(true);
                SynovoIdleWithShirt.SetActive(true);
                SynovoSpinDougal2.SetActive(false);
                break;
            case "GiveSandwich":
                idle = true;
                UnFreezeInventory(true);
                SynovoIdleWithShirt.SetActive(true);
                SynovoGiveDougalSandwich.SetActive(false);
                break;
            case "ThrowSandwich":
                idle = true;
                SynovoIdleWithShirt.SetActive(true);
                SynovoThrowingSandwich.SetActive(false);
                break;
            // Taking the sweater reuses the 2 s boots delay to hand back control, which also
            // respects `dougalLeaving`.
            case "GrabSweater":
                SynovoIdleWithSweater.SetActive(true);
                SynovoTakingSweater.SetActive(false);
                StartCoroutine(DelayReturnControlAfterBoots());
                break;
            // End of the leaving animation: saves the scene name and fades out to the next scene.
            case "GetOutOfBed":
                LoadNextLevel();
                break;
            case "DougalChewingSandwich":
                DougalEatSandwich.SetActive(false);
                DougalBadBreatheRight.SetActive(true);
                break;
            case "DougalSpinToLeft":
                DougalRollLeft.SetActive(false);
                DougalOnHisBack.SetActive(true);
                // Dougal is now on his back, so Lily rolls over and the sweater's renderer is
                // turned on to make it visible.
                LilyRollsOver();
                sweater.transform.GetComponent<Renderer>().enabled = true;
                break;
            case "DougalGrabSweater":
                DougalBiteSweater.SetActive(false);
                RollDougalRightWithSweater();
                break;
            // End of the roll right with the sweater. It brings the hotspots and inventory back,
            // records that Dougal is chewing the sweater and starts the sweater yawn loop by name
            // so ReplaceWithStick can stop it.
            case "DougalSpinToRight":
                DougalRollWithSweaterRight.SetActive(false);
                DougalChewSweaterRight.SetActive(true);
                DougalChewSweaterHotSpot.SetActive(true);
                dougalsHotSpot.SetActive(true);
                cursor.ShowHotSpots();
                UnFreezeInventory(true);
                dougalChewingJumper = true;
                GameProgress.current.dougalChewingJumper = true;
                HintManager myHints = hintManager.GetComponent<HintManager>();
                myHints.UpdateHints();
                StartCoroutine("SweaterYawnCycle");
                idle = true;
                StartCoroutine(DelayHotSpotAppear());
                break;
            // Dougal now sleeps with the stick. CheckState starts leaving if every clothing item
            // is held.
            case "DougalLostSweaterGainStick":
                DougalLostSweaterGainStick.SetActive(false);
                DougalSleepWithStick.SetActive(true);
                CheckState();
                break;
            case "DougalLeave":
                dougalsHotSpot.SetActive(false);
                DougalLeave.SetActive(false);
                lilyIdleLeft.SetActive(false);
                lilyAnnoyed.SetActive(true);
                talking = true;
                StartCoroutine(DelayTextShowingUp(1.0f, 2f, checkLanguage.lines[41], true, true));
                speakAudio.FindAndPlay(26);
                stickOnFloor.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Unfreezes Dougal's hover hotspot and turns its sprite on 0.2 s after the sweater roll ends.
    /// </summary>
    IEnumerator DelayHotSpotAppear()
    {
        yield return new WaitForSeconds(0.2f);
        dougalsHotSpot.GetComponent<HoverHotSpot>().frozen = false;
        dougalsHotSpot.GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Gives control back 2 s after a boots or sweater grab. It is skipped once `dougalLeaving` is
    /// set, leaving the leaving sequence in charge of input.
    /// </summary>
    IEnumerator DelayReturnControlAfterBoots()
    {
        yield return new WaitForSeconds(2.0f);
        if (!dougalLeaving)
        {
            idle = true;
            UnFreezeInventory(true);
        }
    }

    /// <summary>
    /// Starts the bad-breath loop 3 s after the sandwich, once the eating has begun.
    /// RollDougalRightWithSweater switches it off again.
    /// </summary>
    IEnumerator DelayPanting()
    {
        yield return new WaitForSeconds(3.0f);
        loopingDougalBadBreathe.SetActive(true);
    }
}
