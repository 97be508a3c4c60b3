/*
 * Runs a set of one-shot actions when the object starts or is enabled, each switched on by its own
 * flag. The actions are playing a sound or dialogue line by index, activating objects after a
 * delay, fading audio tracks to silence, and calling a scene manager by a case string. Start runs
 * the two timed actions as coroutines, so they go alongside each other. OnEnable repeats only the
 * animation and the sound.
 */
using UnityEngine;
using System.Collections;

public class StartBehaviours : MonoBehaviour
{
    public GameObject sfxManager;
    private SFXManager sfx;

    public bool playSoundOnStart;
    public bool playSoundOnEnable;
    public int sfxNumber;

    public GameObject dialogueManager;
    private DialogueAudio speak;
    public bool playDialogueOnStart;
    public int dialogueNumber;

    public bool playAnimationOnEnable;

    public bool activateThings;
    public GameObject[] thingsToActivate;
    public float thingsToActivateTimer;

    public bool fadeTracksOut;
    public GameObject[] tracksToFadeOut;
    public float tracksToFadeDelayTimer;
    public float fadeSpeed;

    public bool TellSceneManager;
    public GameObject sceneManager;
    public string specialCase;

    void Start ()
    {
        if(playSoundOnStart)
        {
            // The SFXManager is looked up only when a flag needs it, so sfxManager can stay
            // unassigned while both sound flags are off.
            sfx = sfxManager.GetComponent<SFXManager>();
            sfx.PlayDesiredSound(sfxNumber);
        }
        if(playDialogueOnStart)
        {
            speak = dialogueManager.GetComponent<DialogueAudio>();
            speak.FindAndPlay(dialogueNumber);
        }

        if(activateThings)
        {
            StartCoroutine(ActivatingThings());
        }

        if(fadeTracksOut)
        {
            StartCoroutine(FadeOutTracks());
        }

        if(TellSceneManager)
        {
            TellSceneManagerCase();
        }
    }

    void TellSceneManagerCase()
    {
        // Any string other than the two listed cases does nothing.
        switch(specialCase)
        {
            case "MonsterAreaLastLines":
                sceneManager.GetComponent<MonsterAreaSceneManager>().LastLine();
                break;

            case "HideMerrs":
                sceneManager.GetComponent<ShrineSceneManager>().KillAllMerrs();
                gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    IEnumerator FadeOutTracks()
    {
        yield return new WaitForSeconds(tracksToFadeDelayTimer);
        // Only the first track's volume decides when the loop stops, and AudioSource clamps volume
        // at 0, so it does reach exactly 0. Each frame every track drops by fadeSpeed per second;
        // for example, fadeSpeed 0.5 takes a full-volume track to silence in about 2 seconds.
        while(tracksToFadeOut[0].GetComponent<AudioSource>().volume != 0)
        {
            foreach(GameObject obj in tracksToFadeOut)
            {
                // The SettingsBasedVolumeAdjuster on every track is switched off here and is not
                // switched back on after the fade.
                obj.GetComponent<SettingsBasedVolumeAdjuster>().enabled = false;
                obj.GetComponent<AudioSource>().volume -= fadeSpeed * Time.deltaTime;
            }
            yield return null;
        }
        // This final pass forces every track, not only the first, to exactly 0.
        foreach (GameObject obj in tracksToFadeOut)
        {
            obj.GetComponent<AudioSource>().volume = 0;
        }


    }

    IEnumerator ActivatingThings()
    {
        // All listed objects are activated together after a single delay of thingsToActivateTimer
        // seconds.
        yield return new WaitForSeconds(thingsToActivateTimer);
        foreach (GameObject things in thingsToActivate)
        {
            things.SetActive(true);
        }
    }

    void OnEnable()
    {
        if(playAnimationOnEnable)
        {
            GetComponent<tk2dSpriteAnimator>().Play();
        }

        if(playSoundOnEnable)
        {
            sfx = sfxManager.GetComponent<SFXManager>();
            sfx.PlayDesiredSound(sfxNumber);
        }
    }
}
