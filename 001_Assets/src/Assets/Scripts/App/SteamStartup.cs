/*
 * Creates the Steam platform at startup and routes its error and message logs to the Unity
 * console. Then it starts initialization and registers the achievement list, hands the platform to
 * Hub so other code can reach it, and keeps this object across scene loads. Each frame Update
 * pumps the platform. The success callback either quits the application or loads the splash
 * screen, so this object has to exist in the first scene that runs.
 */
using UnityEngine;
using Pewter.Platform.Steam;
using Pewter.Core;
using Pewter.Platform.Interfaces;
using System.Collections.Generic;

namespace Assets.Scripts.App
{
	public class SteamStartup : MonoBehaviour
	{
		private SteamPlatform _platform;

		public void Start()
		{
			_platform = new SteamPlatform();
			_platform.LoggedError += Debug.LogError;
			_platform.LoggedMessage += Debug.Log;

            // A success result of "Restart" quits the application and any other result loads the
            // splash screen; a failure only logs the error message.
            _platform.Initialize(new SteamConfiguration(GameConstants.GameName, 423590))
                .Done(s =>
                {
                    if (s == "Restart")
                    {
                        Application.Quit();
                    }
                    else
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.SplashScreen);
                    }
                },
                e =>
                {
                    Debug.LogError("Couldn't initialize Steam: " + e.Message);
                });

		    // Each achievement pairs a name with a number. This call and the Hub registration run
		    // straight after Initialize is called, not from inside its callbacks.
		    _platform.InitializeAchievements(new List<IPlatformAchievement>
		    {
		        new SteamAchievement("FixedArthurMachine", 1),
		        new SteamAchievement("OutsiderAreaCompleted", 2),
		        new SteamAchievement("WokeLily", 3),
		        new SteamAchievement("BlindAchievement", 4),
		        new SteamAchievement("OrbAchievement", 5),
		        new SteamAchievement("DamAreaCompleted", 6),
		        new SteamAchievement("SwampMonsterAchievement", 7),
		        new SteamAchievement("LilyEnteredMachine", 8),
		        new SteamAchievement("MadeBreakfast", 9),
		        new SteamAchievement("CompletedBugsyArea", 10),
		        new SteamAchievement("HazmatLunchRuined", 11),
		        new SteamAchievement("UsedASolution", 12),
		        new SteamAchievement("NoSolutions", 13),
		        new SteamAchievement("MerrKnockedOut", 14),
		        new SteamAchievement("ChoppedGnome", 15),
				new SteamAchievement("MonsterDraggedOffCliff", 17),
		        new SteamAchievement("MagnetronOnWindowLedge", 16),
		        new SteamAchievement("BeatMerr", 18),
				new SteamAchievement("PhoneHome", 19),
				new SteamAchievement("NoHints", 20),
				new SteamAchievement("DistractDougalAchievement", 21),
				new SteamAchievement ("Speedrun", 22),
				new SteamAchievement ("LittleAcreCompleted", 23),
                new SteamAchievement ("WelcomeToClonfira", 24),
				new SteamAchievement ("FinishedBedroom", 25),
				new SteamAchievement ("DanceAchievement", 26),
                new SteamAchievement ("WibbleWobble", 27)
		    });
            
			Hub.SetPlatform(_platform);

			// Keeps this object, and with it the per-frame platform Update, alive across scene
			// loads.
			DontDestroyOnLoad(gameObject);
		}

		public void Update()
		{
			_platform.Update();
		}
	    
		public void OnDispose()
		{
			_platform.Dispose();
		}
	}
}
