using UnityEngine;

// The footsteps' AudioSource; ChangeCameraPlayer and DamSceneManager switch it to wooden steps on walkways.
public class FootStepsSFX : MonoBehaviour
{
	public AudioClip woodSteps;

	public void ChangeToWood()
	{
		AudioSource source = GetComponent<AudioSource>();
		bool playing = source.isPlaying;
		source.clip = woodSteps;
		if (playing)
		{
			source.Play();
		}
	}
}
