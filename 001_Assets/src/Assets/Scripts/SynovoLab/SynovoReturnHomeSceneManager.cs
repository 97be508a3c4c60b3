/*
 * Plays a timed cutscene. Start launches DelayScenePlay, which runs fixed waits, sprite
 * animations, sounds and camera jumps, and then starts DelayText for the subtitles.
 * HitCompleteDelegate receives sprite animation completion callbacks and starts the later stages:
 * the run into the room, the crystal close-up and the final fade-out level load. Subtitle strings
 * line1 to line6 are copied from per-language fields at start and again on every LanguageChanged
 * message. The subscription to that message is removed in OnDestroy.
 */
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections;
using Pewter.Core.Messaging;
using Pewter.Core;

public class SynovoReturnHomeSceneManager : MonoBehaviour, IMessageSubscriber
{
    public GameObject synovoClimbIntoLabMachine;
    public GameObject synovoClimbOutOfMachine, synovoRunIntoArthursRoom, synovoRunOutOfArthursRoom,levelLoader;
    /// <summary>
    /// Applied as the main camera's localPosition in CutToCrystal, while the other camera jumps set
    /// the world position; the two match only when the camera has no parent.
    /// </summary>
    public Vector3 crystalCamPosition;

    public GameObject textDisplayBox;
    public GameObject labMachineDoor,shaker, labDoorFX,shedMachineDoor;
    public GameObject labAmbience, shedAmbience, arthursRoomAmbience;
    private Text text;
    public GameObject sfxHolder;
    public GameObject dialogueHolder;
    private DialogueAudio speakAudio;
    private SFXManager sfx;
    public GameObject dougalWhimperLoop;
    /// <summary>
    /// Injected by Zenject; TranslateText reads CurrentLanguage from it.
    /// </summary>
    [Inject]
    private GameSettings _settings;

    /// <summary>
    /// The lineN fields hold the active subtitle text that TranslateText copies in; DelayText shows
    /// line1 and line2, and CutToCrystal shows line3.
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

    void Start()
    {
        // Lets HandleMessage receive LanguageChanged; the matching Unsubscribe is in OnDestroy.
        Pewter.Core.Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        text = textDisplayBox.GetComponent<Text>();
        // The coroutine's first statement is a 1 s wait, so sfx and speakAudio, assigned just
        // below, are set before it first uses them.
        StartCoroutine(DelayScenePlay());
        sfx = sfxHolder.GetComponent<SFXManager>();
        speakAudio = dialogueHolder.GetComponent<DialogueAudio>();
       
        // Runs before any subtitle is read, since DelayText first shows text several seconds into
        // the scene.
        TranslateText();
    }
    /// <summary>
    /// Only LanguageChanged is acted on and the payload is ignored; a change mid-scene only affects
    /// lines that have not been shown yet.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// If CurrentLanguage matches none of the six branches, the line fields keep whatever they
    /// already held.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            line1 = englishLine1;
            line2 = englishLine2;
            line3 = englishLine3;
            line4 = englishLine4;
            line5 = englishLine5;
            line6 = englishLine6;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            line1 = spanishLine1;
            line2 = spanishLine2;
            line3 = spanishLine3;
            line4 = spanishLine4;
            line5 = spanishLine5;
            line6 = spanishLine6;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            line1 = frenchLine1;
            line2 = frenchLine2;
            line3 = frenchLine3;
            line4 = frenchLine4;
            line5 = frenchLine5;
            line6 = frenchLine6;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            line1 = germanLine1;
            line2 = germanLine2;
            line3 = germanLine3;
            line4 = germanLine4;
            line5 = germanLine5;
            line6 = germanLine6;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            line1 = russianLine1;
            line2 = russianLine2;
            line3 = russianLine3;
            line4 = russianLine4;
            line5 = russianLine5;
            line6 = russianLine6;
        }

        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            line1 = portugueseLine1;
            line2 = portugueseLine2;
            line3 = portugueseLine3;
            line4 = portugueseLine4;
            line5 = portugueseLine5;
            line6 = portugueseLine6;
        }
    }

    void OnDestroy()
    {
        Pewter.Core.Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    /// <summary>
    /// Cumulative timeline: 1.0 s climb-in plus sound 0; 3.0 s lab door closes; 3.1 s door effect
    /// plus sound 1; 3.3 s camera shake; 5.4 s switch to the shed; 6.6 s climb-out, whimper loop,
    /// sound 4 and subtitles start; 7.8 s shed door moved and sound 4 again.
    /// </summary>
    IEnumerator DelayScenePlay()
    {
        yield return new WaitForSeconds(1.0f);
        tk2dSpriteAnimator lab = synovoClimbIntoLabMachine.GetComponent<tk2dSpriteAnimator>();
        lab.Play();
        sfx.PlayDesiredSound(0);
        yield return new WaitForSeconds(2.0f);
        tk2dSpriteAnimator anim = labMachineDoor.GetComponent<tk2dSpriteAnimator>();
        anim.Play("LabMachineDoorCloses");

        yield return new WaitForSeconds(0.1f);
        sfx.PlayDesiredSound(1);
        labDoorFX.SetActive(true);
        tk2dSpriteAnimator doorAnim = labDoorFX.GetComponent<tk2dSpriteAnimator>();
        doorAnim.Play();

        yield return new WaitForSeconds(0.2f);
        CustomCameraShake shake = shaker.GetComponent<CustomCameraShake>();
        shake.ShakeSetUp(3.0f, 0.2f, 1.0f);

        yield return new WaitForSeconds(2.1f);
        labAmbience.SetActive(false);
        shedAmbience.SetActive(true);
        // Hard jump to the shed view; the parallax offsets are reset right after it.
        Camera.main.transform.position = new Vector3(61.0f, 57.0f, -87.0f);
        tk2dParallaxCamera cam = Camera.main.GetComponent<tk2dParallaxCamera>();
        cam.ResetOffsets();
        tk2dSpriteAnimator shedDoorAnim = shedMachineDoor.GetComponent<tk2dSpriteAnimator>();
        shedDoorAnim.Play();

        yield return new WaitForSeconds(1.2f);
        dougalWhimperLoop.SetActive(true);
        sfx.PlayDesiredSound(4);
        tk2dSpriteAnimator shed = synovoClimbOutOfMachine.GetComponent<tk2dSpriteAnimator>();
        shed.Play();
        // Assigning rather than adding replaces any earlier completion handler; when
        // "StepOutOfMachine" finishes, the scene moves on.
        shed.AnimationCompleted = HitCompleteDelegate;
        // Runs in parallel with the remaining steps of this coroutine.
        StartCoroutine(DelayText());

        yield return new WaitForSeconds(1.2f);
        shedMachineDoor.transform.position = new Vector3(118.48f, -35.0f, -71.0f);
        sfx.PlayDesiredSound(4);
    }

    /// <summary>
    /// Relative to its start at 6.6 s: voice clip 0 at 3 s, line1 with sound 3 at 4 s, line2 at 7
    /// s, cleared at 9 s, sound 2 at 9.8 s, sound 7 and whimper loop off at 11.9 s, and cleared
    /// again at 12.5 s.
    /// </summary>
    IEnumerator DelayText()
    {
        yield return new WaitForSeconds(3.0f);
        speakAudio.FindAndPlay(0);
        yield return new WaitForSeconds(1.0f);
        text.text = line1;
        sfx.PlayDesiredSound(3);
        yield return new WaitForSeconds(3.0f);
        text.text = line2;
        yield return new WaitForSeconds(2.0f);
        text.text = string.Empty;

        yield return new WaitForSeconds(0.8f);
        sfx.PlayDesiredSound(2);
        yield return new WaitForSeconds(2.1f);
        sfx.PlayDesiredSound(7);
        dougalWhimperLoop.SetActive(false);
        yield return new WaitForSeconds(0.6f);
        text.text = string.Empty;
    }

    /// <summary>
    /// Shared completion callback for the climb-out, run-in and run-out animators; the finished
    /// clip's name picks the next stage, and any other clip name does nothing.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "StepOutOfMachine":
                Camera.main.transform.position = new Vector3(63.0f, 57.0f, -290.0f);
                tk2dSpriteAnimator runIn = synovoRunIntoArthursRoom.GetComponent<tk2dSpriteAnimator>();
                runIn.Play();
                // Chains the run-in animation back into this handler, so its finish can trigger
                // the crystal cut.
                runIn.AnimationCompleted = HitCompleteDelegate;
                shedAmbience.SetActive(false);
                arthursRoomAmbience.SetActive(true);
                break;

            case "ArthurRoomFreakOutExit":
                BigWorldLevelLoader loader = levelLoader.GetComponent<BigWorldLevelLoader>();
                // Ends the scene through the loader's fade and level load.
                loader.FadeOutAndLoadLevel();

                break;
            case "ArthurRoomFreakOutEnter":
                // Started as a coroutine because the crystal shot needs timed waits.
                StartCoroutine(CutToCrystal());
                break;
        }
    }

    /// <summary>
    /// Shows the crystal close-up for 1 s before line3 appears, clears the line after 2.5 s, then
    /// returns the camera to the room and starts the run-out animation.
    /// </summary>
    IEnumerator CutToCrystal()
    {
        Camera.main.transform.localPosition = crystalCamPosition;

        yield return new WaitForSeconds(1.0f);
        speakAudio.FindAndPlay(1);
        text.text = line3;
        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;
        sfx.PlayDesiredSound(6);
        // Same world position the camera moved to on "StepOutOfMachine".
        Camera.main.transform.position = new Vector3(63.0f, 57.0f, -290.0f);
        synovoRunIntoArthursRoom.SetActive(false);
        synovoRunOutOfArthursRoom.SetActive(true);
        tk2dSpriteAnimator anim = synovoRunOutOfArthursRoom.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        // The run-out object's completion comes back here, where "ArthurRoomFreakOutExit" loads
        // the next level.
        anim.AnimationCompleted = HitCompleteDelegate;



    }
}
