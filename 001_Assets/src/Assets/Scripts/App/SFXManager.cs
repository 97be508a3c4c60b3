/*
 * Plays sound effects through this object's AudioSource, either a clip passed in or an entry from
 * clips. Start takes the volume from the injected settings and subscribes to SfxVolumeChanged on
 * the hub message bus. The later volume changes arrive through HandleMessage, and OnDestroy
 * removes the subscription.
 */
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using Zenject;

public class SFXManager : MonoBehaviour, IMessageSubscriber
{
	// Indices into clips for DougalBoneWaiting; the scene's clip array is not in the code, so they follow the order of use.
	public enum weaponSFX
	{
		HitWithBone,
		LilyFallenInWall
	}

	[Inject] public GameSettings Settings { get; set; }
	
    public AudioClip[] clips;
    private AudioSource source;

    void Start ()
    {
	    source = GetComponent<AudioSource>();
	    // Falls back to half volume when no settings were injected.
	    source.volume = Settings == null ? 0.5f : Settings.SfxVolume;

	    Hub.MessageBus.Subscribe((int) MessageTypes.SfxVolumeChanged, this);
    }

    public void OnDestroy()
    {
	    Hub.MessageBus.Unsubscribe((int) MessageTypes.SfxVolumeChanged, this);
    }

    public void PlaySoundGiven (AudioClip desiredClip)
    {
        // Fetches the source again, so playback also works if this is called before Start has run.
        source = GetComponent<AudioSource>();
        source.PlayOneShot(desiredClip);
    }
    
    public void PlayDesiredSound(int desiredSound)
    {        
        source = GetComponent<AudioSource>();
        source.PlayOneShot(clips[desiredSound]);
    }
    
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
	    if (messageType == (int) MessageTypes.SfxVolumeChanged && source != null)
	    {
		    // The box-and-unbox cast only succeeds when the payload is exactly a float; any other
		    // struct throws InvalidCastException.
		    source.volume = (float)(object)data;
	    }
    }
}
