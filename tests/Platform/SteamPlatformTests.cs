/*
 * Exercises the Steam platform's save slots, settings store and achievements, using a minimal
 * saveable type. `Note` writes its text raw and, on load, rejects any text that lacks the "note:"
 * prefix, which is how one test produces a damaged save. `Value` reads a promise's result
 * synchronously and returns the default if the promise has not resolved when `Done` is attached.
 * `StartPlatform` requires the "Initialized" result before a test goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pewter.Platform.Interfaces;
using Pewter.Platform.Steam;
using RSG;
using Steamworks;
using Xunit;

namespace Game.Tests.Platform
{
	public class SteamPlatformTests : GameTest
	{
		private class Note : ISaveable<Note>
		{
			public string Text;

			/// <summary>
			/// Returns a new `Note` rather than filling this one; the exception for a missing
			/// prefix is what the test at 156 expects to surface as `DataCorrupted` with null data.
			/// </summary>
			public ISaveable<Note> Load(Stream stream)
			{
				var text = new StreamReader(stream).ReadToEnd();
				if (!text.StartsWith("note:"))
				{
					throw new InvalidDataException("not a note");
				}
				return new Note { Text = text };
			}

			public void Save(Stream stream)
			{
				// The writer is flushed but not disposed, because disposing it would close the
				// caller's stream.
				var writer = new StreamWriter(stream);
				writer.Write(Text);
				writer.Flush();
			}
		}

		private static T Value<T>(IPromise<T> promise)
		{
			T value = default(T);
			promise.Done(v => value = v);
			return value;
		}

		private static SteamPlatform StartPlatform()
		{
			var platform = new SteamPlatform();
			Assert.Equal("Initialized", Value(platform.Initialize(new SteamConfiguration("TestGame", 1))));
			return platform;
		}

		[Fact]
		public void SavesLoadBackAndCanBeListedAndDeleted()
		{
			var platform = StartPlatform();
			Assert.False(Value(platform.AnySavedGames()));

			Assert.True(Value(platform.SaveGame("slot", new Note { Text = "note:hello" })));
			Assert.True(Value(platform.AnySavedGames()));
			var loaded = Value(platform.LoadGame<Note>("slot"));
			Assert.Equal(LoadResult.Success, loaded.Result);
			Assert.Equal("note:hello", loaded.Data.Text);

			Assert.True(Value(platform.DeleteSaveGame("slot")));
			Assert.False(Value(platform.AnySavedGames()));
			// Once the slot is deleted, loading it reports `DataNotFound` rather than corrupted
			// data.
			Assert.Equal(LoadResult.DataNotFound, Value(platform.LoadGame<Note>("slot")).Result);
		}

		[Fact]
		public void ADamagedSaveIsCorruptedAndSettingsAreNotSaves()
		{
			var platform = StartPlatform();
			platform.SaveGame("slot", new Note { Text = "%%%" });
			var loaded = Value(platform.LoadGame<Note>("slot"));
			Assert.Equal(LoadResult.DataCorrupted, loaded.Result);
			Assert.Null(loaded.Data);

			platform.DeleteSaveGame("slot");
			// Settings are stored apart from save slots: none exist after the slot is deleted, and
			// saving settings at 161 still leaves `AnySavedGames` false.
			Assert.Equal(LoadResult.DataNotFound, Value(platform.LoadSettings<Note>()).Result);
			platform.SaveSettings(new Note { Text = "note:loud" });
			Assert.Equal("note:loud", Value(platform.LoadSettings<Note>()).Data.Text);
			Assert.False(Value(platform.AnySavedGames()));
		}

		[Fact]
		public void AnAchievementReachesSteamUnderItsNameOnlyWhenItsPredicateHolds()
		{
			var platform = StartPlatform();
			platform.InitializeAchievements(new List<IPlatformAchievement>
			{
				new SteamAchievement("WokeLily", 3),
				new SteamAchievement("NoHints", 20)
			});
			bool achieved;

			// Id 20 maps to "NoHints" through the list above; because the predicate returns false,
			// Steam must not record the achievement.
			platform.UnlockAchievement(20, () => false);
			SteamUserStats.GetAchievement("NoHints", out achieved);
			Assert.False(achieved);

			// With no predicate given, id 3 unlocks at once under its name "WokeLily".
			platform.UnlockAchievement(3);
			SteamUserStats.GetAchievement("WokeLily", out achieved);
			Assert.True(achieved);
		}
	}
}
