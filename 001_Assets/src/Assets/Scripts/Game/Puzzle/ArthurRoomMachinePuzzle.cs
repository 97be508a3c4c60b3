/*
 * Runs a room machine puzzle. Clicks are raycast onto tagged colliders and routed to handlers for
 * the water tank, light switch, cell slot, height and weight dials, voltmeter, bulbs and window
 * blind. Each solved part adds one to progressCount, and ProgressChanged turns that count into
 * indicator lamps, machine lighting at four and the AllWorking power-up sequence at five. Saved
 * flags in GameProgress.current are the lasting state, and SetState rebuilds the scene and
 * progressCount from them on Start and after a level load. Timed steps run as coroutines that show
 * a localized line, wait, then clear the text and give back cursor and player control, and most
 * handlers refuse to act while text is showing. Animation-completion callbacks in
 * HitCompleteDelegate end the intro, leave-machine, blind and think-after cutscenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using Pewter.Core;
using Pewter.Core.Messaging;
using Pewter.Platform.Standalone;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Zenject;

public class ArthurRoomMachinePuzzle : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Result of the latest ShootRay raycast. HitWater reads hit.transform from it, so HitWater
    /// only refers to the clicked object when ShootRay reached it.
    /// </summary>
    RaycastHit hit;
    CursorManager cursor;
    /// <summary>
    /// Set when water is poured in or when SetState restores it from GameProgress. It is one of the
    /// four flags HitLightSwitch requires.
    /// </summary>
    public bool hasWater;

    /// <summary>
    /// Set by CheckSliderState or SetState once the cell counts as working. It is another of
    /// HitLightSwitch's four flags.
    /// </summary>
    public bool cellWorking;
    GameData data;
    public Vector3 cellZoomPosition;
    public GameObject myInventory;
    InventoryManager inventory;
    public int correctSliderCount;
    public bool voltSpotActive;
    public GameObject slider1;
    public GameObject slider2;
    public Vector3 cameraMachineView;
    public bool inCellView;
    bool holding;
    /// <summary>
    /// These mark which dial the last switch click moved, and CheckIfDialCorrect uses them to
    /// decide whether a match counts for height or weight. ShootRay sets one true and the other
    /// false before it calls ClickedOnSwitches.
    /// </summary>
    bool changingWeight;
    bool changingHeight;
    /// <summary>
    /// One object per dial setting. One image's renderer is expected to be enabled at a time, and
    /// that image's index is the dial value passed to CheckIfDialCorrect.
    /// </summary>
    public GameObject[] heightImages;
    public GameObject[] weightImages;
    /// <summary>
    /// Index into heightImages that counts as correct for the height dial. CheckIfDialCorrect and
    /// SetState both pair it with the height dial.
    /// </summary>
    public int correctOhm;
    /// <summary>
    /// Index into weightImages that counts as correct for the weight dial. SetState uses it to show
    /// the right image when the saved flag is set.
    /// </summary>
    public int correctWeight;
    public bool weightIsCorrect;
    public bool heightIsCorrect;
    float xPos;
    float lastXPos;
    /// <summary>
    /// Indicator lamps, indexed in parallel with bigProgressLights. ProgressChanged lights the
    /// first progressCount entries of both arrays, so each array needs an entry for every count
    /// that is reached.
    /// </summary>
    public GameObject[] progressLights;
    public GameObject[] bigProgressLights;
    public Texture2D greenLight;
    public Texture2D redLight;
    /// <summary>
    /// Count of solved parts. The cell, the water, the weight dial and the height dial each add
    /// one, and each dial removes one when it moves off its correct index. At four the machine
    /// light comes on and at five AllWorking runs. SetState recomputes it from saved flags.
    /// </summary>
    public int progressCount;
    public GameObject BedroomLightsZoom;
    public GameObject BedroomLightsBig;
    public GameObject BulbManager;
    public GameObject Darkness;
    public GameObject LightShaft;
    public GameObject Background_BlindOpenMachineOn;
    public GameObject Background_BlindOpenMachineOff;
    public GameObject Background_BlindCloseMachineOn;
    public GameObject Background_BlindClosedMachineOff;
    public GameObject Background_BlindOpenCellIn;
    public GameObject Background_BlindClosedCellIn;
    public GameObject Foreground_BlindOpenMachineOn;
    public GameObject Foreground_BlindOpenMachineOff;
    public GameObject Foreground_BlindClosedMachineOn;
    public GameObject Foreground_BlindClosedMachineOff;
    public GameObject DarkBackground;
    public GameObject DarkForeground;
    public GameObject player;
    public GameObject cellIn;

    public GameObject LightBulbBackground;
    public GameObject LightBulbsForeground;
    public GameObject MachineBackgroundLight;
    public GameObject Lights;
    public GameObject ClonfirraDirections;
    public GameObject WallScribbles;
    public GameObject weightGauge;
    public GameObject zoomWeightGauge;
    public GameObject zoomOhmeter;
    public GameObject Ohmeter;
    public GameObject BlindOpen;
    public GameObject BlindClosed;
    public GameObject Mask;
    public GameObject Generator;
    public Texture2D voltUnlit;
    public Texture2D voltLit;
    public Sprite maskNormal;
    public Sprite maskDark;
    public Sprite bigMachineWithCell;
    /// <summary>
    /// While true, the back button in Update does nothing. It is set during cell insertion and
    /// while the empty slot is described, and cleared by CellZoomIn or CellSlotDescriber.
    /// </summary>
    public bool frozen;
    public GameObject textDisplayBox;
    /// <summary>
    /// Target of ArthurMachine.TurnIntoSentence once the shed is powered.
    /// </summary>
    public GameObject arthurRoomMachine;
    public GameObject outsideMachine;
    Text text;
    public GameObject voltSpot;
    public GameObject voltMeterClickSpot;
    public GameObject xboxController;
    /// <summary>
    /// JoyStickMin and JoyStickMax bound the controller cursor after leaving the machine or after
    /// power-up. JoyStickMin2 and JoyStickMax2 bound it in the machine view (HitBackButton,
    /// DelayReturn).
    /// </summary>
    public int JoyStickMax;
    public int JoyStickMin;
    public int JoyStickMax2;
    public int JoyStickMin2;
    /// <summary>
    /// Direction flags for the back-and-forth dial stepping in ClickedOnSwitches. Each flips when
    /// its dial reaches either end.
    /// </summary>
    bool movingHeightDialLeft;
    bool movingWeightDialLeft;
    Slider sliderTop;
    Slider sliderSide;
    public GameObject windowMachineDescriber;
    public GameObject windowMachineNotWorkingDescriber;
    public GameObject windowMachineHotSpot;

    public GameObject backButton;
    public Vector3 MachineCutAwayPos;
    public GameObject CutAwayObjects;

    public AudioSource source;
    public AudioClip lbsAndOhmSwitchNoise;
    public AudioClip lightSwitchNoise;
    public AudioClip machinePowerUp;

    /// <summary>
    /// Makes only the first CellZoomIn in this component's life play the spoken line and delay the
    /// back button.
    /// </summary>
    bool seenCrystalGlowing;
    public GameObject Exit;
    public GameObject BlindAnimation;
    public GameObject shaker;

    public GameObject inputPopUp;

    public GameObject dialogueAudio;
    DialogueAudio speakAudio;

    public GameObject sfxManager;
    SFXManager sfx;

    public GameObject arthurMachineInputPopUp;

    public GameObject dadwhereareyou;

    public GameObject synovoApproachMachine;
    public GameObject synovoLeaveMachine;
    public GameObject synovoReactToPowerUp;
    public GameObject synovoThinkAfter;



    /// <summary>
    /// Filled by Zenject injection. TranslateText reads CurrentLanguage from it.
    /// </summary>
    [Inject]
    private GameSettings _settings;

    /// <summary>
    /// Injected source for mouse buttons and mouse position. Update and ShootRay use it alongside
    /// Unity's named A and B buttons.
    /// </summary>
    [Inject]
    private InputWrapper _inputWrapper;

    /// <summary>
    /// line1 to line8 hold the text in the current language. TranslateText overwrites them from the
    /// per-language fields that follow each one.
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
    
    public string line4;
    public string englishLine4;

    public string spanishLine4;

    public string frenchLine4;

    public string germanLine4;

    public string russianLine4;

    public string portugueseLine4;
    
    public string line5;
    public string englishLine5;

    public string spanishLine5;

    public string frenchLine5;

    public string germanLine5;

    public string russianLine5;

    public string portugueseLine5;
    
    public string line6;
    public string englishLine6;

    public string spanishLine6;

    public string frenchLine6;

    public string germanLine6;

    public string russianLine6;

    public string portugueseLine6;
    
    public string line7;
    public string englishLine7;

    public string spanishLine7;

    public string frenchLine7;

    public string germanLine7;

    public string russianLine7;

    public string portugueseLine7;

    public string line8;
    public string englishLine8;

    public string spanishLine8;

    public string frenchLine8;

    public string germanLine8;

    public string russianLine8;

    public string portugueseLine8;

    void Start()
    {
        // Registers for LanguageChanged so HandleMessage can re-run TranslateText. OnDestroy
        // removes the subscription with the same message type.
        Pewter.Core.Hub.MessageBus.Subscribe(
            (int) MessageTypes.LanguageChanged,
                this);

        sfx = sfxManager.GetComponent<SFXManager>();
        speakAudio = dialogueAudio.GetComponent<DialogueAudio>();
        cursor = Camera.main.GetComponent<CursorManager>();
        // Rebuilds scene objects and progressCount from saved GameProgress before any click is
        // handled. It runs before inventory and text are fetched, and none of the branches
        // SetState takes here needs them.
        SetState();
        inventory = myInventory.GetComponent<InventoryManager>();
        inventory.CheckState();
        text = textDisplayBox.GetComponent<Text>();

        // First visit only. The player is hidden, the intro animation plays and input is frozen,
        // and the DadWhereAreYou case in HitCompleteDelegate gives control back. The visited flag
        // is set straight away, so a later Start skips this block.
        if (GameProgress.current.visitedArthursRoom == false)
        {
            player.GetComponent<SynovoBigWorldMovement>().enabled = false;
            player.SetActive(false);

            dadwhereareyou.SetActive(true);
            dadwhereareyou.GetComponent<tk2dSpriteAnimator>().Play();
            dadwhereareyou.GetComponent<tk2dSpriteAnimator>().AnimationCompleted =
                HitCompleteDelegate;

            GameProgress.current.visitedArthursRoom = true;

            CameraInputChecker checks = Camera.main.GetComponent<CameraInputChecker>();
            checks.enabled = false;
            ControllerMovement playerMovement = player.GetComponent<ControllerMovement>();
            playerMovement.inputFrozen = true;
            playerMovement.nav = player.GetComponent<NavMeshAgent>();
            playerMovement.anim = playerMovement.myAnimation.GetComponent<tk2dSpriteAnimator>();

            // With a controller, inputFrozen alone holds the player still. With a mouse,
            // CameraInputChecker is also frozen and disabled.
            if (cursor.FindIfControllerIsBeingUsed())
            {
            }
            else
            {
                checks.FreezePlayerInput();
                checks.enabled = false;
            }

            playerMovement.enabled = false;
            CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
            cursorManager.talking = true;
            cursorManager.HideCursor = true;
            cursorManager.HideInventoryY(true);
            // NextLine first reads line1 two seconds later. By then TranslateText at the end of
            // Start has filled it.
            StartCoroutine(NextLine());
            if (xboxController != null)
            {
                xboxController.SetActive(false);
            }
        }

        // Once the shed is powered, the machine only answers with a description, and the input
        // popup is told this through its type string.
        if (GameProgress.current.shedPowered == true)
        {
            ArthurMachine arthurMachine = arthurRoomMachine.GetComponent<ArthurMachine>();
            arthurMachine.TurnIntoSentence();
            InputPopUp input = inputPopUp.GetComponent<InputPopUp>();
            input.typeOfObject = "Sentence";
        }

        // Arrival after the machine broke. The exit now leads to FrontGarden, a fixed English
        // message shows, and input is frozen until HideTextFreePlayer gives it back two seconds
        // later.
        if (GameProgress.current.arrivingBackInShed == true)
        {
            BigWorldLevelLoader levelLoader = Exit.GetComponent<BigWorldLevelLoader>();
            levelLoader.level = "FrontGarden";
            text.text = "The machine is broken!!";
            CameraInputChecker checks = Camera.main.GetComponent<CameraInputChecker>();

            //xbox control 
            if (cursor.FindIfControllerIsBeingUsed())
            {
                ControllerMovement playerMovement = player.GetComponent<ControllerMovement>();
                playerMovement.inputFrozen = true;
                playerMovement.nav.ResetPath();
            }
            else
            {
                checks.FreezePlayerInput();
                checks.enabled = false;
            }

            cursor.talking = true;
            cursor.HideCursor = true;
            cursor.HideInventoryY(true);

            if (xboxController != null)
            {
                xboxController.SetActive(false);
            }
            StartCoroutine(HideTextFreePlayer());
        }

        // Runs last so line1 to line8 are set before any coroutine started above reads them.
        TranslateText();
    }

    /// <summary>
    /// Calls HandleMessage with Language as the type argument and message type -1. No branch
    /// matches -1, so the call changes no state.
    /// </summary>
    private static void __Compile()
    {
        new ArthurRoomMachinePuzzle().HandleMessage<Language>(-1, Language.English);
    }

    /// <summary>
    /// Only LanguageChanged causes work. The payload and every other message type are ignored.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int) MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }
    
    /// <summary>
    /// Copies the eight strings for the current language into line1 to line8. A language outside
    /// these six branches leaves the previous values in place, whether those came from the
    /// inspector or an earlier call.
    /// </summary>
    void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1 = englishLine1;
            line2 = englishLine2;
            line3 = englishLine3;
            line4 = englishLine4;
            line5 = englishLine5;
            line6 = englishLine6;
            line7 = englishLine7;
            line8 = englishLine8;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
            line3 = spanishLine3;
            line4 = spanishLine4;
            line5 = spanishLine5;
            line6 = spanishLine6;
            line7 = spanishLine7;
            line8 = spanishLine8;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
            line3 = frenchLine3;
            line4 = frenchLine4;
            line5 = frenchLine5;
            line6 = frenchLine6;
            line7 = frenchLine7;
            line8 = frenchLine8;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
            line3 = germanLine3;
            line4 = germanLine4;
            line5 = germanLine5;
            line6 = germanLine6;
            line7 = germanLine7;
            line8 = germanLine8;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
            line3 = russianLine3;
            line4 = russianLine4;
            line5 = russianLine5;
            line6 = russianLine6;
            line7 = russianLine7;
            line8 = russianLine8;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese) {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
            line3 = portugueseLine3;
            line4 = portugueseLine4;
            line5 = portugueseLine5;
            line6 = portugueseLine6;
            line7 = portugueseLine7;
            line8 = portugueseLine8;
        }
    }

    /// <summary>
    /// Pairs with the Subscribe in Start, so the bus drops this subscriber when the component is
    /// destroyed.
    /// </summary>
    public void OnDestroy() {
        Pewter.Core.Hub.MessageBus.Unsubscribe(
            (int) MessageTypes.LanguageChanged,
                this);
    }

    /// <summary>
    /// Ends the arrival-back message and gives control back by the same path Start used to freeze
    /// it. With a controller, ControllerMovement is unfrozen and SynovoBigWorldMovement is kept
    /// off. With a mouse, CameraInputChecker, the cursor and the controller prompt come back.
    /// </summary>
    IEnumerator HideTextFreePlayer()
    {
        yield return new WaitForSeconds(2.0f);
        text.text = string.Empty;
        CameraInputChecker stop = Camera.main.GetComponent<CameraInputChecker>();

        //Restore player movement
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement player_move = player.GetComponent<ControllerMovement>();
            player_move.inputFrozen = false;
            player_move.nav.ResetPath();

            SynovoBigWorldMovement player_move2 = player.GetComponent<SynovoBigWorldMovement>();
            player_move2.enabled = false;
        }
        else
        {
            stop.UnFreezePlayerInput();
            stop.enabled = true;
            cursor.HideCursor = false;
            if (xboxController != null)
            {
                xboxController.SetActive(true);
            }
        }

        cursor.talking = false;
        cursor.ShowInventoryY(true);
    }

    /// <summary>
    /// Intro speech: voice clip 5 plays at 0.5 s, line1 appears at 2 s and is cleared at 4 s.
    /// </summary>
    IEnumerator NextLine()
    {
        yield return new WaitForSeconds(0.5f);
        speakAudio.FindAndPlay(5);
        yield return new WaitForSeconds(1.5f);
        text.text = line1;
        yield return new WaitForSeconds(2f);
        text.text = string.Empty;
    }

    /// <summary>
    /// Unity calls this after a level loads. It reapplies saved state the same way Start does.
    /// </summary>
    void OnLevelWasLoaded()
    {
        SetState();
    }

    /// <summary>
    /// Back works in two steps. From the cell close-up it returns to the machine view and restores
    /// that view's joystick bounds. From the machine view it plays the leave animation, moves the
    /// camera to the room position and disables the cursor until the SynovoLeaveMachine case in
    /// HitCompleteDelegate turns it back on.
    /// </summary>
    public void HitBackButton()
    {
        if (inCellView == true)
        {
            Camera.main.transform.position = cameraMachineView;
            cursor.SetToNormal();
            cursor.SetXboxJoyStickMinAndMax(
                JoyStickMin2,
                JoyStickMax2,
                JoyStickMin2,
                JoyStickMax2);
            cursor.SetXboxCursorToCentre();
            inCellView = false;
        }
        else
        {
            // The back button is hidden because the leave animation is about to hand control back
            // to the player in the room.
            backButton.SetActive(false);

            //Pick Synovo up and zoom back out again
            synovoApproachMachine.SetActive(false);

            synovoLeaveMachine.SetActive(true);
            synovoLeaveMachine.GetComponent<tk2dSpriteAnimator>().Play();
            synovoLeaveMachine.GetComponent<tk2dSpriteAnimator>().AnimationCompleted =
                HitCompleteDelegate;

            Camera.main.transform.position = new Vector3(18.0f, 57.0f, -74.0f);
            cursor.enabled = false;
            cursor.EmptyCursor();
            cursor.SetToNormal();
            cursor.cursorText = string.Empty;
        }

        holding = true;
    }

    void Update()
    {
        // Back fires on right-mouse release or B, but only when the screen is idle: not frozen, no
        // text, input not blocked, the player hidden (the machine view), the approach animation
        // finished and the inventory closed.
        if (_inputWrapper.GetKeyUp(KeyCode.Mouse1) || Input.GetButtonUp("B"))
        {
            if (frozen == false &&
                text.text == string.Empty &&
                cursor.InputBlocked == false &&
                player.activeSelf == false &&
                synovoApproachMachine.GetComponent<tk2dSpriteAnimator>().Playing == false &&
                cursor.inventoryOnDisplay == false)
            {
                HitBackButton();
            }
        }

        //press mouse or a
        if ((_inputWrapper.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A")) &&
            cursor.InputBlocked == false &&
            player.activeSelf == false &&
            cursor.inventoryOnDisplay == false)
        {
            ShootRay();
            holding = false;
        }
    }

    /// <summary>
    /// Moves a dial one position back and forth instead of wrapping. Example with four images and
    /// index 0 showing: clicks show 1, 2 and 3; reaching 3 sets the left flag, so the next clicks
    /// show 2, 1 and 0, where the flag clears again. Each new position goes through
    /// CheckIfDialCorrect.
    /// </summary>
    void ClickedOnSwitches(GameObject[] images, bool height)
    {
        source.PlayOneShot(lbsAndOhmSwitchNoise);
        if (height == true)
        {
            for (int i = 0; i < images.Length; i++)
            {
                if (images[i].transform.GetComponent<Renderer>().enabled == true)
                {
                    // No break is needed when stepping left. The newly shown image is at i-1,
                    // below the loop index, and all later images are now hidden, so no later pass
                    // matches.
                    if (movingHeightDialLeft == true)
                    {
                        if (i > 0)
                        {
                            HideAllImages(images);
                            SpriteRenderer next = images[i - 1].GetComponent<SpriteRenderer>();
                            next.enabled = true;
                            CheckIfDialCorrect(i - 1);
                            if (i - 1 == 0)
                            {
                                movingHeightDialLeft = false;
                            }
                        }
                    }
                    else
                    {
                        if (i != images.Length - 1)
                        {
                            HideAllImages(images);
                            SpriteRenderer next = images[i + 1].GetComponent<SpriteRenderer>();
                            next.enabled = true;
                            CheckIfDialCorrect(i + 1);
                            if (i + 1 == images.Length - 1)
                            {
                                movingHeightDialLeft = true;
                            }

                            // This break is required. The new image is at i+1, which the loop
                            // would reach next and then step a second time.
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Same stepping for the weight dial, using its own direction flag.
            for (int i = 0; i < images.Length; i++)
            {
                if (images[i].transform.GetComponent<Renderer>().enabled == true)
                {
                    if (movingWeightDialLeft == true)
                    {
                        if (i > 0)
                        {
                            HideAllImages(images);
                            SpriteRenderer next = images[i - 1].GetComponent<SpriteRenderer>();
                            next.enabled = true;
                            CheckIfDialCorrect(i - 1);
                            if (i - 1 == 0)
                            {
                                movingWeightDialLeft = false;
                            }
                        }
                    }
                    else
                    {
                        if (i != images.Length - 1)
                        {
                            HideAllImages(images);
                            SpriteRenderer next = images[i + 1].GetComponent<SpriteRenderer>();
                            next.enabled = true;
                            CheckIfDialCorrect(i + 1);
                            if (i + 1 == images.Length - 1)
                            {
                                movingWeightDialLeft = true;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides every image in a dial set so the caller can enable exactly one position.
    /// </summary>
    void HideAllImages(GameObject[] images)
    {
        for (int i = 0; i < images.Length; i++)
        {
            SpriteRenderer curr = images[i].GetComponent<SpriteRenderer>();
            if (curr.enabled == true)
            {
                images[i].transform.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Steps one position right or left from the visible image and stops at either end instead of
    /// turning back. It returns after the first visible image, so each call takes at most one step.
    /// </summary>
    void FindCurrentImage(GameObject[] images, bool right)
    {
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i].transform.GetComponent<Renderer>().enabled == true)
            {
                if (right == true)
                {
                    if (i != images.Length - 1)
                    {
                        HideAllImages(images);
                        SpriteRenderer next = images[i + 1].GetComponent<SpriteRenderer>();
                        next.enabled = true;
                        CheckIfDialCorrect(i + 1);
                    }
                }
                else
                {
                    if (i > 0)
                    {
                        HideAllImages(images);
                        SpriteRenderer next = images[i - 1].GetComponent<SpriteRenderer>();
                        next.enabled = true;
                        CheckIfDialCorrect(i - 1);
                    }
                }

                return;
            }
        }
    }

    /// <summary>
    /// Updates progress for the dial just moved, judged by changingHeight or changingWeight.
    /// Landing on the correct index adds one and saves the flag; moving off a correct index removes
    /// one and clears it. Example: correctOhm is 2 and the height dial goes from 1 to 2, so
    /// progressCount goes from 1 to 2 and heightIsCorrect becomes true; the next click, to 3, takes
    /// the count back to 1.
    /// </summary>
    void CheckIfDialCorrect(int count)
    {
        if (changingHeight == true && count == correctOhm)
        {
            progressCount += 1;
            heightIsCorrect = true;
            GameProgress.current.arthurHeightCorrect = true;

            // Without a working cell the count still changes but the lamps are not redrawn.
            // CheckSliderState later calls ProgressChanged, which shows the total built up so far.
            if (GameProgress.current.arthurMachineCellWorking == true)
            {
                ProgressChanged();
            }
        }
        else if (changingWeight == true && count == correctWeight)
        {
            progressCount += 1;
            weightIsCorrect = true;
            GameProgress.current.arthurWeightCorrect = true;

            if (GameProgress.current.arthurMachineCellWorking == true)
            {
                ProgressChanged();
            }
        }
        else if (progressCount > 0)
        {
            if (changingHeight == true && heightIsCorrect == true)
            {
                progressCount -= 1;

                if (GameProgress.current.arthurMachineCellWorking == true)
                {
                    ProgressChanged();
                }

                heightIsCorrect = false;
                GameProgress.current.arthurHeightCorrect = false;
            }
            else if (changingWeight == true && weightIsCorrect == true)
            {
                progressCount -= 1;

                if (GameProgress.current.arthurMachineCellWorking == true)
                {
                    ProgressChanged();
                }

                weightIsCorrect = false;
                GameProgress.current.arthurWeightCorrect = false;
            }
        }
    }

    /// <summary>
    /// Redraws the lamps from progressCount: first all lamps off, then the first progressCount
    /// lamps on. Example: a count of 3 lights entries 0, 1 and 2 in both arrays.
    /// </summary>
    public void ProgressChanged()
    {
        for (int i = 0; i < progressLights.Length; i++)
        {
            progressLights[i].GetComponent<SpriteRenderer>().enabled = false;
            bigProgressLights[i].GetComponent<SpriteRenderer>().enabled = false;
        }

        for (int i = 0; i < progressCount; i++)
        {
            progressLights[i].GetComponent<SpriteRenderer>().enabled = true;
            bigProgressLights[i].GetComponent<SpriteRenderer>().enabled = true;
        }

        // At four, the machine light comes on, the lit flag is saved, and the lit background and
        // foreground pair is chosen to match the blind state.
        if (progressCount == 4)
        {
            MachineBackgroundLight.SetActive(true);
            KillAllBackgroundsAndForeGrounds();
            GameProgress.current.arthurRoomLightsOn = true;

            if (GameProgress.current.arthurBlindDown == true)
            {
                Background_BlindCloseMachineOn.SetActive(true);
                Foreground_BlindClosedMachineOn.SetActive(true);
            }
            else
            {
                Background_BlindOpenMachineOn.SetActive(true);
                Foreground_BlindOpenMachineOn.SetActive(true);
            }
        }

        // Dropping below four clears the lit flag and the machine light. The lit backgrounds
        // chosen at four stay until a later swap replaces them.
        if (progressCount < 4 && GameProgress.current.arthurRoomLightsOn == true)
        {
            GameProgress.current.arthurRoomLightsOn = false;
            MachineBackgroundLight.SetActive(false);
        }

        // At five the full power-up sequence starts.
        if (progressCount == 5)
        {
            AllWorking();
        }
    }

    /// <summary>
    /// Builds a ray from the mouse position. With a controller, the ray instead comes from the
    /// screen position of the joystick cursor object. The raycast reaches up to 1000 units, does
    /// nothing while talking or while text shows, and the hit's tag picks the handler.
    /// </summary>
    void ShootRay()
    {
        Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        Vector2 ss = new Vector2();

        //Check for Joystick input 
        if (cursor.FindIfControllerIsBeingUsed())
        {
            ss = Camera.main.WorldToScreenPoint(
                cursor.joystickInput.transform.position);
            ray = Camera.main.ScreenPointToRay(ss);
        }

        if (Physics.Raycast(ray, out hit, 1000) && !cursor.talking && text.text == string.Empty)
        {
            switch (hit.transform.tag)
            {
                case "Water":
                    HitWater();
                    break;
                case "Breaker":
                    HitLightSwitch();
                    break;
                case "CellSlot":
                    HitCellReceiver(hit.transform.gameObject);
                    break;
                // An empty-handed click turns the dial. With an item held, the switch gives its
                // Sentence description instead.
                case "HeightSwitch":
                    if (cursor.holdingItem == false)
                    {
                        sfx.PlayDesiredSound(1);
                        changingWeight = false;
                        changingHeight = true;
                        ClickedOnSwitches(heightImages, true);
                    }
                    else
                    {
                        hit.transform.GetComponent<Sentence>().ClickedOn();
                    }

                    break;
                // Same as the height switch, but it marks the weight dial as the one changing.
                case "WeightSwitch":
                    if (cursor.holdingItem == false)
                    {
                        sfx.PlayDesiredSound(1);
                        changingWeight = true;
                        changingHeight = false;
                        ClickedOnSwitches(weightImages, false);
                    }
                    else
                    {
                        hit.transform.GetComponent<Sentence>().ClickedOn();
                    }

                    break;
                case "Voltmeter":
                    PickUpVoltmeter(hit.transform.gameObject);
                    break;
                // Bulbs ignore clicks while an item is held.
                case "Bulb":
                    if (cursor.holdingItem == false)
                    {
                        HitBulb(hit.transform.gameObject);
                    }

                    break;
                case "Blind":
                    HitBlind(hit.transform.gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Flips the saved blind flag and animates the change. The first closing for a given
    /// BlindButton plays voice clip 6 and clears the text after 1.5 s; secondTime stops that from
    /// repeating.
    /// </summary>
    public void HitBlind(GameObject blind)
    {
        if (GameProgress.current.arthurBlindDown == true)
        {
            GameProgress.current.arthurBlindDown = false;
            OpenBlind();
        }
        else if (GameProgress.current.arthurBlindDown == false)
        {
            GameProgress.current.arthurBlindDown = true;
            BlindButton blindButton = blind.GetComponent<BlindButton>();

            if (blindButton.secondTime == false)
            {
                speakAudio.FindAndPlay(6);
                StartCoroutine(DelayTextGoingBlank(1.5f));
                blindButton.secondTime = true;
            }

            TurnOnDarkness();
        }
    }

    IEnumerator DelayTextGoingBlank(float timer)
    {
        yield return new WaitForSeconds(timer);
        text.text = string.Empty;
    }

    /// <summary>
    /// Plays the closing animation. Its completion (the BlindClose case) swaps in the static closed
    /// blind, while the backgrounds switch 0.3 s after the animation starts.
    /// </summary>
    void TurnOnDarkness()
    {
        BlindAnimation.SetActive(true);
        tk2dSpriteAnimator control = BlindAnimation.GetComponent<tk2dSpriteAnimator>();
        control.Play("BlindClose");
        control.AnimationCompleted = HitCompleteDelegate;

        StartCoroutine(DelayTextureSwapClosed());
    }

    /// <summary>
    /// Closed-blind setup used by SetState, with no animation. The static blind shows, the window
    /// hotspot and describers are hidden, and the closed backgrounds are chosen from the lights and
    /// cell state.
    /// </summary>
    void DarkFromTheStart()
    {
        BlindAnimation.SetActive(true);
        BlindClosed.SetActive(true);
        BlindAnimation.SetActive(false);
        KillAllBackgroundsAndForeGrounds();

        windowMachineDescriber.SetActive(false);
        windowMachineHotSpot.SetActive(false);
        windowMachineNotWorkingDescriber.SetActive(false);

        // Background choice: lit machine gives the closed, machine-on pair; otherwise the cell-in
        // or machine-off background is used, always with the closed, machine-off foreground.
        if (GameProgress.current.arthurRoomLightsOn == true)
        {
            Background_BlindCloseMachineOn.SetActive(true);
            Foreground_BlindClosedMachineOn.SetActive(true);
        }
        else
        {
            if (GameProgress.current.arthurMachineHasCell == true)
            {
                Background_BlindClosedCellIn.SetActive(true);
            }
            else
            {
                Background_BlindClosedMachineOff.SetActive(true);
            }

            Foreground_BlindClosedMachineOff.SetActive(true);
        }

        if (Mask)
        {
        }
    }

    /// <summary>
    /// Runs 0.3 s after the close animation starts. It hides the window hotspot and swaps to
    /// closed-blind art with the same choice as DarkFromTheStart.
    /// </summary>
    IEnumerator DelayTextureSwapClosed()
    {
        yield return new WaitForSeconds(0.3f);
        KillAllBackgroundsAndForeGrounds();

        windowMachineDescriber.SetActive(false);
        windowMachineHotSpot.SetActive(false);
        windowMachineNotWorkingDescriber.SetActive(false);

        if (GameProgress.current.arthurRoomLightsOn == true)
        {
            Background_BlindCloseMachineOn.SetActive(true);
            Foreground_BlindClosedMachineOn.SetActive(true);
        }
        else
        {
            if (GameProgress.current.arthurMachineHasCell == true)
            {
                Background_BlindClosedCellIn.SetActive(true);
            }
            else
            {
                Background_BlindClosedMachineOff.SetActive(true);
            }

            Foreground_BlindClosedMachineOff.SetActive(true);
        }

        if (Mask)
        {
        }
    }

    /// <summary>
    /// Hides the static closed blind and plays the opening animation. No completion callback is set
    /// here, and a BlindOpen completion matches no case in HitCompleteDelegate.
    /// </summary>
    void OpenBlind()
    {
        BlindAnimation.SetActive(true);
        BlindClosed.SetActive(false);
        tk2dSpriteAnimator control = BlindAnimation.GetComponent<tk2dSpriteAnimator>();
        control.Play("BlindOpen");
        StartCoroutine(DelayTextureSwaps());
    }

    /// <summary>
    /// After 0.2 s it picks open-blind art by the same lights and cell rule, then brings back the
    /// window hotspot with the powered or not-working describer according to shedPowered.
    /// </summary>
    IEnumerator DelayTextureSwaps()
    {
        yield return new WaitForSeconds(0.2f);
        KillAllBackgroundsAndForeGrounds();

        if (GameProgress.current.arthurRoomLightsOn == true)
        {
            Background_BlindOpenMachineOn.SetActive(true);
            Foreground_BlindOpenMachineOn.SetActive(true);
        }
        else
        {
            if (GameProgress.current.arthurMachineHasCell == true)
            {
                Background_BlindOpenCellIn.SetActive(true);
            }
            else
            {
                Background_BlindOpenMachineOff.SetActive(true);
            }

            Foreground_BlindOpenMachineOff.SetActive(true);
        }

        if (Mask)
        {
            SpriteRenderer spr = Mask.GetComponent<SpriteRenderer>();
        }

        if (GameProgress.current.shedPowered == true)
        {
            windowMachineDescriber.SetActive(true);
            windowMachineHotSpot.SetActive(true);
        }
        else if (GameProgress.current.shedPowered == false)
        {
            windowMachineNotWorkingDescriber.SetActive(true);
            windowMachineHotSpot.SetActive(true);
        }
    }

    /// <summary>
    /// Deactivates all six backgrounds and all four foregrounds, so the caller can then enable
    /// exactly one matching pair.
    /// </summary>
    void KillAllBackgroundsAndForeGrounds()
    {
        Background_BlindClosedMachineOff.SetActive(false);
        Background_BlindCloseMachineOn.SetActive(false);
        Background_BlindOpenMachineOff.SetActive(false);
        Background_BlindOpenMachineOn.SetActive(false);
        Background_BlindClosedCellIn.SetActive(false);
        Background_BlindOpenCellIn.SetActive(false);

        Foreground_BlindClosedMachineOff.SetActive(false);
        Foreground_BlindClosedMachineOn.SetActive(false);
        Foreground_BlindOpenMachineOff.SetActive(false);
        Foreground_BlindOpenMachineOn.SetActive(false);
    }

    /// <summary>
    /// Ignored while text shows. It toggles the bulb's renderer and every child's renderer
    /// together, so each child needs a Renderer. BulbCounter.StateCheck then re-evaluates all
    /// bulbs.
    /// </summary>
    void HitBulb(GameObject bulb)
    {
        if (text.text == string.Empty)
        {
            source.PlayOneShot(lightSwitchNoise);
            if (bulb.transform.GetComponent<Renderer>().enabled == false)
            {
                bulb.transform.GetComponent<Renderer>().enabled = true;
                foreach (Transform child in bulb.transform)
                {
                    child.transform.GetComponent<Renderer>().enabled = true;
                }
            }
            else
            {
                bulb.transform.GetComponent<Renderer>().enabled = false;
                foreach (Transform child in bulb.transform)
                {
                    child.transform.GetComponent<Renderer>().enabled = false;
                }
            }

            BulbCounter check = BulbManager.GetComponent<BulbCounter>();
            check.StateCheck();
        }
    }

    /// <summary>
    /// Moves the camera to the cell close-up. The first time, voice clip 25 and line2 play and the
    /// back button appears after 2.5 s; with a controller the back button appears at once. Text and
    /// cursor come back after 2.5 s through HideTextAfterTime.
    /// </summary>
    public void CellZoomIn()
    {
        if (seenCrystalGlowing == false)
        {
            speakAudio.FindAndPlay(25);
            text.text = line2;
            seenCrystalGlowing = true;
            StartCoroutine(DelayBackButton());
        }

        if (cursor.FindIfControllerIsBeingUsed())
        {
            backButton.SetActive(true);
        }

        StartCoroutine(HideTextAfterTime(2.5f));
        Camera.main.transform.position = cellZoomPosition;
        zoomWeightGauge.SetActive(true);

        CursorManager curs = Camera.main.GetComponent<CursorManager>();
        // Cursor bounds for the close-up view, the same range on both axes.
        curs.SetXboxJoyStickMinAndMax(
            350,
            516,
            350,
            516);

        Animator anim = weightGauge.GetComponent<Animator>();
        anim.enabled = true;
        // Starts the gauge and volt spot animations, which stay stopped until the first zoom.
        Animator anim2 = voltSpot.GetComponent<Animator>();
        anim2.enabled = true;
        frozen = false;
        inCellView = true;

        sliderTop = slider1.GetComponent<Slider>();
        // The sliders are reset to 2 and 3 on every zoom.
        sliderTop.value = 2;

        sliderSide = slider2.GetComponent<Slider>();
        sliderSide.value = 3;

        // correctSliderCount is set to 2 just before the check, so the CheckSliderState call below
        // always passes. The GameProgress guard is what stops the cell from being counted again on
        // later zooms.
        correctSliderCount = 2;

        Camera.main.GetComponent<CameraInputChecker>().enabled = true;

        if (GameProgress.current.arthurMachineCellWorking == false)
        {
            CheckSliderState();
        }
    }

    /// <summary>
    /// Shared end of a spoken line. After the delay it clears the text and gives back the cursor,
    /// hotspots and inventory bar, and ends the talking state.
    /// </summary>
    IEnumerator HideTextAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        text.text = string.Empty;
        cursor.HideCursor = false;
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);
        cursor.talking = false;
    }

    /// <summary>
    /// The voltmeter can only be picked up before VoltSpotActive has run and while it is not
    /// already held. Its collider is turned off so further clicks pass through it.
    /// </summary>
    void PickUpVoltmeter(GameObject voltmeter)
    {
        if (voltSpotActive == false)
        {
            Voltmeter voltmeterScript = voltmeter.GetComponent<Voltmeter>();
            if (voltmeterScript.holding == false)
            {
                cursor.SetToVolmeter();
                cursor.holdingItem = true;
                voltmeterScript.enabled = true;
                voltmeter.GetComponent<Collider>().enabled = false;
                voltmeterScript.PickedUp();
            }
        }
    }

    /// <summary>
    /// Marks the cell working once the slider count is 2. It adds one to progress, redraws the
    /// lamps and shows both ohmeters.
    /// </summary>
    public void CheckSliderState()
    {
        if (correctSliderCount == 2)
        {
            GameProgress.current.arthurMachineCellWorking = true;
            cellWorking = true;
            progressCount += 1;
            ProgressChanged();
            zoomOhmeter.SetActive(true);
            Ohmeter.SetActive(true);
        }
    }
    
    /// <summary>
    /// Returns from the close-up after one second and restores the machine-view joystick bounds.
    /// The local cursor hides the field but comes from the same main-camera lookup used in Start.
    /// </summary>
    IEnumerator DelayReturn()
    {
        yield return new WaitForSeconds(1.0f);
        Camera.main.transform.position = cameraMachineView;
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();

        cursor.holdingItem = false;
        cursor.SetToNormal();
        cursor.SetXboxJoyStickMinAndMax(
            JoyStickMin2,
            JoyStickMax2,
            JoyStickMin2,
            JoyStickMax2);
        inCellView = false;
    }

    /// <summary>
    /// Enables both slider scripts and blocks any further voltmeter pickup.
    /// </summary>
    public void VoltSpotActive()
    {
        voltSpotActive = true;
        SliderArthurMachine slidero = slider1.GetComponent<SliderArthurMachine>();
        slidero.enabled = true;
        SliderArthurMachine slider2o = slider2.GetComponent<SliderArthurMachine>();
        slider2o.enabled = true;
    }

    /// <summary>
    /// Ignored during an inventory-select click or while text shows. If a cell is already fitted,
    /// the click zooms in. Holding any other item gives the slot's description, holding the cell
    /// inserts it, and an empty hand gives the spoken slot description.
    /// </summary>
    void HitCellReceiver(GameObject cellReceiver)
    {
        if (cursor.inventorySelectClick == false && text.text == string.Empty)
        {
            cursor.HideHotSpots();
            if (GameProgress.current.arthurMachineHasCell == true)
            {
                CellZoomIn();
            }
            else
            {
                if (cursor.holdingItem == true && cursor.currentItem != "Cell")
                {
                    cellReceiver.GetComponent<Sentence>().ClickedOn();
                }
                else if (cursor.currentItem == "Cell")
                {
                    // With four parts already counted, the held cell powers the machine at once
                    // instead of being inserted.
                    if (progressCount == 4)
                    {
                        AllWorking();
                    }
                    else
                    {
                        backButton.SetActive(false);
                        sfx.PlayDesiredSound(4);
                        CursorManager cursorManager = Camera.main.GetComponent<CursorManager>();
                        // Removes the cell from the inventory slot and the cursor, then saves that
                        // the machine holds it.
                        cursorManager.EmptyCurrentSlot();
                        cursorManager.EmptyCursor();
                        GameProgress.current.hasArthurPiece = false;

                        GameProgress.current.arthurMachineHasCell = true;
                        inventory.CheckState();

                        // Swaps to cell-in art that matches the blind state.
                        KillAllBackgroundsAndForeGrounds();

                        if (GameProgress.current.arthurBlindDown == true)
                        {
                            Background_BlindClosedCellIn.SetActive(true);
                            Foreground_BlindClosedMachineOff.SetActive(true);
                        }
                        else
                        {
                            Background_BlindOpenCellIn.SetActive(true);
                            Foreground_BlindOpenMachineOff.SetActive(true);
                        }

                        // DelayCellZoomIn speaks line4 and zooms after 3 s, while the cell sprite
                        // appears after 0.1 s. frozen blocks the back button until CellZoomIn
                        // clears it.
                        StartCoroutine(DelayCellZoomIn());
                        StartCoroutine(DelayCrystalPlacement());
                        frozen = true;
                    }
                }
                else
                {
                    frozen = true;
                    StartCoroutine(CellSlotDescriber());
                }
            }
        }
    }

    /// <summary>
    /// Shows the fitted cell shortly after insertion.
    /// </summary>
    IEnumerator DelayCrystalPlacement()
    {
        yield return new WaitForSeconds(0.1f);

        cellIn.SetActive(true);

        cellIn.GetComponent<Renderer>().enabled = false;
        cellIn.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Brings the back button back after the first close-up line has had time to play.
    /// </summary>
    IEnumerator DelayBackButton()
    {
        yield return new WaitForSeconds(2.5f);

        backButton.SetActive(true);
    }

    /// <summary>
    /// Speaks line3 for 2.5 s with the cursor hidden, then clears frozen and shows the hotspots
    /// again. The whole body is skipped if a line is already playing.
    /// </summary>
    IEnumerator CellSlotDescriber()
    {
        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        if (cursor.talking == false)
        {
            this.cursor.HideHotSpots();
            cursor.talking = true;
            cursor.HideCursor = true;
            text.text = line3;
            speakAudio.FindAndPlay(10);
            yield return new WaitForSeconds(2.5f);
            cursor.talking = false;
            cursor.HideCursor = false;
            text.text = string.Empty;
            frozen = false;
            this.cursor.ShowHotSpots();
        }
    }

    /// <summary>
    /// Locks the cursor and inventory, speaks line4 with voice clip 12, and after 3 s zooms into
    /// the cell.
    /// </summary>
    IEnumerator DelayCellZoomIn()
    {
        CursorManager describerCheck = Camera.main.GetComponent<CursorManager>();
        describerCheck.talking = true;
        describerCheck.HideCursor = true;
        describerCheck.HideInventoryY(true);
        text.text = line4;
        speakAudio.FindAndPlay(12);
        yield return new WaitForSeconds(3f);
        backButton.SetActive(false);
        CellZoomIn();
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Powers the machine only when water, a working cell and both correct dials are all in place.
    /// </summary>
    void HitLightSwitch()
    {
        if (hasWater == true && cellWorking == true &&
            weightIsCorrect == true && heightIsCorrect == true)
        {
            AllWorking();
        }
    }

    /// <summary>
    /// Power-up sequence. The camera goes to the room position, the reaction animation plays with
    /// sound and camera shake, and player input is frozen on both input paths. A closed blind is
    /// opened, the machine turns into a description, the outside machine animates, and the window
    /// shows the powered describer.
    /// </summary>
    void AllWorking()
    {
        inputPopUp.SetActive(false);
        CutAwayObjects.SetActive(true);
        Camera.main.transform.position = new Vector3(18.0f, 57.0f, -74.0f);
        synovoApproachMachine.SetActive(false);
        synovoReactToPowerUp.SetActive(true);
        synovoReactToPowerUp.GetComponent<tk2dSpriteAnimator>().Play();
        sfx.PlayDesiredSound(0);
        cursor.HideInventoryY(true);
        CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();
        shake.ShakeSetUp(1.8f, 1f, 2f);
        backButton.SetActive(false);
        CameraInputChecker stopInput = Camera.main.GetComponent<CameraInputChecker>();
        stopInput.FreezePlayer();
        stopInput.FreezePlayerInput();
        stopInput.enabled = false;
        player.GetComponent<ControllerMovement>().enabled = false;
        player.GetComponent<ControllerMovement>().inputFrozen = true;

        if (GameProgress.current.arthurBlindDown == true)
        {
            OpenBlind();
        }

        // DelayUnFreeze and GoToMachinePowerUp run side by side and make up the rest of the
        // timeline.
        StartCoroutine(DelayUnFreeze());
        ArthurMachine arthurMachine = arthurRoomMachine.GetComponent<ArthurMachine>();
        arthurMachine.TurnIntoSentence();
        Animator anim = outsideMachine.GetComponent<Animator>();
        anim.enabled = true;
        cursor.enabled = false;
        cursor.SetXboxJoyStickMinAndMax(
            JoyStickMin,
            JoyStickMax,
            JoyStickMin,
            JoyStickMax);
        cursor.HideCursor = true;
        windowMachineDescriber.SetActive(true);
        windowMachineNotWorkingDescriber.SetActive(false);
        windowMachineHotSpot.SetActive(true);
        StartCoroutine(GoToMachinePowerUp());
        // Disabling the component stops Update, so no further clicks are handled. The coroutines
        // started above keep running, because disabling a MonoBehaviour does not stop its
        // coroutines.
        enabled = false;
    }

    /// <summary>
    /// Timeline counted from AllWorking: the camera cuts to MachineCutAwayPos at 2 s and returns to
    /// the room at 8 s. Then the think animation plays, and its completion callback gives control
    /// back.
    /// </summary>
    IEnumerator GoToMachinePowerUp()
    {
        yield return new WaitForSeconds(2f);

        //set camera pos to cut
        CursorManager hide = Camera.main.GetComponent<CursorManager>();
        hide.HideInventoryY(true);
        Camera.main.transform.position = MachineCutAwayPos;
        CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();
        shake.ShakeSetUp(3.5f, 0.1f, 1f);
        yield return new WaitForSeconds(6f);
        Camera.main.transform.position = new Vector3(18.0f, 57.0f, -74.0f);
        synovoReactToPowerUp.SetActive(false);

        synovoThinkAfter.SetActive(true);
        synovoThinkAfter.GetComponent<tk2dSpriteAnimator>().Play();
        synovoThinkAfter.GetComponent<tk2dSpriteAnimator>().AnimationCompleted =
            HitCompleteDelegate;
    }
    
    /// <summary>
    /// line5 and voice clip 22 play at 7 s. At 10 s the shed is saved as powered, the blind flag is
    /// cleared, progress is saved, the text is cleared and achievement 1 is unlocked.
    /// </summary>
    IEnumerator DelayUnFreeze()
    {
        yield return new WaitForSeconds(7f);
        text.text = line5;
        speakAudio.FindAndPlay(22);
        yield return new WaitForSeconds(3f);
        GameProgress.current.shedPowered = true;
        GameProgress.current.arthurBlindDown = false;
        inventory.SaveProgress();
        text.text = string.Empty;
        Pewter.Core.Hub.Platform.UnlockAchievement(1, null);
    }

    /// <summary>
    /// Ignored while text shows or during an inventory-select click. Holding water fills the
    /// machine: the item leaves the inventory, progress goes up by one and line6 plays. Holding any
    /// other item gives the tank's Sentence description from the shared hit. An empty hand speaks
    /// line7 before the water is in and line8 after.
    /// </summary>
    public void HitWater()
    {
        if (text.text != string.Empty)
        {
            return;
        }

        if (cursor.inventorySelectClick == false)
        {
            if (cursor.holdingItem == true && cursor.talking == false)
            {
                if (cursor.currentItem == "Water")
                {
                    sfx.PlayDesiredSound(5);
                    hasWater = true;
                    // Clearing the saved hasWater flag takes the water out of the inventory, and
                    // inventory.CheckState then refreshes the inventory display.
                    GameProgress.current.hasWater = false;
                    GameProgress.current.arthurMachineHasWater = true;
                    inventory.CheckState();
                    progressCount += 1;
                    ProgressChanged();
                    speakAudio.FindAndPlay(20);
                    this.text.text = line6;
                    cursor.HideCursor = true;
                    cursor.EmptyCursor();
                    cursor.HideInventoryY(true);
                    cursor.HideHotSpots();
                    StartCoroutine(HideTextAfterTime(2.0f));
                }
                else
                {
                    // Uses the hit from the ShootRay call that led here.
                    hit.transform.gameObject.GetComponent<Sentence>().ClickedOn();
                    StartCoroutine(HideTextAfterTime(2.2f));
                }
            }
            else
            {
                // When holding an item while talking, the first branch fails and this check also
                // fails, so nothing happens.
                if (cursor.talking == false)
                {
                    cursor.talking = true;
                    cursor.HideHotSpots();

                    if (GameProgress.current.arthurMachineHasWater == false)
                    {
                        this.text.text = line7;
                        speakAudio.FindAndPlay(15);
                    }
                    else
                    {
                        this.text.text = line8;
                        speakAudio.FindAndPlay(0);
                    }

                    cursor.HideCursor = true;
                    cursor.HideInventoryY(true);
                    StartCoroutine(HideTextAfterTime(2.0f));
                }
            }
        }
    }

    /// <summary>
    /// Recomputes progressCount from zero using the saved flags: working cell, water, correct
    /// weight and correct height each add one and redraw the lamps. At most four such additions
    /// happen, so ProgressChanged never reaches five here. A lit room forces the count to four.
    /// </summary>
    void SetState()
    {
        progressCount = 0;

        // A fitted cell gets its sprite. The unlit cell-in art is chosen only when the room lights
        // are off; lit art is set further down.
        if (GameProgress.current.arthurMachineHasCell == true)
        {
            cellIn.SetActive(true);
            cellIn.GetComponent<Renderer>().enabled = false;
            cellIn.GetComponent<Renderer>().enabled = true;

            if (GameProgress.current.arthurRoomLightsOn == false)
            {
                if (GameProgress.current.arthurBlindDown == true)
                {
                    Background_BlindClosedCellIn.SetActive(true);
                    Foreground_BlindClosedMachineOff.SetActive(true);
                }
                else
                {
                    Background_BlindOpenCellIn.SetActive(true);
                    Foreground_BlindOpenMachineOff.SetActive(true);
                }
            }
        }

        // Restores the solved slider stage: the sliders lock in place, the ohmeters and volt spot
        // show, and the voltmeter click spot goes away.
        if (GameProgress.current.arthurMachineCellWorking == true)
        {
            cellWorking = true;
            progressCount += 1;
            ProgressChanged();
            zoomOhmeter.SetActive(true);
            Ohmeter.SetActive(true);
            SliderArthurMachine slider1o = slider1.GetComponent<SliderArthurMachine>();
            slider1o.LockToCorrectPosition();
            SliderArthurMachine slider2o = slider2.GetComponent<SliderArthurMachine>();
            slider2o.LockToCorrectPosition();
            voltSpot.SetActive(true);
            Animator anim2 = voltSpot.transform.gameObject.GetComponent<Animator>();
            anim2.enabled = true;
            voltMeterClickSpot.SetActive(false);
        }

        if (GameProgress.current.arthurMachineHasWater == true)
        {
            hasWater = true;
            progressCount += 1;
            ProgressChanged();
        }

        if (GameProgress.current.arthurWeightCorrect == true)
        {
            progressCount += 1;
            ProgressChanged();
            weightIsCorrect = true;
            HideAllImages(weightImages);
            // Shows the saved correct dial position after hiding the rest.
            weightImages[correctWeight].transform.GetComponent<Renderer>().enabled = true;
        }

        if (GameProgress.current.arthurHeightCorrect == true)
        {
            progressCount += 1;
            ProgressChanged();
            heightIsCorrect = true;
            HideAllImages(heightImages);
            heightImages[correctOhm].transform.GetComponent<Renderer>().enabled = true;
        }

        if (GameProgress.current.arthurRoomLightsOn == true)
        {
            if (GameProgress.current.arthurBlindDown == true)
            {
                Background_BlindCloseMachineOn.SetActive(true);
                Foreground_BlindClosedMachineOn.SetActive(true);
            }
            else
            {
                Background_BlindOpenMachineOn.SetActive(true);
                Foreground_BlindOpenMachineOn.SetActive(true);
            }

            // Example: with only the cell and water saved, the count is 2 at this point. A lit
            // room overrides that to four so the lamps and machine light match the saved lit
            // state.
            progressCount = 4;
            ProgressChanged();
        }

        // Closed-blind art goes on after the lit pairs above, because DarkFromTheStart clears all
        // backgrounds and picks again.
        if (GameProgress.current.arthurBlindDown == true)
        {
            DarkFromTheStart();
        }

        if (GameProgress.current.hasMask == true)
        {
            Mask.SetActive(false);

            if (GameProgress.current.arthurBlindDown == true)
            {
                SpriteRenderer spr = Mask.GetComponent<SpriteRenderer>();
            }
            else
            {
                SpriteRenderer spr = Mask.GetComponent<SpriteRenderer>();
            }
        }

        // A powered shed keeps the outside machine animating. The window hotspot and powered
        // describer only show while the blind is open; an unpowered shed with the blind open shows
        // the not-working describer instead.
        if (GameProgress.current.shedPowered == true)
        {
            Animator anim = outsideMachine.GetComponent<Animator>();
            anim.enabled = true;

            if (GameProgress.current.arthurBlindDown == false)
            {
                windowMachineDescriber.SetActive(true);
                windowMachineHotSpot.SetActive(true);
                windowMachineNotWorkingDescriber.SetActive(false);
            }
        }
        else if (GameProgress.current.arthurBlindDown == false)
        {
            windowMachineDescriber.SetActive(false);
            windowMachineNotWorkingDescriber.SetActive(true);
            windowMachineHotSpot.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on the name of the finished clip. Each case hides its cutscene object and gives
    /// control back in the way the scene froze it.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            // End of the power-up: the player reappears facing up. A controller gets
            // ControllerMovement back, while a mouse gets CameraInputChecker and the cursor.
            case "SynovoThinkAfterMachine":
                player.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_Up");
                synovoThinkAfter.SetActive(false);
                player.SetActive(true);

                ControllerMovement player_move = player.GetComponent<ControllerMovement>();
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    player_move.enabled = true;
                    player_move.inputFrozen = false;
                    cursor.enabled = false;
                    player_move.enabled = true;
                    player_move.nav.ResetPath();
                }
                else
                {
                    CameraInputChecker allow =
                        Camera.main.GetComponent<CameraInputChecker>();
                    allow.UnFreezePlayer();
                    allow.UnFreezePlayerInput();
                    allow.enabled = true;
                    cursor.HideCursor = false;
                    cursor.enabled = true;
                }

                player_move.firstPersonMode = false;
                cursor.ShowInventoryY(true);

                break;

            // End of leaving the machine. The cursor is re-enabled, and the controller path then
            // disables it again, hands movement to ControllerMovement and restores the input
            // popup. The room's joystick bounds are applied on both paths.
            case "SynovoLeaveMachine":
                cursor.enabled = true;
                player.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_Up");
                synovoLeaveMachine.SetActive(false);
                player.SetActive(true);

                CameraInputChecker allow2 =
                    Camera.main.GetComponent<CameraInputChecker>();

                //Restore control
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement player_move2 = player.GetComponent<ControllerMovement>();
                    player_move2.inputFrozen = false;
                    cursor.enabled = false;
                    player_move2.enabled = true;
                    player_move2.firstPersonMode = false;
                    player_move2.nav.ResetPath();
                    InputPopUp restore = inputPopUp.GetComponent<InputPopUp>();
                    restore.Restore();

                    SynovoBigWorldMovement player_move3 = player.GetComponent<SynovoBigWorldMovement>();
                    player_move3.enabled = false;
                }
                else
                {
                    allow2.UnFreezePlayer();
                    allow2.UnFreezePlayerInput();
                    cursor.SetToNormal();
                }

                cursor.SetXboxJoyStickMinAndMax(
                    JoyStickMin,
                    JoyStickMax,
                    JoyStickMin,
                    JoyStickMax);
                cursor.SetXboxCursorToCentre();
                break;

            // Replaces the finished closing animation with the static closed blind.
            case "BlindClose":
                BlindClosed.SetActive(true);
                BlindAnimation.SetActive(false);
                break;

            // End of the intro. Player control comes back on the controller or mouse path, then
            // the component disables itself so Update stops running.
            case "DadWhereAreYou":
                CameraInputChecker allow4 =
                    Camera.main.GetComponent<CameraInputChecker>();
                ControllerMovement player_move4 = player.GetComponent<ControllerMovement>();

                player.SetActive(true);
                dadwhereareyou.SetActive(false);
                player_move4.inputFrozen = false;
                allow4.UnFreezePlayerInput();
                allow4.UnFreezePlayer();

                //Restore control to character
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    player_move4.enabled = true;
                    player_move4.nav.ResetPath();
                    player_move4.anim.Play("Settle_DownLeft");
                    player_move4.CheckAnimation();
                    cursor.HideCursor = true;
                }
                else
                {
                    cursor.HideCursor = false;
                    allow4.enabled = true;
                    if (xboxController != null)
                    {
                        xboxController.SetActive(true);
                    }

                    player.GetComponent<SynovoBigWorldMovement>().enabled = true;
                }

                cursor.talking = false;
                cursor.ShowInventoryY(true);
                enabled = false;
                break;
        }
    }
}
