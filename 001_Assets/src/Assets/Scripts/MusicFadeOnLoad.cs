/*
 * Keeps a music object alive across scene loads. On loading LoadingScene it fades the object out
 * and then destroys it; on loading Menu it destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class MusicFadeOnLoad : MonoBehaviour {
    AudioSource myAudio;

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded()
    {
        DontDestroyOnLoad(gameObject);
        CheckLevel();
    }

    void CheckLevel ()
    {
        if (Application.loadedLevelName == "LoadingScene")
        {
            StartCoroutine(SlowFadeOut());
        }

        else if(Application.loadedLevelName == "Menu")
        {
            Destroy(gameObject);
        }
    }
	
	IEnumerator SlowFadeOut ()
    {
        myAudio = GetComponent<AudioSource>();
        GetComponent<SettingsBasedVolumeAdjuster>().enabled = false;
        // Volume falls by 0.3 per second, so a fade from 1.0 takes about 3.3 seconds.
        // SettingsBasedVolumeAdjuster is switched off beforehand.
        while (myAudio.volume > 0)
        {
            myAudio.volume -= 0.3f * Time.deltaTime;
            yield return null;
        }

        Destroy(gameObject);
    }
}
