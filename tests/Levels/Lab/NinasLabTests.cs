/*
 * Tests the scene manager for Nina's lab in three states of GameProgress: a first visit, handing
 * over the magnetron, and a return after it was handed over. NinasLab builds the scene through
 * LabScene.Load and wires the manager's two dialogues, one object shown before the piece and one
 * after. Each test then sets its progress flags inside the same setup callback, so they are in
 * place before the scene starts. The lab, portal and brokenMachine fields are filled by that
 * callback and read by the tests afterwards, so NinasLab must run before any of them is used.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class NinasLabTests : GameTest
	{
		/// <summary>
		/// Set inside the load callback before either dialogue is built, because Dialogue reads
		/// lab.gameObject for the holder that raises a scene event.
		/// </summary>
		private NinasLabSceneManager lab;
		private GameObject portal, brokenMachine;

		// Nina's lab: her two dialogues (the second ends in "GoToClonfira") and what giving her the piece switches.
		private LevelScene NinasLab(Action<LevelScene> add = null)
		{
			return LabScene.Load("NinasLab", s =>
			{
				lab = new GameObject("NinasLabSceneManager").AddComponent<NinasLabSceneManager>();
				lab.firstVisitDialogue = Dialogue(s, "Bring me the magnetron.", null);
				lab.pieceGivenDialogue = Dialogue(s, "The portal is open!", "GoToClonfira");
				lab.objectsBeforePiece = new[] { brokenMachine = new GameObject("BrokenMachine") };
				lab.objectsAfterPiece = new[] { portal = new GameObject("Portal") };
				// The portal starts hidden, so seeing it active later shows that the manager
				// switched it on.
				portal.SetActive(false);
				// The extra setup runs after the manager is wired, so a caller can point a
				// walk-over target at lab.gameObject, as the hand-over test does.
				if (add != null)
				{
					add(s);
				}
			});
		}

		/// <summary>
		/// Builds a two-line CustomDialogueHolder that writes to the scene's subtitle and speaks
		/// through its voice object, with voice clips 40 and 41 timed 2 and 1 seconds. Only when
		/// sceneEvent is given does the holder get the lab manager as its target, so the
		/// first-visit dialogue carries no event and causes no scene change.
		/// </summary>
		private GameObject Dialogue(LevelScene s, string line, string sceneEvent)
		{
			var holder = new GameObject(line).AddComponent<CustomDialogueHolder>();
			holder.textDisplayBox = s.Subtitle.gameObject;
			holder.dialogueHolder = s.Voice.gameObject;
			holder.englishLine1 = line;
			holder.Line1Timer = 2f;
			holder.Line1DialogueNumber = 40;
			holder.englishLine2 = "Off you go.";
			holder.Line2Timer = 1f;
			holder.Line2DialogueNumber = 41;
			holder.FreePlayerAfterwards = true;
			holder.sceneManager = sceneEvent == null ? null : lab.gameObject;
			holder.sceneEvent = sceneEvent;
			return holder.gameObject;
		}

		/// <summary>
		/// Starts with the magnetron owned and Nina placed as a walk-over target, then holds the
		/// item and clicks her. Synovo arrives at her spot and the pick-up clip plays. The flag
		/// moves from hasMagnetron to gaveMagnetron and is saved, and the item leaves the slots.
		/// The portal replaces the broken machine, and the second dialogue's GoToClonfira event
		/// ends in the loading scene, aimed at MonsterArea with NinasLab as the last level.
		/// </summary>
		[Fact]
		public void GivingNinaTheMagnetronOpensThePortalAndHerLinesSendSynovoToClonfira()
		{
			WalkOverAnimateAndSpeak nina = null;
			var level = NinasLab(s =>
			{
				GameProgress.current.toldToGetMicrowavePiece = true;
				GameProgress.current.hasMagnetron = true;
				nina = LabScene.WalkOver(s, "Nina", "Nina", new Vector3(-100f, 40f, -5f), "Unused", lab.gameObject);
				nina.objectToAnimate = null;
				nina.animationToPlayOnArrival = "PickUp_Left";
			});
			Assert.Contains(level.Slots, slot => slot.inUse && slot.currentItem == "Magnetron");
			// Nothing is on screen before the click, so the subtitle checks that follow can only
			// come from the hand-over.
			Assert.Equal(string.Empty, level.Subtitle.text);

			LabScene.Hold(level, "Magnetron");
			level.Click(nina.gameObject);
			Assert.True(level.RunUntil(() => level.Clip == "PickUp_Left"));
			Assert.Equal(nina.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(level.RunUntil(() => GameProgress.current.gaveMagnetron));
			Assert.False(GameProgress.current.hasMagnetron);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse && slot.currentItem == "Magnetron");
			Assert.True(portal.activeSelf);
			Assert.False(brokenMachine.activeSelf);
			Assert.True(level.Saved().gaveMagnetron);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "The portal is open!"));
			// Clip 40 is Line1DialogueNumber of the piece-given holder, so this ties the spoken
			// line to that dialogue.
			Assert.Same(level.Voice.clips[40], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("MonsterArea", GameProgress.current.LevelToLoad);
			Assert.Equal("NinasLab", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// toldToGetMicrowavePiece is true right after load, though this test never sets it. Both
		/// first-visit lines play, the second with clip 41, and then the subtitle clears. One more
		/// second of running shows no scene change follows, since that holder has no event. Clicks
		/// are enabled again afterwards.
		/// </summary>
		[Fact]
		public void OnTheFirstVisitNinaAsksForTheMagnetronAndTheLabStaysAsItIs()
		{
			var level = NinasLab();
			Assert.True(GameProgress.current.toldToGetMicrowavePiece);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Bring me the magnetron."));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Off you go."));
			Assert.Same(level.Voice.clips[41], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));
			EngineHost.RunFor(1f);
			Assert.Equal("NinasLab", SceneManager.GetActiveScene().name);
			Assert.False(portal.activeSelf);
			Assert.True(brokenMachine.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// With gaveMagnetron already true at load, the after-piece objects show at once, and four
		/// seconds pass with no subtitle and no scene change.
		/// </summary>
		[Fact]
		public void BackAfterGivingThePieceThePortalStandsOpenAndNinaSaysNothingMore()
		{
			var level = NinasLab(s =>
			{
				GameProgress.current.toldToGetMicrowavePiece = true;
				GameProgress.current.gaveMagnetron = true;
			});
			Assert.True(portal.activeSelf);
			Assert.False(brokenMachine.activeSelf);
			EngineHost.RunFor(4f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.Equal("NinasLab", SceneManager.GetActiveScene().name);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
