/*
 * Sets an AudioSource's volume from the game settings when the object starts, then keeps it in
 * step with volume-change messages from the message bus. The sfx, dialogue and music flags choose
 * which setting and which messages this source follows. When no settings have been injected, the
 * volume falls back to 0.5.
 */
using System;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using UnityEngine;
using Zenject;

public class SettingsBasedVolumeAdjuster : MonoBehaviour, IMessageSubscriber
{
	[Inject]
	public GameSettings Settings
	{
		get;
		set;
	}

	private AudioSource source;

	[SerializeField] private bool sfx;

	[SerializeField] private bool dialogue;
	
	[SerializeField] private bool music;

	[SerializeField] private bool turnOffAfterSetUp;
	
	private void Start()
	{
		source = GetComponent<AudioSource>();
		// If more than one flag is set, later blocks overwrite earlier ones, so music wins over
		// dialogue and dialogue wins over sfx.
		if (sfx)
		{
			source.volume = Settings == null ? 0.5f : Settings.SfxVolume;
		}
		if (dialogue)
		{
			source.volume = Settings == null ? 0.5f : Settings.DialogueVolume;
		}

		if (music)
		{
			source.volume = Settings == null ? 0.5f : Settings.MusicVolume;
		}

		// All three message types are subscribed whatever the flags; HandleMessage does the
		// filtering against the flags.
		Hub.MessageBus.Subscribe((int) MessageTypes.SfxVolumeChanged, this);
		Hub.MessageBus.Subscribe((int) MessageTypes.DialogueVolumeChanged, this);
		Hub.MessageBus.Subscribe((int) MessageTypes.MusicVolumeChanged, this);

		// Deactivation comes after subscribing, so the subscriptions stay registered until
		// OnDestroy removes them.
		if (turnOffAfterSetUp)
		{
			gameObject.SetActive(false);
		}
	}

	public void OnDestroy()
	{
		Hub.MessageBus.Unsubscribe((int) MessageTypes.SfxVolumeChanged, this);
		Hub.MessageBus.Unsubscribe((int) MessageTypes.DialogueVolumeChanged, this);
		Hub.MessageBus.Unsubscribe((int) MessageTypes.MusicVolumeChanged, this);
	}

	public void HandleMessage<T>(int messageType, T data) where T : struct
	{
		// source is only assigned in Start, so a message that arrives earlier is dropped.
		if (!source)
		{
			return;
		}
		if (messageType == (int) MessageTypes.SfxVolumeChanged && sfx)
		{
			// The boxed unbox succeeds only when T is float; any other payload type throws
			// InvalidCastException.
			source.volume = (float) (object) data;
		}
		else if (messageType == (int) MessageTypes.DialogueVolumeChanged && dialogue)
		{
			source.volume = (float)(object)data;
		}
		else if (messageType == (int) MessageTypes.MusicVolumeChanged && music)
		{
			source.volume = (float) (object) data;
		}
	}

	public static void __Compile()
	{
		new SettingsBasedVolumeAdjuster().HandleMessage<float>(-1, 0f);
	}
}
