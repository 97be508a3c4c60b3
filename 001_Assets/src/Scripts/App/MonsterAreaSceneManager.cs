/*
 * Runs one game scene: on Start it subscribes to language-change messages, fills the shared lines
 * array for the current language, caches the subtitle text, dialogue audio and sound components,
 * and then sets up objects according to the flags in GameProgress.current, so loading the scene
 * again resumes at the stage already reached. Cutscenes are coroutines that time camera lerps,
 * animations, voice clips and subtitle lines with WaitForSeconds, and they wrap player input
 * between StopControl and ReturnControl. Several public methods write progress flags and then fade
 * to another level through a BigWorldLevelLoader. ChangeToLily makes Lily the controlled character
 * and swaps cursor and inventory art to match the input device.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The public GameObject and Sprite fields are scene references assigned in the Inspector; most
/// methods dereference them without checks, so an unassigned field throws when its stage runs.
/// </summary>
public class MonsterAreaSceneManager : MonoBehaviour, IMessageSubscriber
{
    // Inspector Values
    public GameObject firstGhostLily;
    public GameObject Lily;
    public GameObject Synovo;
    public GameObject BugsyDistractIdle;
    public GameObject merr;

    //Animation Backgrounds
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

    public Sprite appleTVLilyInventoryBackground;
    public Sprite appleTVLilyNotesBackground;
    public Sprite appleTVLilySettingsBackground;

    public GameObject moveSpecialMover;
    public GameObject inventoryBackground;
    public GameObject inventoryManager;
    public GameObject climbSpot;
    public GameObject MonsterWithRope;
    public GameObject monsterBeingHeldBack;
    public GameObject synovoLanding;
    public GameObject inputPopUpSynovoDistract;
    public GameObject bugsyUsePopUp;
    public GameObject synovoFromPortal;
    public GameObject bugsyLookingForLily;
    public GameObject synovoReactToMerr;
    public GameObject synovoGettingTrapped;
    public GameObject lilySeeBugsy;
    public GameObject barkingBugsy;
    public GameObject SynovoTrappedLoopDistractClick;
    public GameObject MonsterIdle;
    public GameObject MonsterTrapSynovo;
    public GameObject lilyDisappear;
    public GameObject SynovoDistractingMonster;
    public GameObject SynovoDistractingMonsterB;
    public GameObject BugsyGrabRope;
    public GameObject SynovoTrappedIdle;
    public GameObject MonstersLassood;
    public GameObject ropeForBugsy;
    public GameObject monsterClickDescriber;
    public GameObject bumper4;
    public GameObject bumper5;
    public GameObject levelLoader;
    public GameObject textDisplayBox;
    private Text text;
    public GameObject dialogueHolder;
    public GameObject levelLoaderOutsiderArea;

    private DialogueAudio speak;
    public GameObject portalOpening;
    public GameObject portalLoop;
    public GameObject portalClosing;
    public GameObject shaker;
    public GameObject familyIllusion;
    public GameObject monsterIdleFX;
    public GameObject monsterReactToBugsyLoop;
    public GameObject monsterReactToBugsy;
    public GameObject monsterReactToSynovo;
    public GameObject monsterAttackingSynovoClick;
    public GameObject merrHiding;
    public GameObject drumMusic;
    public GameObject synovoStartMusic;
    /// <summary>
    /// Alternates between 0 and 1 so that back-to-back distractions switch between the two Synovo
    /// animations and their two voice lines.
    /// </summary>
    private int choice;
    public GameObject sfxHolder;
    private SFXManager sfx;
    public GameObject trapRope;
    public GameObject lilyArriveMusic;
    public GameObject spookyMusic;
    public GameObject monsterLoop2;
    public GameObject clickCheckerFinish;

    //Depdendency Injection
    [Inject]
    private GameSettings _settings;

    //Language Transition method
    public string[] lines;
    /// <summary>
    /// Each language array uses the same index layout as lines, which is the array every coroutine
    /// reads subtitles from.
    /// </summary>
    public string[] englishLines;
    public string[] spanishLines;
    public string[] frenchLines;
    public string[] germanLines;
    public string[] russianLines;
    public string[] portugueseLines;

    //For Message System
    private void Start()
    {
        // Registering here lets HandleMessage refresh lines whenever the language setting changes
        // mid-scene.
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        // Safe to run before text is cached, because TranslateText only copies between the string
        // arrays.
        TranslateText();
        text = textDisplayBox.GetComponent<Text>();
        speak = dialogueHolder.GetComponent<DialogueAudio>();
        sfx = sfxHolder.GetComponent<SFXManager>();
        // Must run after the component lookups above, because the branch it picks can start
        // coroutines and methods that use sfx, speak and text straight away.
        SetUpSceneBasedOnProgress();
    }

    //All Messages sent through the system
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        switch (messageType)
        {
            // Only LanguageChanged is handled; any other message type that reaches this subscriber
            // is ignored.
            case int _ when messageType == (int)MessageTypes.LanguageChanged:
                TranslateText();
                break;
        }
    }

    private void TranslateText()
    {
        // Copies by index without resizing, so lines must hold at least as many entries as the
        // chosen language's array. Entries past that array's length keep their previous text, and
        // a language with no case here leaves lines unchanged.
        switch (_settings.CurrentLanguage)
        {
            case Language.English:
                for (int i = 0; i < englishLines.Length; i++)
                {
                    lines[i] = englishLines[i];
                }
                break;
            case Language.Spanish:
                for (int i = 0; i < spanishLines.Length; i++)
                {
                    lines[i] = spanishLines[i];
                }
                break;
            case Language.French:
                for (int i = 0; i < frenchLines.Length; i++)
                {
                    lines[i] = frenchLines[i];
                }
                break;
            case Language.German:
                for (int i = 0; i < germanLines.Length; i++)
                {
                    lines[i] = germanLines[i];
                }
                break;
            case Language.Portuguese:
                for (int i = 0; i < portugueseLines.Length; i++)
                {
                    lines[i] = portugueseLines[i];
                }
                break;
            case Language.Russian:
                for (int i = 0; i < russianLines.Length; i++)
                {
                    lines[i] = russianLines[i];
                }
                break;
        }

    }
    private void OnDestroy()
    {
        // Pairs with the Subscribe call in Start, so the bus stops delivering to this component
        // after it is destroyed.
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

	#region COROUTINE'S
	//Delay for return control
	public IEnumerator DelayReturnControl()
    {
        // Gives a one-second pause before ReturnControl hands input back to the player.
        yield return new WaitForSeconds(1f);
        ReturnControl();
    }

    //start scene changes
    private void SetUpSceneBasedOnProgress()
    {

        //If game data empty, create and setup
        if (GameProgress.current == null)
        {
            // Creates a progress object when none exists, so the flag reads below always have
            // something to read.
            GameProgress.current = new GameProgress();
        }

        //CHECKS
        if (GameProgress.current.LilyReadyToRescue == true)
        {
            // These two checks are separate from the else-if chain below and run on every load,
            // whichever stage that chain picks.
            drumMusic.SetActive(true);
            monsterLoop2.SetActive(true);
        }

        // Once Synovo is trapped, the vine is marked as owned on every load and the inventory is
        // rebuilt. This needs an object tagged "GameData" with a GameData component in the scene.
        if (GameProgress.current.SynovoTrappedByFogMonster == true)
        {
            trapRope.SetActive(false);
            monsterIdleFX.SetActive(false);
            GameProgress.current.gotVine = true;
            // FindGameObjectWithTag returns null when no object has the tag, so this call then
            // throws.
            GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>().SetUpInventory();
        }


        //Starting points for scene first load in
        //START
        if (GameProgress.current.SynovoTrappedByFogMonster == false)
        {
            //Disable all controls
            StopControl();

            // First stage. Input stays off until TalkOnArrival returns it: 4 s plus 0.8 s plus 1.2
            // s in DelaySynovoComingOut, then 1.5 s plus 2 s in TalkOnArrival, which is 9.5 s
            // after Start.
            StartCoroutine(DelayMusicOn());
            //Set Active/Deactive, Disable Scripts etc, empty cursor holder
            Synovo.SetActive(false);

            // Synovo is hidden above so that only the portal animation shows him.
            // HitCompleteDelegate re-enables the real Synovo when that clip ends.
            StartCoroutine(DelaySynovoComingOut());

        } else if (GameProgress.current.SynovoTrappedByFogMonster == true & GameProgress.current.LilyReadyToRescue == false)
        {
            //Disable all controls
            StopControl();

            //Set Active/Deactive, Disable Scripts etc, empty cursor holder
            LilyArriveScene();

        } else if (GameProgress.current.LilyReadyToRescue == true & GameProgress.current.LilyOnLedge == false)
        {
            //Animations
            MonsterTrapSynovo.SetActive(false);
            // Stage where Lily is ready but not yet on the ledge: the earlier cutscene objects are
            // switched off and the distraction hotspot and climb spot are switched on.
            Synovo.SetActive(false);
            lilyDisappear.SetActive(false);
            //Sprites
            barkingBugsy.SetActive(true);
            //Hotspots
            SynovoTrappedLoopDistractClick.SetActive(true);
            climbSpot.SetActive(true);

            monsterReactToBugsyLoop.SetActive(true);

            // This camera position matches the end point of PanBackToSynovo, so a reload starts
            // where that cutscene left the view.
            Camera.main.transform.position = new Vector3(294f,57f,-155f);

            monsterClickDescriber.SetActive(true);
            // ChangeToLily also calls ReturnControl, so this stage gives the player control
            // immediately.
            ChangeToLily();

        } else if (GameProgress.current.LilyOnLedge & GameProgress.current.usedVine == false)
        {
            //Animations
            SynovoTrappedIdle.SetActive(true);
            //Sprites
            barkingBugsy.SetActive(true);
            //Hotspots
            monsterAttackingSynovoClick.SetActive(true);
            //Anims
            MonsterIdle.SetActive(true);
            MonsterTrapSynovo.SetActive(false);
            Synovo.SetActive(false);
            lilyDisappear.SetActive(false);

            // In the ledge and vine stages the camera and Lily are placed directly, and the
            // bumpers are switched off.
            Camera.main.transform.position = new Vector3(294f, 57f, -120f);
            Lily.transform.position = new Vector3(224.66f, -27.79f, -60.64f);
            // These bumpers are switched off in every stage from the ledge onward.
            bumper4.SetActive(false);
            bumper5.SetActive(false);
            Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-210, -30, -210, -30);

            ChangeToLily();

        } else if (GameProgress.current.usedVine & GameProgress.current.landedOnDad == false)
        {
            //Animations
            ChangeToLily();
            // ChangeToLily runs first here, so the player and cursor belong to Lily before her
            // object is toggled and moved below.
            MonsterTrapSynovo.SetActive(false);
            Synovo.SetActive(false);
            lilyDisappear.SetActive(false);
            // Lily is moved while inactive and then reactivated, so her components start again
            // from the new position.
            Lily.SetActive(false);
            Lily.transform.position = new Vector3(226.15f, -27.79f, -56f);
            Lily.SetActive(true);

            SynovoTrappedIdle.SetActive(true);
            //Sprites
            barkingBugsy.SetActive(true);
            //Hotspots
            MonsterWithRope.SetActive(true);
            ropeForBugsy.SetActive(true);

            bumper4.SetActive(false);
            bumper5.SetActive(false);
            Camera.main.transform.position = new Vector3(294f, 57f, -120f);
            Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-210, -30, -210, -30);
        } else if (GameProgress.current.landedOnDad)
        {
            //Animations
            ChangeToLily();

            // Final stage after landing on Dad: it matches the previous stage, except the lassoed
            // monster replaces the rope hotspot and no joystick limits are set.
            MonsterTrapSynovo.SetActive(false);
            Synovo.SetActive(false);
            lilyDisappear.SetActive(false);
            Lily.SetActive(false);
            Lily.transform.position = new Vector3(226.15f, -27.79f, -56f);

            Lily.SetActive(true);

            SynovoTrappedIdle.SetActive(true);
            //Sprites
            barkingBugsy.SetActive(true);
            //Hotspots
            MonstersLassood.SetActive(true);
            ropeForBugsy.SetActive(true);

            bumper4.SetActive(false);
            bumper5.SetActive(false);

            Camera.main.transform.position = new Vector3(294f, 57f, -120f);

        }
    }

    /// <summary>
    /// Turns the starting music on 0.1 s after the scene begins.
    /// </summary>
    IEnumerator DelayMusicOn()
    {
        yield return new WaitForSeconds(.1f);
        synovoStartMusic.SetActive(true);
    }

    //Delay for Synovo Coming out of Porta
    IEnumerator DelaySynovoComingOut()
    {
        // Runs in parallel: the camera glide lasts 5 s, while the portal opens after the 4 s wait
        // below, near the end of that move.
        StartCoroutine(OpeningCameraMove());
      
        // The PlayDesiredSound indices are entries in the SFXManager list and are not defined
        // here.
        yield return new WaitForSeconds(4f);

        sfx.PlayDesiredSound(5);
        portalOpening.SetActive(true);

        yield return new WaitForSeconds(.8f);
        sfx.PlayDesiredSound(1);

        merrHiding.GetComponent<tk2dSpriteAnimator>().Play();

        yield return new WaitForSeconds(1.2f);
        // Starts the speech timer now. Its 1.5 s wait places the first line shortly after the
        // Synovo portal animation is switched on.
        StartCoroutine(TalkOnArrival());

        synovoFromPortal.SetActive(true);

        var anim = synovoFromPortal.GetComponent<tk2dSpriteAnimator>();
        // Assigning, rather than adding, replaces any completion handler already on this animator.
        anim.AnimationCompleted = HitCompleteDelegate;

        yield return new WaitForSeconds(2f);

        // 2 s after Synovo emerges, the looping portal gives way to its closing animation.
        portalLoop.SetActive(false);
        portalClosing.SetActive(true);

        Camera.main.GetComponent<CursorManager>().SetXboxJoyStickMinAndMax(-98, 78, -98, 78);
        Camera.main.GetComponent<CursorManager>().SetXboxCursorToCentre();

    }

    /// <summary>
    /// Grows the orthographic size at 8 units per second until it reaches 88; starting from 80,
    /// that takes about one second. It then re-centres the controller cursor.
    /// </summary>
    IEnumerator OpeningZoom()
    {

        while (Camera.main.orthographicSize < 88f)
        {

            Camera.main.orthographicSize += 8 * Time.deltaTime;
            yield return null;
        }

        Camera.main.GetComponent<CursorManager>().SetXboxCursorToCentre();

    }


    /// <summary>
    /// Eases the camera over 5 s. At 2.5 s, t is 0.5 and SmoothStep gives 0.5, so the camera is
    /// halfway. The frame that pushes elapsed time past 5 clamps t to 1, so the camera ends exactly
    /// on newPos.
    /// </summary>
    IEnumerator OpeningCameraMove()
    {
        var newPos = new Vector3(-68f, 57, -10f);

        float elapsedTime = 0;

        Vector3 startPos = Camera.main.transform.position;

        while (elapsedTime <= 5)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 5));
            yield return null;
        }

        // The ghost Lily appears only after the camera move has finished.
        firstGhostLily.SetActive(true);

    }

    /// <summary>
    /// Reacts only to the clip named "OutOfPortal"; completion of any other clip on this animator
    /// does nothing.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "OutOfPortal":
                synovoFromPortal.SetActive(false);
                Synovo.SetActive(true);
                break;

        }
    }

    /// <summary>
    /// Plays voice clip 0 with lines[0], clears the subtitle 2 s later, and then ends the opening
    /// cutscene by returning control.
    /// </summary>
    IEnumerator TalkOnArrival()
    {
        yield return new WaitForSeconds(1.5f);
        speak.FindAndPlay(0);
        text.text = lines[0];
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
        ReturnControl();
    }

    public void ShowMerr()
    {
        StartCoroutine(CameraMovesForMerrTakeGlove());
    }

    /// <summary>
    /// Waits 4 s, then starts a shake on the CustomCameraShake component of the shaker object.
    /// </summary>
    public IEnumerator DelayCameraShake()
    {
        yield return new WaitForSeconds(4f);
        shaker.GetComponent<CustomCameraShake>().ShakeSetUp(2, .2f, 1);
    }

    /// <summary>
    /// Switches the Synovo animations to the reaction to Merr, then moves the camera in two eased
    /// legs: 2 s to the first point, a 1 s pause, then 1 s to the second point.
    /// </summary>
    IEnumerator CameraMovesForMerrTakeGlove()
    {
        var newPos = new Vector3(250f, 57, -50f);

        synovoGettingTrapped.SetActive(false);
        SynovoTrappedIdle.SetActive(false);
        synovoReactToMerr.SetActive(true);

        float elapsedTime = 0;

        Vector3 startPos = Camera.main.transform.position;

        // Same easing scheme as OpeningCameraMove, with the elapsed time divided by the leg
        // duration.
        while (elapsedTime <= 2)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 2));
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // The second leg starts from wherever the first leg left the camera.
        newPos = new Vector3(250f, 57, -165f);
        elapsedTime = 0;
        startPos = Camera.main.transform.position;
        while (elapsedTime <= 1)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 1));
            yield return null;
        }
    }


    /// <summary>
    /// The flag is set before the fade-out, so the next load of this scene takes the trapped branch
    /// of SetUpSceneBasedOnProgress instead of replaying the opening.
    /// </summary>
    public void MerrTookGlove()
    {
        GameProgress.current.SynovoTrappedByFogMonster = true;
        levelLoaderOutsiderArea.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();
    }

    /// <summary>
    /// Sets up the Lily arrival cutscene. Input is already stopped by the caller, and this method
    /// never calls ReturnControl itself.
    /// </summary>
    private void LilyArriveScene()
    {
        lilyArriveMusic.SetActive(true);

        sfx.PlayDesiredSound(7);
        MonsterTrapSynovo.SetActive(false);
        monsterIdleFX.SetActive(false);
        Synovo.SetActive(false);
        lilyDisappear.SetActive(false);
        climbSpot.SetActive(true);
        Camera.main.transform.position = new Vector3(613, 57f, -154f);

        // Speech timeline: the first line at 8 s, a blank gap from 18 s to 24 s, and the last
        // subtitle cleared at 39.6 s.
        StartCoroutine(LilySeeBugsyDialogue());

        bugsyLookingForLily.GetComponent<tk2dSpriteAnimator>().Play();
        bugsyLookingForLily.GetComponent<AnimationEndAction>().enabled = true;
        lilySeeBugsy.GetComponent<tk2dSpriteAnimator>().Play();
        lilySeeBugsy.GetComponent<AnimationEndAction>().enabled = true;

        // PanBackToSynovo waits 19 s, so the family animation and the pan start inside that 18 to
        // 24 s subtitle gap.
        StartCoroutine(PanBackToSynovo());

        familyIllusion.SetActive(true);


    }

    /// <summary>
    /// After 19 s it starts the family animation and then pans for 2 s to the same camera point
    /// used by the LilyReadyToRescue stage.
    /// </summary>
    IEnumerator PanBackToSynovo()
    {
        yield return new WaitForSeconds(19f);

        var newPos = new Vector3(294, 57, -155f);

        float elapsedTime = 0;

        Vector3 startPos = Camera.main.transform.position;

        // AnimateFamily only starts its own coroutine, so the pan below runs alongside the family
        // zoom.
        AnimateFamily();

        while (elapsedTime <= 2)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 2));
            yield return null;
        }

    }


    /// <summary>
    /// Pans 2 s to the Bugsy point, then runs the same dialogue and animations as LilyArriveScene,
    /// waits 19 s, and pans 2 s to a different return point.
    /// </summary>
    IEnumerator MoveCamToBugsy()
    {
        var newPos = new Vector3(613f, 57, -154f);

        float elapsedTime = 0;

        Vector3 startPos = Camera.main.transform.position;

        while (elapsedTime <= 2)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 2));
            yield return null;
        }

        // The dialogue's own 8 s delay counts from the end of this pan, not from the start of the
        // coroutine.
        StartCoroutine(LilySeeBugsyDialogue());

        bugsyLookingForLily.GetComponent<tk2dSpriteAnimator>().Play();
        bugsyLookingForLily.GetComponent<AnimationEndAction>().enabled = true;
        lilySeeBugsy.GetComponent<tk2dSpriteAnimator>().Play();
        lilySeeBugsy.GetComponent<AnimationEndAction>().enabled = true;

        // The 19 s wait matches PanBackToSynovo, so the return pan again falls in the dialogue's
        // blank gap.
        yield return new WaitForSeconds(19f);

        newPos = new Vector3(294,57, -132f);

        elapsedTime = 0;

        startPos = Camera.main.transform.position;

        while (elapsedTime <= 2)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(startPos, newPos, Mathf.SmoothStep(0, 1, elapsedTime / 2));
            yield return null;
        }



    }

    /// <summary>
    /// Starts by playing voice clip 6 with lines[22], then shows lines[1] to lines[9] without
    /// voice. lines must therefore have at least 23 entries.
    /// </summary>
    IEnumerator LilySeeBugsyDialogue()
    {
        yield return new WaitForSeconds(8f);
        speak.FindAndPlay(6);
        text.text = lines[22];
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
        yield return new WaitForSeconds(2f);
        text.text = lines[1];
        yield return new WaitForSeconds(3f);
        text.text = lines[2];
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;

        // This 6 s blank is the window in which the parallel camera coroutines move the view.
        yield return new WaitForSeconds(6f);
        text.text = lines[3];
        yield return new WaitForSeconds(1.8f);
        text.text = lines[4];
        yield return new WaitForSeconds(4f);
        text.text = lines[5];
        yield return new WaitForSeconds(1.5f);
        text.text = lines[6];
        yield return new WaitForSeconds(1f);
        text.text = lines[7];
        yield return new WaitForSeconds(2f);
        text.text = lines[8];
        yield return new WaitForSeconds(2.8f);
        text.text = lines[9];
        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;
    }

    public void TellSynovoToDistract()
    {
        StartCoroutine(SynovoDistractMonster());
    }

    /// <summary>
    /// The check runs 1 s after SynovoDistractMonster has read choice. Because the hotspot is
    /// disabled during the distraction, choice cannot change in between, and the line matches the
    /// animation. With choice 0 it plays voice 10 with lines[10] and sets choice to 1; otherwise it
    /// plays voice 20 with lines[11] and resets choice to 0.
    /// </summary>
    IEnumerator SynovoDistractTalk()
    {
        yield return new WaitForSeconds(1f);
        // Only this coroutine changes choice, so the next distraction uses the other variant.
        if (choice == 0)
        {
            speak.FindAndPlay(10);
            text.text = lines[10];
            yield return new WaitForSeconds(4.2f);
            text.text = string.Empty;
            choice++;
        }
        else
        {
            speak.FindAndPlay(20);
            text.text = lines[11];
            yield return new WaitForSeconds(3.5f);
            text.text = string.Empty;
            choice = 0;
        }
    }

    IEnumerator DelayMonsterReact()
    {
        yield return new WaitForSeconds(1f);
        monsterReactToSynovo.SetActive(true);
        monsterReactToBugsyLoop.SetActive(false);
    }

    /// <summary>
    /// Disables both the climb spot's distractingMonster flag and the distraction hotspot for the
    /// length of the animation, 5.12 s or 4.71 s, so it cannot start again while it is running.
    /// </summary>
    IEnumerator SynovoDistractMonster()
    {

        // Assumes climbSpot carries a BugsyClimbSpot component; the flag is restored after the
        // wait.
        BugsyClimbSpot tell = climbSpot.GetComponent<BugsyClimbSpot>();
        tell.distractingMonster = false;
        SynovoTrappedLoopDistractClick.SetActive(false);

        StartCoroutine(DelayMonsterReact());
        if (choice == 0)
        {
            StartCoroutine(SynovoDistractTalk());
            SynovoDistractingMonster.SetActive(true);
            SynovoDistractingMonster.GetComponent<tk2dSpriteAnimator>().PlayFrom(0f);
            
            // The wait length is tied to the length of this animation variant.
            yield return new WaitForSeconds(5.12f);

        }
        else
        {
            StartCoroutine(SynovoDistractTalk());
            SynovoDistractingMonsterB.SetActive(true);
            SynovoDistractingMonsterB.GetComponent<tk2dSpriteAnimator>().PlayFrom(0f);
            yield return new WaitForSeconds(4.71f);

        }
        // Both variants are stopped and reset whichever one played, so the next PlayFrom(0f)
        // starts from a known frame.
        SynovoDistractingMonster.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        SynovoDistractingMonsterB.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();

        tell.distractingMonster = true;
        SynovoTrappedLoopDistractClick.SetActive(true);

        SynovoDistractingMonster.SetActive(false);
        SynovoDistractingMonsterB.SetActive(false);
        monsterReactToBugsy.SetActive(true);
        MonsterIdle.SetActive(false);


        monsterReactToBugsy.GetComponent<tk2dSpriteAnimator>().Play();

    }

    /// <summary>
    /// Shows lines[12] to lines[15] with no voice. The text clears 6.55 s after the call (0.3 + 1.3
    /// + 1.75 + 1.6 + 1.6).
    /// </summary>
    public void LastLine()
    {
        StartCoroutine(FinalLines());
    }
    /// <summary>
    /// Any coroutine that writes text.text while this one runs will overwrite its line, and the
    /// reverse, since both write the same Text component.
    /// </summary>
    IEnumerator FinalLines()
    {
        yield return new WaitForSeconds(.3f);
        text.text = lines[12];
        yield return new WaitForSeconds(1.3f);
        text.text = lines[13];
        yield return new WaitForSeconds(1.75f);
        text.text = lines[14];
        yield return new WaitForSeconds(1.6f);
        text.text = lines[15];
        yield return new WaitForSeconds(1.6f);
        text.text = string.Empty;
    }

    /// <summary>
    /// Unlocks the achievement through the platform hub, records goingAfterMerr, and then loads
    /// through levelLoader, which is a separate loader from the one MerrTookGlove uses.
    /// </summary>
    public void LilyJumped()
    {
        Hub.Platform.UnlockAchievement((int)Achievement.LilyToSaveSynovo, null);
        GameProgress.current.goingAfterMerr = true;
        levelLoader.GetComponent<BigWorldLevelLoader>().FadeOutAndLoadLevel();

    }

    /// <summary>
    /// Marks the vine as used instead of held, then refreshes the inventory and clears the cursor's
    /// current slot so the item is no longer shown as selected.
    /// </summary>
    public void AfterLasso()
    {
        GameProgress.current.gotVine = false;
        GameProgress.current.usedVine = true;
        var turnOffInv = inventoryManager.GetComponent<InventoryManager>();
        turnOffInv.CheckState();
        Camera.main.GetComponent<CursorManager>().EmptyCurrentSlot();

        Lily.transform.position = new Vector3(237.3f, -27.79f, -52.24f);

        // The agent is off while Lily is placed and reactivated. A disabled NavMeshAgent does not
        // drive the transform, so it cannot pull her back to her old position.
        Lily.GetComponent<NavMeshAgent>().enabled = false;
        Lily.SetActive(true);

        //sorting animation out
        Lily.GetComponent<NavMeshAgent>().enabled = true;
        //Sorting Animation Out For Dad Landing with Reeling
        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<MeshRenderer>().enabled = true;
        //reset original to idle
        Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
        // Idle_DownRight is forced both through CameraInputChecker and directly on the animator,
        // so whichever one drives the sprite shows the same idle frame before control returns.
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownRight");
        Lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_DownRight");
        ReturnControl();
    }

    /// <summary>
    /// Hands control to Lily. It points CameraInputChecker at her, swaps the cursor textures, gives
    /// InventoryManager Lily's art for every platform, and then chooses the active set from the
    /// current input device.
    /// </summary>
    public void ChangeToLily()
    {
        var change = Camera.main.GetComponent<CameraInputChecker>();
        change.Synovo = Lily;
        change.SetPlayer();
        Lily.GetComponent<NavMeshAgent>().updateRotation = false;
        Lily.SetActive(true);

        var cursor = Camera.main.GetComponent<CursorManager>();

        cursor.regCursor = lilyCursor;
        cursor.currentCursor = lilyCursor;
        cursor.onHoverCursor = lilyHoverCursor;

        var background = inventoryBackground.GetComponent<Image>();

        var invManager = inventoryManager.GetComponent<InventoryManager>();

        invManager.xboxItemsBackground = xboxLilyInvetoryBackgound;
        invManager.xboxNotesBackground = xboxLilyNotesBackground;
        invManager.xboxSettingsBackground = xboxLilySettingsBackground;

        invManager.itemsMouseWheel = mouseLilyInventoryBackground;
        invManager.notesMouseWheel = mouseLilyNotesBackground;
        invManager.settingsMouseWheel = mouseLilySettingsBackground;

        invManager.psItemsBackground = psLilyInventoryBackground;
        invManager.psNotesBackground = psLilyNotesBackground;
        invManager.psSettingsBackground = psLilySettingsBackground;

        invManager.iosUsingItemBackground = lilyIOSItemBackground;

        invManager.appleTVItemsBackground = appleTVLilyInventoryBackground;
        invManager.appleTVNotesBackground = appleTVLilyNotesBackground;
        invManager.appleTVSettingsBackground = appleTVLilySettingsBackground;


        // With a controller, the first joystick name that matches decides the setup. If no name
        // matches, neither the Xbox nor the PS method runs, and the backgrounds and movement
        // components stay as they were.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            string[] controllers = Input.GetJoystickNames();

            for (int i = 0; i < controllers.Length; ++i)
            {
                // Names are compared in lowercase, so a name such as "Wireless Controller" also
                // selects the PS setup.
                if (controllers[i].ToLower() == "controller (xbox one for windows)" || controllers[i].ToLower() == "windows.xbox.input.gamepad")
                {
                    ChangeToXboxInventory();
                    break;
                }
                else if (controllers[i].ToLower() == "wireless controller")
                {
                    ChangeToPSInventory();
                    break;
                }
            }


        }
        else
        {
            background.sprite = mouseLilyInventoryBackground;
            invManager.NotesBackground = mouseLilyNotesBackground;
            invManager.SettingsBackground = mouseLilySettingsBackground;

            invManager.ItemsBackground = mouseLilyInventoryBackground;
            Lily.GetComponent<ControllerMovement>().enabled = false;
            Lily.GetComponent<SynovoBigWorldMovement>().enabled = true;
            cursor.HideCursor = false;
        }

        invManager.playingAsLily = true;
        invManager.CheckState();
        cursor.ShowInventoryY(true);

        // Any call records Lily's stage in progress, including the calls from
        // SetUpSceneBasedOnProgress on reload.
        GameProgress.current.LilyReadyToRescue = true;

        // ReturnControl acts on CameraInputChecker.Synovo, which was set to Lily above, so it
        // unfreezes Lily.
        ReturnControl();
    }

    /// <summary>
    /// Switches the inventory to the Xbox sprites, enables ControllerMovement unfrozen and without
    /// auto-animation, and disables mouse movement and the cursor.
    /// </summary>
    void ChangeToXboxInventory()
    {
        var cursor = Camera.main.GetComponent<CursorManager>();
        var invManager = inventoryManager.GetComponent<InventoryManager>();
        var background = inventoryBackground.GetComponent<Image>();

        background.sprite = xboxLilyInvetoryBackgound;
        invManager.NotesBackground = xboxLilyNotesBackground;
        invManager.SettingsBackground = xboxLilySettingsBackground;
        invManager.ItemsBackground = xboxLilyInvetoryBackgound;
        Lily.GetComponent<ControllerMovement>().enabled = true;
        Lily.GetComponent<ControllerMovement>().autoAnimate = false;
        Lily.GetComponent<ControllerMovement>().inputFrozen = false;
        Lily.GetComponent<SynovoBigWorldMovement>().enabled = false;
        cursor.HideCursor = true;

    }

    /// <summary>
    /// Same as ChangeToXboxInventory except for the PS sprite set.
    /// </summary>
    void ChangeToPSInventory()
    {
        var cursor = Camera.main.GetComponent<CursorManager>();
        var invManager = inventoryManager.GetComponent<InventoryManager>();
        var background = inventoryBackground.GetComponent<Image>();

        background.sprite = psLilyInventoryBackground;
        invManager.NotesBackground = psLilyNotesBackground;
        invManager.SettingsBackground = psLilySettingsBackground;
        invManager.ItemsBackground = psLilyInventoryBackground;
        Lily.GetComponent<ControllerMovement>().enabled = true;
        Lily.GetComponent<ControllerMovement>().autoAnimate = false;
        Lily.GetComponent<ControllerMovement>().inputFrozen = false;
        Lily.GetComponent<SynovoBigWorldMovement>().enabled = false;
        cursor.HideCursor = true;

    }

    public void MerrTakeGloveDialogue()
    {
        StartCoroutine(MerrDialogue());
    }

    /// <summary>
    /// Shows a literal line after 2 s, then after another 2 s plays voice 5 with lines[16] and
    /// clears it after 6 s.
    /// </summary>
    public IEnumerator MerrDialogue()
    {
        yield return new WaitForSeconds(2f);
        // This line is a literal rather than an entry of lines, so TranslateText does not change
        // it.
        text.text = "… Merr? ";

        yield return new WaitForSeconds(2f);
        speak.FindAndPlay(5);
        text.text = lines[16];
        yield return new WaitForSeconds(6f);
        text.text = string.Empty;
    }

    public void AnimateFamily()
    {
        familyIllusion.GetComponent<tk2dSpriteAnimator>().Play();
        StartCoroutine(FamilyCameraMoves());
    }

    /// <summary>
    /// After 4 s it zooms in at 5 units per second down to 60 (from 88 that takes 5.6 s), starts
    /// the spooky music, waits 4 s, and zooms out at 10 units per second back to 88 (2.8 s).
    /// </summary>
    IEnumerator FamilyCameraMoves()
    {
        yield return new WaitForSeconds(4f);

        // If the size is already at or below 60, this loop is skipped and the music starts at
        // once.
        while (Camera.main.orthographicSize > 60f)
        {

            Camera.main.orthographicSize -= 5 * Time.deltaTime;
            yield return null;
        }

        spookyMusic.SetActive(true);

        yield return new WaitForSeconds(4f);

        // Stops at 88 or just above, since the last frame's step may overshoot.
        while (Camera.main.orthographicSize < 88f)
        {

            Camera.main.orthographicSize += 10 * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Shows merr for 2 s and waits 1 s, then hands control to Lily like ChangeToLily. Unlike that
    /// method, it uses CursorManager.UsingXboxController instead of joystick names, has no PS
    /// branch, always shows the cursor and leaves the progress flags untouched.
    /// </summary>
    IEnumerator DelayChange()
    {
        merr.SetActive(true);
        yield return new WaitForSeconds(2f);
        merr.SetActive(false);
        yield return new WaitForSeconds(1f);

        climbSpot.SetActive(true);
        BugsyDistractIdle.SetActive(true);

        var setPlayer = Camera.main.GetComponent<CameraInputChecker>();
        setPlayer.Synovo = Lily;
        setPlayer.SetPlayer();
        Lily.SetActive(true);

        var cursor = Camera.main.GetComponent<CursorManager>();
        cursor.regCursor = lilyCursor;
        cursor.currentCursor = lilyCursor;
        cursor.onHoverCursor = lilyHoverCursor;

        var set = inventoryBackground.GetComponent<Image>();
        var change = inventoryManager.GetComponent<InventoryManager>();

        // A true value selects the Xbox sprites; any other value selects the mouse sprites.
        if (cursor.UsingXboxController)
        {
            set.sprite = xboxLilyInvetoryBackgound;
            change.NotesBackground = xboxLilyNotesBackground;
            change.SettingsBackground = xboxLilySettingsBackground;
            change.ItemsBackground = xboxLilyInvetoryBackgound;
        }
        else
        {
            set.sprite = mouseLilyInventoryBackground;
            change.NotesBackground = mouseLilyNotesBackground;
            change.SettingsBackground = mouseLilySettingsBackground;
            change.ItemsBackground = mouseLilyInventoryBackground;

        }

        change.playingAsLily = true;
        change.CheckState();
        cursor.HideCursor = false;
        cursor.ShowInventoryY(true);

        ReturnControl();
    }

    public void BugsyGrabbedRope()
    {
        ReturnControl();
    }

    /// <summary>
    /// Swaps the barking Bugsy for the rope-grab animation and stops control 0.1 s later;
    /// BugsyGrabbedRope gives control back.
    /// </summary>
    public void BugsyGrabbingRope()
    {
        BugsyGrabRope.SetActive(true);
        barkingBugsy.SetActive(false);
        StartCoroutine(DelayStopControl());
    }

    /// <summary>
    /// The 0.1 s delay lets the rope animation object become active before input is frozen.
    /// </summary>
    IEnumerator DelayStopControl()
    {
        yield return new WaitForSeconds(.1f);
        StopControl();
    }

    #endregion

    // Handle User Input
    #region CONTROLS

    // Give control back to the player
    public void ReturnControl()
    {

        // Works on whatever object CameraInputChecker.Synovo currently holds, so which character
        // is unfrozen depends on the last SetPlayer assignment.
        var cursor = Camera.main.GetComponent<CursorManager>();
        var setPlayer = Camera.main.GetComponent<CameraInputChecker>();

        // The controller path re-enables ControllerMovement and clears any leftover NavMesh path
        // so the character does not keep walking, then turns off mouse-driven movement. The mouse
        // path unfreezes the player through CameraInputChecker.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            var move = setPlayer.Synovo.GetComponent<ControllerMovement>();
            move.inputFrozen = false;
            move.autoAnimate = false;
            move.enabled = true;
            setPlayer.Synovo.gameObject.GetComponent<NavMeshAgent>().ResetPath();
            setPlayer.Synovo.GetComponent<SynovoBigWorldMovement>().enabled = false;

        }
        else
        {
            cursor.HideCursor = false;
            cursor.HideCursor = false;
            setPlayer.UnFreezePlayer();
            setPlayer.UnFreezePlayerInput();
            setPlayer.enabled = true;
        }

        cursor.SetXboxCursorToCentre();
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
    }

    // Stop the player from running
    private void StopControl()
    {
        // Hides the cursor in both paths. With a controller it only freezes ControllerMovement
        // input. With a mouse it also hides hotspots, freezes the player and disables
        // CameraInputChecker, which ReturnControl re-enables.
        var cursor = Camera.main.GetComponent<CursorManager>();
        var setPlayer = Camera.main.GetComponent<CameraInputChecker>();

        cursor.HideCursor = true;


        // The device is checked again here, so if the device changes between StopControl and
        // ReturnControl, the two calls take different paths.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            var move = setPlayer.Synovo.GetComponent<ControllerMovement>();
            move.inputFrozen = true;
        }
        else
        {
            cursor.HideHotSpots();
            setPlayer.FreezePlayer();
            setPlayer.FreezePlayerInput();
            setPlayer.enabled = false;
        }

        // The inventory is hidden on both paths; ReturnControl shows it again.
        cursor.HideInventoryY(true);

    }
    #endregion
}
