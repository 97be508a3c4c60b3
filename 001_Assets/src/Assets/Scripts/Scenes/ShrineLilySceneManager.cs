/*
 * Runs the Lily shrine scene: on load it reads the GameProgress flags and rebuilds the scene for
 * the stage the player has reached (first visit, after the cut scene, after talking to Nina, or
 * after taking the glove). The cut scene, Nina conversation and pool animation are timed
 * coroutines that drive cameras, scene objects and the shared subtitle Text. StopControl and
 * ReturnControl freeze and restore whichever input scheme, controller or mouse, the cursor manager
 * reports. Subtitles come from the lines array, which TranslateText refills from the per-language
 * arrays at start and on each LanguageChanged message.
 */
using UnityEngine;
using System.Collections;
using Pewter.Core;
using Pewter.Core.Messaging;
using Assets.Scripts.App;
using Zenject;
using UnityEngine.UI;
using UnityEngine.AI;

public class ShrineLilySceneManager : MonoBehaviour, IMessageSubscriber
{
    public GameObject videoPlane;
    public GameObject gloveTakeFail;
    public GameObject gloveTake;
    public GameObject poolInteract;
    public GameObject lilyByPool;
    public GameObject lily;


    private CursorManager cursor;
    public GameObject exit;
    public GameObject exitHotSpot;
    public GameObject exitInputPopUp;
    public GameObject openingPan;
    public GameObject gloveOnMachine;
    public GameObject dialogueHolder;


    private DialogueAudio speak;
    public GameObject textDisplayBox;
    public GameObject waterfallDescriber;
    public GameObject radioBefore;
    public GameObject radioAfter;
    private UnityEngine.UI.Text text;
    /// <summary>
    /// Ambient sound objects switched off for the cut scene; SetUpAfterCutScene switches them back
    /// on.
    /// </summary>
    public GameObject[] soundsToKillForCutScene;
    public GameObject cutSceneAudio;
    public GameObject oldProjection;
    public GameObject newProjection;
    public GameObject radioBeforeKnock;
    public GameObject radioAfterKnock;
    public GameObject radioAfterNinaTalk;
    public GameObject inventory;
    /// <summary>
    /// These two are handed to InventoryManager.ClickSpot: the first once Lily is free after
    /// talking to Nina or taking the glove, the second right after the cut scene.
    /// </summary>
    public GameObject clickCheckerAfterGlove;
    public GameObject clickCheckerAfterCutScene;
   
    public GameObject panRight;
    public GameObject[] objectsToHideAfterGlove;
    /// <summary>
    /// Activated after the cut scene and when Lily returns from the pool; only the end of NinaTalk
    /// deactivates them.
    /// </summary>
    public GameObject[] trappingBarriers;

    public GameObject parralaxCam;
    public GameObject cameraText;
    
    

    [Inject]
    private GameSettings _settings;
    /// <summary>
    /// Working subtitle array read by index (0 to 17) by the dialogue coroutines; TranslateText
    /// copies the active language into it.
    /// </summary>
    public string[] lines;
    public string[] englishLines;
    public string[] spanishLines;
    public string[] frenchLines;
    public string[] germanLines;
    public string[] russianLines;
    public string[] portugueseLines;

    

    public GameObject ninaAndLilyTalkMusic;
    public GameObject gloveTakenMusic;


    void Start()
    {

        // Subscribed before anything else so a language change during any later coroutine is
        // caught; OnDestroy removes the subscription.
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        TranslateText();

        // Cursor, text and speak must be fetched before the progress branches below, because the
        // setup methods they call use all three.
        cursor = Camera.main.GetComponent<CursorManager>();
        text = textDisplayBox.GetComponent<UnityEngine.UI.Text>();
        speak = dialogueHolder.GetComponent<DialogueAudio>();

        if (!cursor.FindIfControllerIsBeingUsed())
        {
        }

        // With sawSynovoFightMerr set and neither later flag set, the scene reopens just after the
        // cut scene. With gotLilyGlove set, neither this branch nor the next one can run, so only
        // GotTheGlove rebuilds the scene.
        if (GameProgress.current.sawSynovoFightMerr & !GameProgress.current.gotLilyGlove & !GameProgress.current.lilyTalkedToNina)
        {
            SetUpAfterCutScene();
        }
        if (GameProgress.current.lilyTalkedToNina & !GameProgress.current.gotLilyGlove)
        {
            TalkedToNina();

            ninaAndLilyTalkMusic.SetActive(true);
        }

        if (GameProgress.current.gotLilyGlove)
        {
            ninaAndLilyTalkMusic.SetActive(true);
            gloveTakenMusic.GetComponent<AudioSource>().mute = false;

            GotTheGlove();
        }
        // Only on a first visit: clip 0 plays and Lily's NavMeshAgent is reset shortly after
        // loading.
        if (!GameProgress.current.sawSynovoFightMerr)
        {
            StartCoroutine(DelayReset());
            StartCoroutine(FirstTimeWow());
        }
    }

    /// <summary>
    /// Only LanguageChanged is handled; text already on screen keeps its old language until the
    /// next line is assigned from the refreshed array.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies element by element rather than swapping the reference, so lines must have at least as
    /// many entries as the source array; entries past the source length keep the previous language.
    /// A language with no branch here leaves lines unchanged.
    /// </summary>
    void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)    //switch for all 6 languages
        {
            for (int i = 0; i < englishLines.Length; i++)
            {
                lines[i] = englishLines[i];
            }
          

        }
        if (_settings.CurrentLanguage == Language.Spanish)
        {
            for (int i = 0; i < spanishLines.Length; i++)
            {
                lines[i] = spanishLines[i];
            }
          
        }
        if (_settings.CurrentLanguage == Language.French)
        {
            for (int i = 0; i < frenchLines.Length; i++)
            {
                lines[i] = frenchLines[i];
            }
          
        }
        if (_settings.CurrentLanguage == Language.German)
        {
            for (int i = 0; i < germanLines.Length; i++)
            {
                lines[i] = germanLines[i];
            }
           
        }
        if (_settings.CurrentLanguage == Language.Portuguese)
        {
            for (int i = 0; i < portugueseLines.Length; i++)
            {
                lines[i] = portugueseLines[i];
            }
           
        }
        if (_settings.CurrentLanguage == Language.Russian)
        {
            for (int i = 0; i < russianLines.Length; i++)
            {
                lines[i] = russianLines[i];
            }
           
        }
    }

    void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Waits 0.1s, then turns the agent off and on, making it re-register on the NavMesh from where
    /// Lily stands at that moment.
    /// </summary>
    IEnumerator DelayReset()
    {
        yield return new WaitForSeconds(0.1f);
        lily.GetComponent<NavMeshAgent>().enabled = false;
        lily.GetComponent<NavMeshAgent>().enabled = true;
    }

    /// <summary>
    /// Restores the state FinishedTalkingToNina and NinaTalk leave behind: camera at (-9, 300, 157)
    /// with size 150 on all three cameras, matching where ZoomOutConversation stops, joystick range
    /// 8 to 305 and the post-glove click spot, with the glove now takeable.
    /// </summary>
    void TalkedToNina()
    {
        openingPan.SetActive(false);
       

        radioBeforeKnock.SetActive(false);
        radioAfterNinaTalk.SetActive(true);
        gloveTake.SetActive(true);
        gloveTakeFail.SetActive(false);

        Camera.main.transform.position = new Vector3(-9, 300, 157);
        Camera.main.orthographicSize = 150;
        parralaxCam.GetComponent<Camera>().orthographicSize = 150;
        cameraText.GetComponent<Camera>().orthographicSize = 150;

        lily.transform.position = new Vector3(11, -1, 113);
        
        
        // With the mouse, the player's destination is reset to the current position.
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        }
        cursor.SetXboxJoyStickMinAndMax(8, 305, 8, 305);
        poolInteract.SetActive(false);
        inventory.GetComponent<InventoryManager>().ClickSpot = clickCheckerAfterGlove;
    }

    IEnumerator FirstTimeWow()
    {
        speak.FindAndPlay(0);
        yield return new WaitForSeconds(2);
    }



    /// <summary>
    /// The 3.92s delay is the wait before the radio swaps to its knocked-over object.
    /// </summary>
    public IEnumerator RadioKnockOverScene()
    {

        yield return new WaitForSeconds(3.92f);

        radioBeforeKnock.SetActive(false);
        radioAfterKnock.SetActive(true);


    }

    /// <summary>
    /// Repeats the TalkedToNina layout and then also hides the glove on the machine and opens the
    /// exit. Lily's position is set twice; the second value, by the exit, is the one that stays.
    /// </summary>
    void GotTheGlove()
    {
        gloveTakeFail.SetActive(false);
        gloveTake.SetActive(false);
        openingPan.SetActive(false);
        radioBeforeKnock.SetActive(false);
        radioAfterNinaTalk.SetActive(true);
        gloveTakeFail.SetActive(false);

        Camera.main.transform.position = new Vector3(-9, 300, 157);
        Camera.main.orthographicSize = 150;
        parralaxCam.GetComponent<Camera>().orthographicSize = 150;
        cameraText.GetComponent<Camera>().orthographicSize = 150;
        lily.transform.position = new Vector3(11, -1, 113);
        cursor.SetXboxJoyStickMinAndMax(8, 305, 8, 305);
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        }

        poolInteract.SetActive(false);

        radioBefore.SetActive(false);
        radioAfterNinaTalk.SetActive(true);
        gloveOnMachine.SetActive(false);
        exit.GetComponent<Collider>().enabled = true;
        exitHotSpot.SetActive(true);

        lily.transform.position = new Vector3(-1.52f, -2.92f, 126.05f);

        // The exit prompt is shown only when a controller is in use.
        if (cursor.FindIfControllerIsBeingUsed())
        {
            exitInputPopUp.SetActive(true);
        }

        inventory.GetComponent<InventoryManager>().ClickSpot = clickCheckerAfterGlove;

        foreach (GameObject panelToClose in objectsToHideAfterGlove)
        {
            panelToClose.SetActive(false);
        }
    }

   

    public void CutSceneSetUp(GameObject thingToStop)
    {
        StartCoroutine(GoToCutScene(thingToStop));

    }
    /// <summary>
    /// Timeline after the call: 0.3s hides the object and moves the camera to the cut-scene
    /// position, 1.1s calls PlayFilm, 2.1s runs SetUpAfterCutScene.
    /// </summary>
    IEnumerator DelayThenCallVideo(GameObject thingToStop)
    {
        yield return new WaitForSeconds(0.3f);
        thingToStop.SetActive(false);
       
        Camera.main.transform.position = new Vector3(938, 300, 127.47f);

        yield return new WaitForSeconds(0.8f);
        PlayFilm();
        yield return new WaitForSeconds(1f);
        SetUpAfterCutScene();
    }

    void PlayFilm()
    {
    }

    /// <summary>
    /// Timeline after the call: at 0.8s voice clip 12, cut-scene audio and subtitles start
    /// together; at 0.9s the camera moves to (938, 300, 127.47) at size 180, ambient sounds stop
    /// and the video plane appears. ReturnFromCutScene starts here, so the scene returns about
    /// 52.4s after the call.
    /// </summary>
    public IEnumerator GoToCutScene(GameObject thingToStop)
    {
        yield return new WaitForSeconds(0.8f);
        speak.FindAndPlay(12);
        cutSceneAudio.SetActive(true);
        StartCoroutine(CutSceneSubtitles());
        yield return new WaitForSeconds(0.1f);
        // Clears whatever dialogue was on screen before the cut scene; CutSceneSubtitles writes
        // nothing for its first 20s.
        text.text = string.Empty;
        thingToStop.SetActive(false);
        Camera.main.transform.position = new Vector3(938, 300, 127.47f);
        Camera.main.orthographicSize = 180;
        parralaxCam.GetComponent<Camera>().orthographicSize = 180;
        cameraText.GetComponent<Camera>().orthographicSize = 180;

        foreach (GameObject objectToKill in soundsToKillForCutScene)
        {
            objectToKill.SetActive(false);
        }

        videoPlane.SetActive(true);


        StartCoroutine(ReturnFromCutScene());

    }



    /// <summary>
    /// Timed from the start of clip 12: lines[0] appears at 20.1s (10 + 2.4 + 2.1 + 1.6 + 4),
    /// lines[1] at 25.9s, and the box is cleared at 29.7s. The coroutine ends at 39.5s.
    /// </summary>
    IEnumerator CutSceneSubtitles()
    {
        yield return new WaitForSeconds(10f);
        yield return new WaitForSeconds(2.4f);
        yield return new WaitForSeconds(2.1f);
        yield return new WaitForSeconds(1.6f);
        yield return new WaitForSeconds(4);
        text.text = lines[0];
        yield return new WaitForSeconds(5.8f);
        text.text = lines[1];
        yield return new WaitForSeconds(3.8f);
        text.text = string.Empty;
        yield return new WaitForSeconds(3.6f);
        yield return new WaitForSeconds(1.2f);
        text.text = string.Empty;
        yield return new WaitForSeconds(4.0f);
        yield return new WaitForSeconds(1);
        text.text = string.Empty;

    }

    /// <summary>
    /// The 49.5s wait runs from the moment the video plane is shown; the video is then paused and
    /// the scene rebuilt 2s later.
    /// </summary>
    IEnumerator ReturnFromCutScene()
    {
        yield return new WaitForSeconds(49.5f);
        videoPlane.GetComponent<VideoPlayer>().Pause();
        yield return new WaitForSeconds(2);
        SetUpAfterCutScene();
    }


    /// <summary>
    /// Reached both at the end of the cut scene and from Start when a save is past it. Setting
    /// sawSynovoFightMerr here keeps later loads from replaying the first visit. Input stays frozen
    /// through StopControl until HitCompleteDelegate sees the PeerPoolReturn clip finish and calls
    /// ReturnControl.
    /// </summary>
    void SetUpAfterCutScene()
    {
        oldProjection.SetActive(false);
        newProjection.SetActive(true);

        foreach (GameObject objectToResetAudio in soundsToKillForCutScene)
        {
            objectToResetAudio.SetActive(true);
        }
        GameProgress.current.sawSynovoFightMerr = true;
        poolInteract.SetActive(false);
        waterfallDescriber.SetActive(true);
        // Closer framing than the 150 used later: size 110, with joystick range 105 to 322 instead
        // of 8 to 305.
        Camera.main.transform.position = new Vector3(41, 300, 214);
        Camera.main.orthographicSize = 110;
        cursor.SetXboxJoyStickMinAndMax(105, 322, 105, 322);

        cursor.SetXboxCursorToCentre();
        cursor.XboxController.SetActive(true);
        parralaxCam.GetComponent<Camera>().orthographicSize = 110;
        cameraText.GetComponent<Camera>().orthographicSize = 110;
        lily.SetActive(false);

        StopControl();
        gloveTakeFail.SetActive(true);
        lilyByPool.SetActive(true);
        lilyByPool.GetComponent<tk2dSpriteAnimator>().Play("PeerPoolReturn");
        // Assignment replaces any earlier callback on this animator rather than adding one.
        lilyByPool.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;

        if (!cursor.FindIfControllerIsBeingUsed())
        {
            Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();

        }
        else
        {
            // With a controller the cursor is disabled here as well as in StopControl;
            // ReturnControl turns it back on only for the mouse.
            cursor.enabled = false;
        }

        foreach (GameObject barrier in trappingBarriers)
        {
            barrier.SetActive(true);
        }

        openingPan.SetActive(false);

        inventory.GetComponent<InventoryManager>().ClickSpot = clickCheckerAfterCutScene;
        StartCoroutine(AfterCutSceneWords());
    }

    /// <summary>
    /// Public end point of the Nina conversation. Lily is moved, then her agent is toggled so it
    /// re-registers at the new position before movement resumes. Setting lilyTalkedToNina makes
    /// Start take the TalkedToNina branch on later loads.
    /// </summary>
    public void FinishedTalkingToNina()
    {
        lily.transform.position = new Vector3(-30.9f, -2.92f, 128.5f);
        lily.SetActive(true);
        
        lily.GetComponent<NavMeshAgent>().enabled = false;
        lily.GetComponent<NavMeshAgent>().enabled = true;

        cursor.SetXboxJoyStickMinAndMax(8, 305, 8, 305);
        Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
        Camera.main.GetComponent<CameraInputChecker>().SetPlayerDestinationToCurrentPosition();
        Camera.main.GetComponent<CameraInputChecker>().ForceAnimationOnPlayer("Idle_DownLeft");
        lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<Renderer>().enabled = true;

        inventory.GetComponent<InventoryManager>().ClickSpot = clickCheckerAfterGlove;
        GameProgress.current.lilyTalkedToNina = true;
        ReturnControl();

    }

    /// <summary>
    /// Only the PeerPoolReturn clip is handled; completion of any other clip on this animator does
    /// nothing.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "PeerPoolReturn":
                lilyByPool.SetActive(false);
                // Swaps the pool animation object for the movable Lily at (53.26, -2.92, 194.51).
                lily.transform.position = new Vector3(53.26f, -2.92f, 194.51f);
                lily.SetActive(true);
                Camera.main.GetComponent<CameraInputChecker>().ReturnAnimationControl();
                lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<Renderer>().enabled = true;
                lily.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play("Idle_DownLeft");
                // Setting endDestination to her current position keeps the movement script from
                // walking her toward an earlier target.
                lily.GetComponent<SynovoBigWorldMovement>().endDestination = lily.transform.position;
                foreach (GameObject barrier in trappingBarriers)
                {
                    barrier.SetActive(true);
                }
                ReturnControl();
       
               
                break;
          
        }
    }

    IEnumerator DelayResetCursor()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Plays clip 2 with lines[2], then clears the box after 2s.
    /// </summary>
    IEnumerator AfterCutSceneWords()
    {
        speak.FindAndPlay(2);
        text.text = lines[2];
        yield return new WaitForSeconds(2);
        
        text.text = string.Empty;
    }


    /// <summary>
    /// Voice clip 5 carries the whole conversation while lines[3] to lines[17] are shown on fixed
    /// delays, about 52s in total. The ellipsis before lines[9] is a fixed string, not taken from
    /// lines. The barriers drop only after the last line clears.
    /// </summary>
    public IEnumerator NinaTalk()
    {
        speak.FindAndPlay(5);
        text.text = lines[3];
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        text.text = lines[4];
        yield return new WaitForSeconds(3.5f);
        
        text.text = lines[5];
        yield return new WaitForSeconds(3.1f);
        
        text.text = lines[6];
        yield return new WaitForSeconds(3.2f);
        text.text = lines[7];
        yield return new WaitForSeconds(2.5f);
        
        text.text = lines[8];
        yield return new WaitForSeconds(6.5f);
        
        text.text = "…";
        yield return new WaitForSeconds(0.7f);
       
        text.text = lines[9];
        yield return new WaitForSeconds(1.2f);
        
        // Started with lines[10], about 22.7s in, so the zoom runs under the rest of the
        // conversation.
        StartCoroutine(ZoomOutConversation());
        text.text = lines[10];
        yield return new WaitForSeconds(9.2f);
        
        text.text = lines[11];
        yield return new WaitForSeconds(2.1f);
        
        text.text = lines[12];
        yield return new WaitForSeconds(5.2f);
        text.text = lines[13];
        yield return new WaitForSeconds(5.8f);
        text.text = lines[14];
        yield return new WaitForSeconds(1.8f);
        text.text = lines[15];
        yield return new WaitForSeconds(1.9f);
        text.text = lines[16];
        yield return new WaitForSeconds(1.8f);
        text.text = lines[17];
        yield return new WaitForSeconds(1.5f);
        text.text = string.Empty;

        foreach (GameObject barrier in trappingBarriers)
        {
            barrier.SetActive(false);
        }
    }


    /// <summary>
    /// Grows all three cameras by 2.5 units per second; from the 110 set by SetUpAfterCutScene to
    /// 150 takes 16s. Only the main camera is tested, and all three are snapped to exactly 150
    /// afterwards to remove the last frame's overshoot.
    /// </summary>
    IEnumerator ZoomOutConversation()
    {
        while (Camera.main.orthographicSize < 150)
        {

            parralaxCam.GetComponent<Camera>().orthographicSize += 2.5f * Time.deltaTime;
            Camera.main.orthographicSize += 2.5f * Time.deltaTime;
            cameraText.GetComponent<Camera>().orthographicSize += 2.5f * Time.deltaTime;
            yield return null;
        };
        parralaxCam.GetComponent<Camera>().orthographicSize = 150;
        cameraText.GetComponent<Camera>().orthographicSize = 150;
        Camera.main.orthographicSize = 150;
    }


    /// <summary>
    /// Undoes StopControl for the scheme now in use. With a controller, ControllerMovement takes
    /// over, point-and-click movement stays off and the agent is toggled so controller movement
    /// starts from a fresh agent. With the mouse, the cursor and CameraInputChecker are unfrozen
    /// and re-enabled. Hotspots and inventory return in both cases.
    /// </summary>
    public void ReturnControl()
    {
        CameraInputChecker cameraChecker = Camera.main.GetComponent<CameraInputChecker>();
        SynovoBigWorldMovement synovoWorldMovement = lily.GetComponent<SynovoBigWorldMovement>();

        if (cursor.FindIfControllerIsBeingUsed())
        {
            synovoWorldMovement.enabled = false;
            ControllerMovement synovoControllerWorldMovement = lily.GetComponent<ControllerMovement>();
            synovoControllerWorldMovement.inputFrozen = false;
            synovoControllerWorldMovement.nav = lily.GetComponent<NavMeshAgent>();
            synovoControllerWorldMovement.nav = lily.GetComponent<NavMeshAgent>();
            synovoControllerWorldMovement.nav.enabled = false;
            synovoControllerWorldMovement.nav.enabled = true;
            synovoControllerWorldMovement.enabled = true;


        }
        else
        {
            cursor.enabled = true;

            cursor.HideCursor = false;
            cameraChecker.UnFreezePlayer();
            cameraChecker.UnFreezePlayerInput();
            cameraChecker.enabled = true;
            synovoWorldMovement.enabled = true;
        }
       

       
        cursor.ShowHotSpots();
        cursor.ShowInventoryY(true);

    }

    /// <summary>
    /// Hotspots, inventory, cursor and the controller object are hidden first, then the active
    /// scheme's movement is frozen. CameraInputChecker is disabled in both cases.
    /// </summary>
    public void StopControl()
    {
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);
        cursor.enabled = false;
        cursor.XboxController.SetActive(false);

        CameraInputChecker cameraChecker = Camera.main.GetComponent<CameraInputChecker>();

        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement synovoControllerWorldMovement = lily.GetComponent<ControllerMovement>();
            synovoControllerWorldMovement.inputFrozen = true;
            synovoControllerWorldMovement.enabled = false;
            lily.GetComponent<SynovoBigWorldMovement>().enabled = false;
        }
        else
        {
            cameraChecker.FreezePlayer();
            cameraChecker.FreezePlayerInput();
            SynovoBigWorldMovement synovoWorldMovement = lily.GetComponent<SynovoBigWorldMovement>();
            synovoWorldMovement.enabled = false;
        }
        cameraChecker.enabled = false;
    }
}
