/*
 * Plays an ambience clip on the sibling AudioSource and keeps its volume at the SFX setting,
 * reading the injected GameSettings at Start and then following SfxVolumeChanged messages until
 * destroyed.
 */
using UnityEngine;
using Assets.Scripts.App;
using Zenject;
using Pewter.Core;
using Pewter.Core.Messaging;

public class AmbienceNoise : MonoBehaviour, IMessageSubscriber{

	private AudioSource source;
	public AudioClip ambientClip;

    public bool playFromStart;

    [Inject]
    public GameSettings Settings { get; set; }


    // Use this for initialization
    public void Start () {
        Hub.MessageBus.Subscribe((int)MessageTypes.SfxVolumeChanged, this);
        source = GetComponent<AudioSource>();
        if (source != null && Settings != null)
        {
            source.volume = Settings.SfxVolume;
        }
        if (playFromStart) {
			source.clip = ambientClip;
			source.Play ();
		}
	} 

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.SfxVolumeChanged, this);
    }

    public void PlayNow() {
		source = GetComponent<AudioSource>();
		source.clip = ambientClip;
		source.Play ();
	}

    /// <summary>
    /// The payload is unboxed to float, so it must be a float or the cast throws; the null check
    /// covers an object with no AudioSource.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.SfxVolumeChanged && source != null)
        {
            source.volume = (float)(System.ValueType)data;
        }
    }

}
