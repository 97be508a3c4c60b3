/*
 * When the player enters, fades each listed track's AudioSource up to the music volume setting,
 * one track after another. It then re-enables that track's SettingsBasedVolumeAdjuster. Without
 * injected settings the target volume is 0.5.
 */
using UnityEngine;
using System.Collections;

public class MusicTrigger : MonoBehaviour {
    public GameObject[] TracksToTurnOn;
    public float[] desiredTrackVolumes;
    float desiredTrackVolume;
    AudioSource clip;

    [Zenject.Inject]
    public Assets.Scripts.App.GameSettings Settings { get; set; }

    // Use this for initialization
    void Start () {
	
	}

    void OnTriggerEnter (Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            StartCoroutine(FadeUp());
        }
    }

    IEnumerator FadeUp()
    {
        desiredTrackVolume = Settings == null ? 0.5f : Settings.MusicVolume;



        for (int i = 0; i < TracksToTurnOn.Length; i++)
        {
            
  
            
            clip = TracksToTurnOn[i].GetComponent<AudioSource>();
            // Volume rises 0.01 per frame, so 0 to 0.5 takes 50 frames, under a second at 60 fps.
            // Tracks fade in sequence, not together.
            while (clip.volume < desiredTrackVolume)
            {
                clip.volume += 0.01f;

                yield return null;
            }

            TracksToTurnOn[i].GetComponent<SettingsBasedVolumeAdjuster>().enabled = true;
        }
        yield return null;
    }

}
