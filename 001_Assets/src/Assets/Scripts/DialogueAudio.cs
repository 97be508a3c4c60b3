/*
 * Plays numbered dialogue clips through one AudioSource and keeps its volume in step with the game
 * settings. Start sets the first volume and subscribes to DialogueVolumeChanged on the hub's
 * message bus. OnDestroy unsubscribes, and HandleMessage applies each new volume.
 */
using UnityEngine;
using Pewter.Core.Messaging;
using Pewter.Core;
using Zenject;

using Assets.Scripts.App;

public class DialogueAudio : MonoBehaviour, IMessageSubscriber
{

    [Inject]
    public GameSettings Settings { get; private set; }

    public AudioClip[] clips;
    public AudioSource talk;

    void Start()
    {
        if (GameProgress.current == null)
        {
            GameProgress.current = new GameProgress();
        }
        // Uses 0.5 when no settings were injected.
        talk.volume = Settings != null ? Settings.DialogueVolume : 0.5f;
        Hub.MessageBus.Subscribe ((int)MessageTypes.DialogueVolumeChanged, this);
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe ((int)MessageTypes.DialogueVolumeChanged, this);
    }


    public void FindAndPlay(int clipNumber)
    {
        // clipNumber must be a valid index into clips.
        talk.clip = clips[clipNumber];
        talk.Play();
    }

    public void StopClip()
    {
        talk.Stop();
        // Resetting the sample position makes the next Play start from the beginning.
        talk.timeSamples = 0;
    }

    public void JumpToPointInClip(float point)
    {
        // Assumes 44100 samples per second, so point 2.5 gives sample 110250.
        talk.timeSamples = (int)(point * 44100);
    }

    public void HandleMessage<T> (int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.DialogueVolumeChanged && talk != null)
        {
            // The payload is unboxed as a float, so any other struct type throws here.
            talk.volume = (float)(object)data;
        }
    }

}
