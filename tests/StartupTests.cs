/*
 * Checks that a `SteamStartup` object, after two frames, installs `SteamPlatform` on the hub and
 * makes the splash screen the active scene.
 */
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartupTests : GameTest
	{
		[Fact]
		public void SteamStartupSetsTheSteamPlatformAndOpensTheSplashScreen()
		{
			var startup = new GameObject("SteamStartup").AddComponent<SteamStartup>();

			// Two frames are run before checking the platform and the active scene.
			EngineHost.RunFrames(2);

			Assert.IsType<SteamPlatform>(Hub.Platform);
			Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
			Assert.True(startup != null);
		}
	}
}
