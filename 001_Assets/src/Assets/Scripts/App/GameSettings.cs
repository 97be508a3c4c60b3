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
			set
			{
				if (_currentLanguage == value)
				{
					return;
				}

				_currentLanguage = value;
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.LanguageChanged, value);
			}
		}

		public bool SubtitlesOn
		{
			get { return _subtitlesOn; }
			set
			{
				if (_subtitlesOn == value)
				{
					return;
				}

				_subtitlesOn = value;
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.SubtitleSettingChanged, value);
			}
		}

		public bool UseSystemLanguage
		{
			get { return _useSystemLanguage; }
		}

		public float DialogueVolume
		{
			get { return _dialogueVolume; }
			set
			{
				if (_dialogueVolume == value)
				{
					return;
				}

				_dialogueVolume = value;
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.DialogueVolumeChanged, value);
			}
		}

		public float MusicVolume
		{
			get { return _musicVolume; }
			set
			{
				if (_musicVolume == value)
				{
					return;
				}

				_musicVolume = value;
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.MusicVolumeChanged, value);
			}
		}

		public float SfxVolume
		{
			get { return _sfxVolume; }
			set
			{
				if (_sfxVolume == value)
				{
					return;
				}

				_sfxVolume = value;
				Hub.MessageBus.BroadcastMessage((int)MessageTypes.SfxVolumeChanged, value);
			}
		}

		public ISaveable<GameSettings> Load(Stream stream)
		{
			string json;
			using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
			{
				json = reader.ReadToEnd();
			}

			GameSettings settings = JsonUtility.FromJson<GameSettings>(json);
			if (settings == null)
			{
				throw new InvalidDataException("The saved settings hold nothing.");
			}

			return settings;
		}

		public void Save(Stream stream)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
