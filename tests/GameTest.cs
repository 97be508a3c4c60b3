using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.App;
using Pewter.Core;
using Steamworks;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh engine and an empty data folder for each test.</summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own folder, so saves and settings never carry over between
		/// tests.
		/// </summary>
		protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = DataFolder;
			// true also resets achievements, so Unlocked only reflects the current test.
			SteamUserStats.ResetAllStats(true);
			// A new run of the game: a new message bus, no settings or progress yet.
			typeof(Hub).GetField("_messageBus", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Clearing these statics makes each test start like a fresh launch.
			GameSettingsContainer.Settings = null;
			GameProgress.current = null;
		}

		public void Dispose()
		{
			// A test that saved nothing never created the folder.
			if (Directory.Exists(DataFolder))
			{
				Directory.Delete(DataFolder, true);
			}
		}
	}
}
