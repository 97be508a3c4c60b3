/*
 * Checks the TimingBelt case of WalkOverAnimateAndSpeak in the FrontGardenLily level. The player
 * walks to the branch's stand point, says the line before and plays OpenPortal with clicks
 * disabled. Once the branch object deactivates, the flags, props, inventory and save must all show
 * the belt as used.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class WalkOverTests : GameTest
	{
		[Fact]
		public void WalkOverAnimateAndSpeakWalksPlaysItsClipSetsItsFlagsRunsItsCaseThenFreesThePlayer()
		{
			WalkOverAnimateAndSpeak branch = null;
			GameObject shown = null, hidden = null, beltHanging = null;
			var level = LevelScene.Load("FrontGardenLily", s =>
			{
				// gotTimingBelt and playingAsLily are set before the scene starts, so the
				// inventory already holds the TimingBelt item when loading finishes. The assert
				// just after loading confirms it, and the case then has an item to remove.
				GameProgress.current.gotTimingBelt = true;
				s.Inventory.playingAsLily = true;
				var go = LevelScene.Thing("TreeBranch", "WalkOverAndAnimate", new Vector3(-120f, 40f, -5f), new Vector3(30f, 30f, 10f));
				go.AddComponent<Sentence>();
				branch = go.AddComponent<WalkOverAnimateAndSpeak>();
				branch.myPlayer = s.Player;
				branch.desiredPlayerLocation = new Vector3(-80f, 0f, -5f);
				branch.textDisplayBox = s.Subtitle.gameObject;
				branch.dialogue = s.Voice.gameObject;
				branch.speakOnArrival = true;
				branch.englishLineBefore1 = "Up it goes.";
				branch.lineBefore1Timer = 1.5f;
				branch.lineNumberBefore = 4;
				branch.animationToPlayOnArrival = "OpenPortal";
				branch.objectsToActivateAfter = new[] { shown = new GameObject("Portal") };
				branch.objectsToHideAfter = new[] { hidden = new GameObject("PortalClosed") };
				branch.Case = "TimingBelt";
				branch.timingBeltHanging = beltHanging = new GameObject("TimingBeltHanging");
				branch.inventoryManager = s.Inventory.gameObject;
				// The portal and the hanging belt start inactive, so their activation by the case
				// can be seen.
				shown.SetActive(false);
				beltHanging.SetActive(false);
			});
			Assert.Contains(level.Slots, slot => slot.inUse && slot.currentItem == "TimingBelt");

			level.Click(branch.gameObject);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Up it goes."));
			Assert.Equal(new Vector3(-80f, 0f, -5f), level.Player.transform.position);
			Assert.Same(level.Voice.clips[4], level.Voice.talk.clip);
			Assert.Equal("OpenPortal", level.Clip);
			Assert.False(level.Clicks.enabled);

			// The branch's own GameObject going inactive is the sign that the whole sequence has
			// finished.
			Assert.True(level.RunUntil(() => !branch.gameObject.activeSelf));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(GameProgress.current.portalOverMonsterOpen);
			Assert.True(shown.activeSelf);
			Assert.False(hidden.activeSelf);
			Assert.True(GameProgress.current.usedTimingBelt);
			Assert.False(GameProgress.current.gotTimingBelt);
			Assert.True(beltHanging.activeSelf);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.True(level.Saved().usedTimingBelt);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
