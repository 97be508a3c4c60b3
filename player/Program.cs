// The start: does Unity's part as host and no more. It sets the engine stand-in's platform and data
// folder, creates the first scene's object (SteamStartup), runs the frame loop for a few seconds of
// game time and prints the log. Scenes are Unity content and are not here: each later scene loads empty.
using System;
using System.IO;
using Assets.Scripts.App;
using Pewter.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			EngineHost.Reset();
			EngineHost.Platform = RuntimePlatform.LinuxPlayer;
			EngineHost.PersistentDataPath = Path.Combine(Environment.CurrentDirectory, "data");

			new GameObject("SteamStartup").AddComponent<SteamStartup>();
			EngineHost.RunFor(args.Length > 0 ? float.Parse(args[0]) : 3f);

			Console.WriteLine("Platform on Hub: " + Hub.Platform.GetType().Name);
			Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
			return 0;
		}
	}
}
