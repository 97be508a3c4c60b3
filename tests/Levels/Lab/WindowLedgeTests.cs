/*
 * Tests the window ledge puzzle: the bird attacks when Synovo heads for the exit and drops a
 * feather, the feather given to the cat gets the bird eaten, and the exit then leads to
 * DamInterior. Ledge sets angryBirdIsEaten first, so the manager sees it on load. It also fills
 * the ledge, exit and catTail fields that the tests use. Hotspot reads ledge.gameObject, so it may
 * only be called after the manager is created.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class WindowLedgeTests : GameTest
	{
		private WindowLedgeSceneManager ledge;
		private GameObject exit, catTail;

		private LevelScene Ledge(bool birdEaten = false)
		{
			return LabScene.Load("WindowLedge", s =>
			{
				GameProgress.current.angryBirdIsEaten = birdEaten;
				// The three lines match the bird, feather and cat moments the tests read back, and
				// are paired with voice clip numbers 30, 31 and 32 below.
				var lines = s.Subtitle.gameObject.AddComponent<LanguageManager>();
				lines.englishLines = new[] { "Ow! That bird!", "A feather.", "Good kitty." };
				ledge = new GameObject("WindowLedgeSceneManager").AddComponent<WindowLedgeSceneManager>();
				ledge.player = s.Player;
				ledge.inventoryManager = s.Inventory.gameObject;
				ledge.textDisplayBox = s.Subtitle.gameObject;
				ledge.dialogueHolder = s.Voice.gameObject;
				ledge.birdAttackDialogueNumber = 30;
				ledge.featherDialogueNumber = 31;
				ledge.catDialogueNumber = 32;
				ledge.ledgeEndLocation = new Vector3(150f, 0f, -5f);
				ledge.feather = Hotspot("Feather", "Feather", new Vector3(40f, -40f, -5f));
				exit = Hotspot("LedgeExit", "LedgeExit", new Vector3(120f, 40f, -5f));
				catTail = Hotspot("CatTail", "CatTail", new Vector3(-100f, 40f, -5f));
				// Each hotspot gets a Sentence that writes to the subtitle; only the exit and the
				// cat tail are given lines of their own.
				foreach (var sentence in new[] { ledge.feather, exit, catTail })
				{
					sentence.AddComponent<Sentence>().textDisplayBox = s.Subtitle.gameObject;
				}
				exit.AddComponent<CursorChangeOnHover>().sprite = new Texture2D(8, 8);
				exit.GetComponent<Sentence>().englishLine1 = "Not with this in my hand.";
				exit.GetComponent<Sentence>().line1Timer = 1f;
				catTail.GetComponent<Sentence>().englishLine1 = "A sleepy cat.";
				catTail.GetComponent<Sentence>().line1Timer = 1f;
				LabScene.Wired<WindowLedgeSceneManager>(ledge.gameObject);
				LabScene.Animation(ledge.birdAttackAnimation, "BirdAttack");
				LabScene.Animation(ledge.catEatingBird, "CatEatBird");
				// Both animations start hidden, so their showing in a test marks the manager
				// playing them.
				ledge.birdAttackAnimation.SetActive(false);
				ledge.catEatingBird.SetActive(false);
			});
		}

		/// <summary>
		/// Makes a 20 by 20 by 10 tagged object whose SceneEvent reports to the ledge manager;
		/// ledge must already exist.
		/// </summary>
		private GameObject Hotspot(string name, string tag, Vector3 position)
		{
			var go = LevelScene.Thing(name, tag, position, new Vector3(20f, 20f, 10f));
			go.AddComponent<SceneEvent>().sceneManager = ledge.gameObject;
			return go;
		}

		/// <summary>
		/// Clicking the exit before the bird is eaten plays the bird attack with clip 30 and
		/// freezes the walker until the feather drops. Picking up the feather puts it in a slot and
		/// in the save. Holding it on the cat tail uses it up, starts the cat eating the bird,
		/// saves angryBirdIsEaten and plays clip 32. After that, the exit loads LoadingScene aimed
		/// at DamInterior.
		/// </summary>
		[Fact]
		public void TheBirdDropsAFeatherThatSetsTheCatOnItAndWithTheBirdEatenSynovoCrossesTheLedge()
		{
			var level = Ledge();
			Assert.True(GameProgress.current.arriveOnLedgeFirstTime);
			Assert.False(ledge.feather.activeSelf);

			level.Click(exit);
			Assert.True(ledge.birdAttackAnimation.activeSelf);
			Assert.False(ledge.angryBird.activeSelf);
			Assert.Equal("Ow! That bird!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[30], level.Voice.talk.clip);
			Assert.True(level.Walker.frozen);
			Assert.True(level.RunUntil(() => ledge.feather.activeSelf));
			Assert.True(ledge.angryBird.activeSelf);
			Assert.False(level.Walker.frozen);

			EngineHost.RunFor(1.5f);
			level.Click(ledge.feather);
			Assert.True(GameProgress.current.hasFeather);
			Assert.False(ledge.feather.activeSelf);
			Assert.Contains(level.Slots, slot => slot.inUse && slot.currentItem == "Feather");
			Assert.Equal("A feather.", level.Subtitle.text);
			Assert.True(level.Saved().hasFeather);

			EngineHost.RunFor(3f);
			LabScene.Hold(level, "Feather");
			level.Click(catTail);
			Assert.True(GameProgress.current.angryBirdIsEaten);
			Assert.False(GameProgress.current.hasFeather);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse && slot.currentItem == "Feather");
			Assert.True(ledge.catEatingBird.activeSelf);
			Assert.False(ledge.catAsleep.activeSelf);
			Assert.True(level.RunUntil(() => !ledge.angryBird.activeSelf));
			Assert.Equal("Good kitty.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[32], level.Voice.talk.clip);
			Assert.True(level.Saved().angryBirdIsEaten);

			EngineHost.RunFor(3.5f);
			level.Click(exit);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("DamInterior", GameProgress.current.LevelToLoad);
			Assert.Equal("WindowLedge", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Clicking the cat without the feather only speaks its Sentence line and leaves the flag
		/// and the animation as they were. Clicking the exit while holding the sword speaks its own
		/// line and starts no bird attack.
		/// </summary>
		[Fact]
		public void WithoutTheFeatherTheCatOnlyTalksAndWithAnItemInHandTheExitOnlyTalks()
		{
			var level = Ledge();

			level.Click(catTail);
			Assert.Equal("A sleepy cat.", level.Subtitle.text);
			Assert.False(GameProgress.current.angryBirdIsEaten);
			Assert.False(ledge.catEatingBird.activeSelf);

			EngineHost.RunFor(1.5f);
			LabScene.Hold(level, "Sword");
			level.Click(exit);
			Assert.Equal("Not with this in my hand.", level.Subtitle.text);
			Assert.False(ledge.birdAttackAnimation.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// With angryBirdIsEaten set at load, the bird is hidden, and the exit click skips the
		/// attack and goes straight to the loading scene.
		/// </summary>
		[Fact]
		public void BackOnTheLedgeAfterTheBirdWasEatenItIsGoneAndTheExitLeadsStraightAcross()
		{
			var level = Ledge(true);
			Assert.False(ledge.angryBird.activeSelf);

			level.Click(exit);
			Assert.False(ledge.birdAttackAnimation.activeSelf);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("DamInterior", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
