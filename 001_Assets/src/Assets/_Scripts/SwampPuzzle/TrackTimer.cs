using UnityEngine;

/// <summary>
/// TrackTimer follows its own playback position in the AudioSource clip. At the listed exit and
/// enter times it silences, restores or fades the volume.
/// </summary>
public class TrackTimer : MonoBehaviour
{
	public float[] exitTimes;//This is how long we want to exit the sound
	public float[] enterTimes;//This is the timer to enter a track
	public float trackTimer;//This is our base setting
	public bool exitTrack;//telling us to exit
	public bool enterTrack;//telling us to enter
	AudioSource myTrack;//this is the passed track
	public float desiredVolume;//this is for when we want to fade in and fade out
	bool fadeOut;//this is for when we want to fade in and fade out
	bool fadeIn;//this is for when we want to fade in and fade out
	public bool preferToFade;//this is for when we want to fade in and fade out


	// Use this for initialization
	void Start ()
	{
		myTrack = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		trackTimer += Time.deltaTime;//This times up what part of the track we're actually on

		// trackTimer counts elapsed time, not AudioSource.time, so it stays in step only if the
		// clip started at the same moment. It needs a clip assigned.
		if (trackTimer >= myTrack.clip.length)
			trackTimer = 0;//this makes sure that we are indeed looping not just playing multiple clips of the same track

		if (fadeOut)//This does our fade out
		{
			// Fading runs at 0.4 per second, so going from 1 to 0 takes 2.5 s. Both fade flags
			// stay set after the volume hits its limit.
			if (myTrack.volume > 0.0f)
				myTrack.volume -= 0.4f * Time.deltaTime;
		}
		if (fadeIn)//This does our fade in
		{
			if (myTrack.volume < 1.0f)
				myTrack.volume += 0.4f * Time.deltaTime;
		}
		if (exitTrack)
		{
			foreach (float time in exitTimes)//We check to see if we're at the part to exit the track
			{
				// A time matches only within 0.2 s after it. For example, time 10 fires while
				// trackTimer is between 10 and 10.2. A frame longer than 0.2 s can skip that
				// window until the next loop.
				if (trackTimer - time < 0.2f && trackTimer - time > 0.0f)
				{
					if (preferToFade)//we want to use either the fade or the logic to turn it off
						FadeOutThisTrack ();
					else
						TurnOffThisTrack ();
					
					// The flag is cleared so one request fires only once per loop match.
					exitTrack = false;
				}
			}
		}

		if (enterTrack)
		{
			foreach (float time in enterTimes)//check to see if it's time to turn on
			{
				if (trackTimer - time < 0.2f && trackTimer - time > 0.0f)
				{
					if (preferToFade)//check if we should fade it in
						FadeInThisTrack ();
					else//we're not fading in we should materialize in
						TurnOnThisTrack ();
					
					enterTrack = false;
				}
			}
		}
	}


	//Here we just set the settings for when it's turned off and when it's turned on
	void TurnOnThisTrack()
	{
		enterTrack = false;
		// desiredVolume applies only to the instant turn-on. A fade-in always rises toward 1.0.
		myTrack.volume = desiredVolume;
	}
		
	void TurnOffThisTrack ()
	{
		exitTrack = false;
		myTrack.volume = 0.0f;
	}

	public void FadeOutThisTrack()
	{
		fadeOut = true;
		fadeIn = false;
	}
		
	public void FadeInThisTrack()
	{
		fadeOut = false;
		fadeIn = true;
	}

}
