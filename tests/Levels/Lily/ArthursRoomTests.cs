/*
 * Tests Lily's blind switch in Arthur's room. Each press walks Lily to the switch, plays the
 * foot-switch clip and sounds, then toggles GameProgress.arthurBlindDown together with the blind
 * animation and the two object sets. The achievement unlocks on the twentieth press. The setup
 * registers BlindAchievement through s.Achievements and ties the button to the scene manager, its
 * sound objects and the subtitle.
 */
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class ArthursRoomTests : GameTest
	{
		[Fact]
		public void LilyStampsOnTheBlindSwitchToRollDadsBlindDownAndUpAndTheTwentiethStampUnlocksItsAchievement()
		{
			BlindButton button = null;
			GameObject blind = null, dark = null, light = null;
			SFXManager sfx = null;
			var level = LilyScene.Load("ArthursRoomLily", s =>
			{
				s.Achievements(new SteamAchievement("BlindAchievement", 4));
				var manager = new GameObject("SceneManager").AddComponent<ArthurRoomLilySceneManager>();
				manager.blindAnimation = blind = LilyScene.Animation("Blind", "BlindClose");
				manager.blindDownObjects = new[] { dark = new GameObject("Darkness") };
				manager.blindUpObjects = new[] { light = new GameObject("Daylight") };

				var go = LevelScene.Thing("BlindButton", "BlindButton", new Vector3(-90f, -40f, -5f), new Vector3(20f, 20f, 10f));
				go.AddComponent<Sentence>().englishCursorString = "Switch";
				button = go.AddComponent<BlindButton>();
				button.Lily = true;
				button.myPlayer = s.Player;
				button.desiredPlayerLocation = new Vector3(-70f, -30f, -5f);
				button.sceneManager = manager.gameObject;
				button.sfx = (sfx = LilyScene.Sounds(2)).gameObject;
				button.noise = go.AddComponent<AudioSource>();
				button.click = EngineHost.NewAudioClip("Click", 0.5f);
				button.textDisplayBox = s.Subtitle.gameObject;
				button.dialogueHolder = s.Voice.gameObject;
			});
			// Before any press the blind is up: daylight shown, darkness hidden.
			Assert.False(dark.activeSelf);
			Assert.True(light.activeSelf);

			level.Click(button.gameObject);
			Assert.True(level.RunUntil(() => level.Clip == "FootSwitch"));
			Assert.Equal(button.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);
			// At 0.85 seconds the button's click noise is playing; by 1.05 seconds the blind is
			// down and the close clip is set.
			EngineHost.RunFor(0.85f);
			Assert.True(button.noise.isPlaying);
			EngineHost.RunFor(0.2f);
			Assert.True(GameProgress.current.arthurBlindDown);
			Assert.Equal("BlindClose", blind.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(dark.activeSelf);
			Assert.False(light.activeSelf);
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.False(level.Cursor.HideCursor);
			Assert.False(level.Walker.frozen);
			Assert.False(LevelScene.Unlocked("BlindAchievement"));

			// Presses 2 through 20 each wait for ChangedState to rise and then fall, so each
			// toggle finishes before the next click. After press n the blind is down on odd n; for
			// example, press 3 leaves it down and press 20 leaves it up, which matches BlindOpen
			// and daylight at the end. The check at the top of each pass keeps the achievement
			// locked through press 19.
			for (int press = 2; press <= 20; press++)
			{
				Assert.False(LevelScene.Unlocked("BlindAchievement"));
				level.Click(button.gameObject);
				Assert.True(level.RunUntil(() => button.ChangedState));
				Assert.True(level.RunUntil(() => !button.ChangedState));
				Assert.Equal(press % 2 == 1, GameProgress.current.arthurBlindDown);
			}
			Assert.True(LevelScene.Unlocked("BlindAchievement"));
			Assert.Equal("BlindOpen", blind.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(light.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
