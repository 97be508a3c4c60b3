/*
 * Plays a passed clip once through source; the other named AudioSource fields are not used by this
 * code.
 */
using UnityEngine;

public class BreakfastSoundEffects : MonoBehaviour {

    public AudioSource source;
    public AudioSource Kick;
    public AudioSource BowlBreak;
    public AudioSource PotCrash;
    public AudioSource CupboardLean;
    public AudioSource DougalNails;
    public AudioSource FireRoar;
	
    public void PlayClip(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
}
