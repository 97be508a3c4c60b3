/*
 * Holds the player's language, subtitle and three volume settings, stored as UTF-8 JSON through
 * Unity's JsonUtility. Each setter keeps a new value and broadcasts it on the hub's message bus
 * under its own message type, so listeners such as LanguageManager react without polling. Load
 * parses a stream into a new instance and leaves this one as it was, so the caller must keep the
 * returned object.
 */
using System;
using System.IO;
using System.Text;
using Pewter.Core;
using Pewter.Platform.Interfaces;
using UnityEngine;

namespace Assets.Scripts.App
{
	[Serializable]
	public class GameSettings : ISaveable<GameSettings>
	{
		[SerializeField] private Language _currentLanguage = Language.English;
		[SerializeField] private bool _subtitlesOn = true;
		[SerializeField] private bool _useSystemLanguage;
		// 0.5 is the volume that DialogueAudio, MusicTrigger, SFXManager and SettingsBasedVolumeAdjuster use when there are no settings.
		[SerializeField] private float _dialogueVolume = 0.5f;
		[SerializeField] private float _musicVolume = 0.5f;
		[SerializeField] private float _sfxVolume = 0.5f;

		public Language CurrentLanguage
		{
			get { return _currentLanguage; }
			set { Set(ref _currentLanguage, value, MessageTypes.LanguageChanged); }
		}

		public bool SubtitlesOn
		{
			get { return _subtitlesOn; }
			set { Set(ref _subtitlesOn, value, MessageTypes.SubtitleSettingChanged); }
		}

		public bool UseSystemLanguage
		{
			get { return _useSystemLanguage; }
		}

		public float DialogueVolume
		{
			get { return _dialogueVolume; }
			set { Set(ref _dialogueVolume, value, MessageTypes.DialogueVolumeChanged); }
		}

		public float MusicVolume
		{
			get { return _musicVolume; }
			set { Set(ref _musicVolume, value, MessageTypes.MusicVolumeChanged); }
		}

		public float SfxVolume
		{
			get { return _sfxVolume; }
			set { Set(ref _sfxVolume, value, MessageTypes.SfxVolumeChanged); }
		}

		public ISaveable<GameSettings> Load(Stream stream)
		{
			// JsonUtility writes the fields directly and runs no setter, so loading sends no
			// change messages.
			return JsonUtility.FromJson<GameSettings>(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
		}

		public void Save(Stream stream)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
			stream.Write(bytes, 0, bytes.Length);
		}

		// A setter tells the subscribers waiting for its message, only when the value changes.
		private static void Set<T>(ref T field, T value, int messageType) where T : struct
		{
			// Setting MusicVolume from 0.5 to 0.5 sends nothing. Setting it to 0.8 stores 0.8 and
			// broadcasts 0.8 under MusicVolumeChanged.
			if (field.Equals(value))
			{
				return;
			}

			field = value;
			Hub.MessageBus.BroadcastMessage(messageType, value);
		}
	}
}
