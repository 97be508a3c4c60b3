/*
 * Checks that game progress and game settings saved through the Steam platform load back with the
 * same field values, and that each change to a `GameSettings` property publishes one message on
 * the hub's message bus. The first test saves both records and then reads them back, asserting
 * inside the `Done` callbacks. The second test subscribes a recording listener to five setting
 * messages, changes every setting, unsubscribes, and compares what the listener recorded in order.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using Pewter.Platform.Interfaces;
using Pewter.Platform.Steam;
using Xunit;

namespace Game.Tests.Platform
{
	public class SaveDataTests : GameTest
	{
		/// <summary>
		/// Records each message as "type=value" text, so a whole run can be compared as one ordered
		/// list; the value part is the struct's `ToString`, so `0.75f` becomes "0.75".
		/// </summary>
		private class Listener : IMessageSubscriber
		{
			public readonly List<string> Received = new List<string>();

			public void HandleMessage<T>(int messageType, T data) where T : struct
			{
				Received.Add(messageType + "=" + data);
			}
		}

		[Fact]
		public void GameProgressAndGameSettingsSurviveASaveAndLoadThroughSteam()
		{
			var platform = new SteamPlatform();
			// The platform is initialized before any save or load call in this test.
			platform.Initialize(new SteamConfiguration(GameConstants.GameName, 423590));
			var session = Guid.NewGuid();
			// `hasBoots` is never set here, so the check at 40 proves that an unset flag loads
			// back as false.
			platform.SaveGame(GameConstants.SaveGameName, new GameProgress { currentLevel = "House", hasStick = true, hintDisplayCount = 2, SessionID = session, steamPlaythroughTime = 12.5 });
			platform.SaveSettings(new GameSettings { CurrentLanguage = Language.Russian, MusicVolume = 0.25f, SubtitlesOn = false });

			platform.LoadGame<GameProgress>(GameConstants.SaveGameName).Done(result =>
			{
				Assert.Equal(LoadResult.Success, result.Result);
				Assert.Equal("House", result.Data.currentLevel);
				Assert.True(result.Data.hasStick);
				Assert.False(result.Data.hasBoots);
				Assert.Equal(2, result.Data.hintDisplayCount);
				Assert.Equal(session, result.Data.SessionID);
				Assert.Equal(12.5, result.Data.steamPlaythroughTime);
			});
			platform.LoadSettings<GameSettings>().Done(result =>
			{
				Assert.Equal(Language.Russian, result.Data.CurrentLanguage);
				Assert.Equal(0.25f, result.Data.MusicVolume);
				Assert.False(result.Data.SubtitlesOn);
			});
		}

		[Fact]
		public void ChangingASettingBroadcastsItsMessageWithTheNewValueOnce()
		{
			var settings = new GameSettings();
			var listener = new Listener();
			// The same array drives both subscribe and unsubscribe, so the listener is attached to
			// exactly these five message types.
			int[] messages = { MessageTypes.LanguageChanged, MessageTypes.MusicVolumeChanged, MessageTypes.SfxVolumeChanged, MessageTypes.DialogueVolumeChanged, MessageTypes.SubtitleSettingChanged };
			foreach (var message in messages)
			{
				Hub.MessageBus.Subscribe(message, listener);
			}

			settings.CurrentLanguage = Language.French;
			settings.MusicVolume = 0.75f;
			settings.SfxVolume = 0.25f;
			settings.DialogueVolume = 1f;
			settings.SubtitlesOn = false;
			// The expected list holds one subtitle entry, so assigning the same value a second
			// time must publish nothing.
			settings.SubtitlesOn = false;

			foreach (var message in messages)
			{
				// The listener is detached from the shared bus before asserting, so later setting
				// changes cannot reach it.
				Hub.MessageBus.Unsubscribe(message, listener);
			}
			// Entries appear in assignment order; `1f` prints as "1" and false as "False".
			Assert.Equal(new[]
			{
				(int)MessageTypes.LanguageChanged + "=French", (int)MessageTypes.MusicVolumeChanged + "=0.75", (int)MessageTypes.SfxVolumeChanged + "=0.25",
				(int)MessageTypes.DialogueVolumeChanged + "=1", (int)MessageTypes.SubtitleSettingChanged + "=False"
			}, listener.Received);
		}
	}
}
