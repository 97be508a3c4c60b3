/*
 * Plays the scripted cutscene that HitWithBone starts. HitWithBone hides the idle and belt
 * objects, locks the cursor and starts the first combined animation. Its completion callback,
 * HitCompleteDelegate, then steps through a chain of clips (OverWall, GoToShop, ArriveInShop,
 * TalkInShop): each step enables the next animated object and hooks itself onto that object. Timed
 * coroutines run alongside the clips to play voice lines, spawn the bone, pan the camera and show
 * subtitles. Subtitle text comes from lines, which TranslateText refills from the per-language
 * arrays at Start and on every LanguageChanged message.
 */
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core.Messaging;
using Pewter.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DougalBoneWaiting : MonoBehaviour, IMessageSubscriber
{
    public GameObject rockLayer, backgroundLeft, backgroundRight;
    public bool waitingOnBone;
    public GameObject dougalIdleRight, dougalIdleLeft, dougalAndLilyTakeBone, lilyInBelt, lilyBeltFail, boneOnFloor, hangingBeltController;
    public Vector3 CameraStartPosition, CameraEndPosition;
    public bool moveCamera;
    public int moveSpeed;
    public GameObject[] cameras;
    public GameObject runningToShop, branchAnimation, arriveInShopAnimation, dougalListening, talkingInShop, lilyTalkingInShop, SceneManager, textDisplayBox, dialogueHolder;
    /// <summary>
    /// Cached in Start from dialogueHolder. Every voice-line coroutine uses it, so HitWithBone must
    /// not be called before Start has run.
    /// </summary>
    DialogueAudio dialogueAudio;
    public GameObject pCamera3;
    public GameObject SFX;
    public GameObject layersToMove;
    public GameObject dougalFromAfar;
    public GameObject bumperToDestroy;
    public GameObject hangingBeltDougalPopUp;
    public GameObject musicHolder, musicShop;

    [Inject]
    private GameSettings _settings;

    /// <summary>
    /// Subtitle text read by ShopTalking at indexes 0 to 5, so it needs at least six entries. It
    /// must also be at least as long as the longest language array, because TranslateText writes
    /// into it by index and never resizes it.
    /// </summary>
    public string[] lines;

    public string[] englishLines;
    public string[] spanishLines;
    public string[] frenchLines;
    public string[] germanLines;
    public string[] russianLines;
    public string[] portugueseLines;

    void Start()
    {
        // This pairs with the Unsubscribe in OnDestroy. TranslateText runs straight after, so
        // lines already matches the current language before any message arrives; it relies on
        // _settings having been injected by then.
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);

        TranslateText();

        dialogueAudio = dialogueHolder.GetComponent<DialogueAudio>();
    }

    public static void __Compile()
    {
        new DougalBoneWaiting().HandleMessage<Language>(-1, Language.English);
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        // Other message types are ignored. The data payload is never read, because TranslateText
        // takes the language from _settings.
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    /// <summary>
    /// Copies the current language's array element by element over the start of lines. Entries past
    /// that array's length keep their old text, and a language outside these six leaves lines
    /// unchanged. A source array longer than lines throws IndexOutOfRangeException.
    /// </summary>
    private void TranslateText()
    {
        if (_settings.CurrentLanguage == Language.English)
        {
            for (int i = 0; i < englishLines.Length; i++)
            {
                lines[i] = englishLines[i];
            }
        }

        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            for (int i = 0; i < spanishLines.Length; i++)
            {
                lines[i] = spanishLines[i];
            }
        }

        else if (_settings.CurrentLanguage == Language.French)
        {
            for (int i = 0; i < frenchLines.Length; i++)
            {
                lines[i] = frenchLines[i];
            }
        }

        else if (_settings.CurrentLanguage == Language.German)
        {
            for (int i = 0; i < germanLines.Length; i++)
            {
                lines[i] = germanLines[i];
            }
        }

        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            for (int i = 0; i < portugueseLines.Length; i++)
            {
                lines[i] = portugueseLines[i];
            }
        }

        else if (_settings.CurrentLanguage == Language.Russian)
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
    /// Entry point of the cutscene. It hides every idle and belt pose, starts dougalAndLilyTakeBone
    /// with HitCompleteDelegate as its completion callback, hides the cursor and hotspots and
    /// empties the current slot. It also starts two timers: DelayBoneSpawn shows the bone after
    /// 9.42 s, and DelayText plays voice lines at 1.4 s and 5.6 s.
    /// </summary>
    public void HitWithBone()
    {
        dougalFromAfar.SetActive(false);

        SFXManager sfx = SFX.GetComponent<SFXManager>();
        sfx.PlayDesiredSound((int)SFXManager.weaponSFX.HitWithBone);

        dougalIdleLeft.SetActive(false);
        dougalIdleRight.SetActive(false);
        lilyInBelt.SetActive(false);
        lilyBeltFail.SetActive(false);
        dougalAndLilyTakeBone.SetActive(true);
        tk2dSpriteAnimator dougalLilyAnimator = dougalAndLilyTakeBone.GetComponent<tk2dSpriteAnimator>();
        // Assigning the handler rather than adding it replaces any earlier completion handler on
        // this animator. The clip name passed to HitCompleteDelegate decides what happens next.
        dougalLilyAnimator.AnimationCompleted = HitCompleteDelegate;

        CursorManager cursor = Camera.main.GetComponent<CursorManager>();
        cursor.HideCursor = true;
        cursor.HideHotSpots();
        cursor.HideInventoryY(true);

        StartCoroutine(DelayBoneSpawn());

        HangingBelt hangingBelt = hangingBeltController.GetComponent<HangingBelt>();
        hangingBelt.waitingForDougalOrExitClick = false;

        hangingBeltDougalPopUp.SetActive(false);

        tk2dSpriteAnimator branchAnim = branchAnimation.GetComponent<tk2dSpriteAnimator>();
        branchAnim.Play();
        cursor.EmptyCurrentSlot();

        StartCoroutine(DelayText());

        bumperToDestroy.SetActive(false);
        hangingBeltDougalPopUp.SetActive(false);
    }

    /// <summary>
    /// Timeline measured from the call: the first voice line plays at 1.4 s, the music stops and
    /// the second voice line plays at 5.6 s, and the subtitle box is cleared at 7.6 s.
    /// </summary>
    IEnumerator DelayText()
    {
        yield return new WaitForSeconds(1.4f);

        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyHitBranch4);
        yield return new WaitForSeconds(4.2f);
        musicHolder.SetActive(false);
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyHitBranch2);
        Text displayText = textDisplayBox.GetComponent<Text>();
        yield return new WaitForSeconds(2.0f);
        displayText.text = string.Empty;
    }

    /// <summary>
    /// Eases the main camera from CameraStartPosition to CameraEndPosition over 8 seconds; speed is
    /// used as a duration. SmoothStep makes the motion slow at both ends, so at 4 s the fraction is
    /// 0.5 and the camera sits exactly halfway. SmoothStep clamps its fraction, so a last frame
    /// that overshoots still lands on CameraEndPosition.
    /// </summary>
    IEnumerator PanCamera()
    {
        float speed = 8;
        float elapsedTime = 0;

        while (elapsedTime < speed)
        {
            elapsedTime += Time.deltaTime;
            Camera.main.transform.position = Vector3.Lerp(CameraStartPosition, CameraEndPosition, Mathf.SmoothStep(0, 1, elapsedTime / speed));
            yield return null;
        }
    }

    IEnumerator DelayBoneSpawn()
    {
        yield return new WaitForSeconds(9.42f);
        boneOnFloor.SetActive(true);
    }

    /// <summary>
    /// Shared completion callback for every clip in the chain. Only the four named clips act, and
    /// any other clip name does nothing. Each case enables the next animated object and registers
    /// this method on it, so the sequence moves on one clip at a time until TalkInShop hands
    /// control to the scene manager.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "OverWall":
                tk2dParallaxCamera parallaxCameraToSmooth = Camera.main.GetComponent<tk2dParallaxCamera>();
                // Before PanCamera starts, the camera is snapped back to its start and the
                // parallax layer speeds, backgrounds, camera depth and orthographic sizes are set
                // to fixed values. This makes the pan begin from the same framing every time.
                Camera.main.transform.position = CameraStartPosition;
                SFXManager sfx = SFX.GetComponent<SFXManager>();
                layersToMove.transform.localPosition = Vector3.zero;
                sfx.PlayDesiredSound((int)SFXManager.weaponSFX.LilyFallenInWall);
                parallaxCameraToSmooth.layers[1].speed = 1.3f;
                parallaxCameraToSmooth.layers[2].speed = 1.1f;
                pCamera3.GetComponent<Camera>().depth = 3;
                backgroundLeft.transform.localPosition = new Vector3(2547, -48, -220);
                backgroundRight.transform.localPosition = new Vector3(-295, -53, -256);
                parallaxCameraToSmooth.ResetOffsets();
                // Each camera in cameras gets the same orthographic size of 263.
                foreach (GameObject camera in cameras)
                {
                    camera.GetComponent<Camera>().orthographicSize = 263;
                }
                StartCoroutine(PanCamera());
                StartCoroutine(DelayRun());
                break;
            case "GoToShop":
                runningToShop.SetActive(false);
                arriveInShopAnimation.SetActive(true);
                tk2dSpriteAnimator dougalLilyAnimator = arriveInShopAnimation.GetComponent<tk2dSpriteAnimator>();
                dougalLilyAnimator.AnimationCompleted = HitCompleteDelegate;
                break;
            case "ArriveInShop":
                arriveInShopAnimation.SetActive(false);
                talkingInShop.SetActive(true);
                // The callback is hooked to lilyTalkingInShop, not to talkingInShop, so the
                // TalkInShop clip that ends the scene comes from that animator. ShopTalking runs
                // alongside it and is not waited on.
                tk2dSpriteAnimator lilyTalkAnimator = lilyTalkingInShop.GetComponent<tk2dSpriteAnimator>();
                lilyTalkAnimator.AnimationCompleted = HitCompleteDelegate;
                StartCoroutine(ShopTalking());
                break;
            case "TalkInShop":
                FrontGardenLilySceneManager sm = SceneManager.GetComponent<FrontGardenLilySceneManager>();
                sm.StartWingsScene();
                break;
        }
    }

    IEnumerator ShopTalking()
    {
        Text displayText = textDisplayBox.GetComponent<Text>();
        displayText.text = lines[0];
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop);
        yield return new WaitForSeconds(4.3f); // 4.3 seconds
        displayText.text = lines[1];
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop2);
        yield return new WaitForSeconds(2.7f);
        displayText.text = lines[2];
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop3);
        yield return new WaitForSeconds(4.65f);
        displayText.text = lines[3];
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop4);
        yield return new WaitForSeconds(2.6f);
        displayText.text = string.Empty;
        yield return new WaitForSeconds(2.0f);
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop5);
        displayText.text = lines[4];
        yield return new WaitForSeconds(2.0f);
        displayText.text = string.Empty;
        yield return new WaitForSeconds(4.0f);
        dialogueAudio.FindAndPlay((int)SoundVOEffects.VOSounds.DougalLilyInShop9);
        displayText.text = lines[5];
        yield return new WaitForSeconds(3.0f);
        displayText.text = string.Empty;
    }

    /// <summary>
    /// Waits 1.5 s after the OverWall clip ends, so the run begins while the camera is still
    /// panning. It then starts the shop music and the running animation, whose GoToShop completion
    /// moves the chain on.
    /// </summary>
    IEnumerator DelayRun()
    {
        yield return new WaitForSeconds(1.5f);
        musicShop.SetActive(true);
        runningToShop.SetActive(true);
        tk2dSpriteAnimator sprite = runningToShop.GetComponent<tk2dSpriteAnimator>();
        sprite.AnimationCompleted = HitCompleteDelegate;
    }
}
