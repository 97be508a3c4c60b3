/*
 * Checks the notes tab's hints: the current problem, then a hint, then a solution, each request
 * going one step further and recording its use in GameProgress. Notes builds a HintManager page on
 * the scene's inventory; Shown reads a text only while it is active, so a hidden text and an empty
 * one can be told apart.
 */
using Assets.Scripts.App;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Level
{
	public class HintTests : GameTest
	{
		// The hints page of the notes tab: the problem, the hint, the solution and the button that asks for more.
		private static HintManager Notes(LevelScene s)
		{
			var note = new GameObject("HintNote");
			// Starts inactive, like the inventory's other notes, until the notes tab shows it.
			note.SetActive(false);
			note.transform.SetParent(s.Inventory.transform, false);
			var hints = note.AddComponent<HintManager>();
			hints.currentProblem = LevelScene.Child<Text>(note, "CurrentProblem").gameObject;
			hints.Hint = LevelScene.Child<Text>(note, "Hint").gameObject;
			hints.Solution = LevelScene.Child<Text>(note, "Solution").gameObject;
			hints.hintButton = LevelScene.MenuButton(note, "HintButton");
			hints.hintButtonText = LevelScene.Child<Text>(hints.hintButton, "HintButtonText").gameObject;
			hints.hintButtonText.AddComponent<Shadow>();
			hints.notesButton = s.NotesTab;
			// Replaces the inventory's notes, so this page is the only one.
			s.Inventory.notes = new[] { note };
			return hints;
		}

		private static string Shown(GameObject text)
		{
			// Null means hidden; an active text with no words gives an empty string.
			return text.activeSelf ? text.GetComponent<Text>().text : null;
		}

		[Fact]
		public void TheNotesGiveTheLevelsProblemThenItsHintThenItsSolutionInTheCurrentLanguage()
		{
			HintManager hints = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				s.Achievements(new SteamAchievement("UsedASolution", 12));
				hints = Notes(s);
			});
			var button = hints.hintButtonText.GetComponent<Text>();

			level.Inventory.DisplayInventory();
			level.Inventory.ChangeToNotes();
			EngineHost.RunFrame();
			// A frame after the notes tab opens, the page shows the first problem of the level: no
			// hint yet, and the button asks for one.
			hints.DisplayCurrentProblem();
			Assert.Equal("I needed to get water for Lily's breakfast.", Shown(hints.currentProblem));
			Assert.Null(Shown(hints.Hint));
			Assert.Equal("Hint?", button.text);

			hints.DisplayNextHint();
			Assert.Equal("If I was getting water, I'd need a jug.", Shown(hints.Hint));
			Assert.Null(Shown(hints.Solution));
			Assert.Equal("Solution?", button.text);
			Assert.True(GameProgress.current.usedAtLeastOneHint);
			// Using a hint sets the flag but does not unlock the achievement; only a solution
			// does.
			Assert.False(LevelScene.Unlocked("UsedASolution"));

			hints.DisplayNextHint();
			Assert.Equal("I should pick up the jug on the table in the house.", Shown(hints.Solution));
			Assert.False(hints.hintButton.activeSelf);
			Assert.True(GameProgress.current.usedAtLeastOneSolution);
			Assert.True(LevelScene.Unlocked("UsedASolution"));

			GameProgress.current.hasEmptyJug = true;
			// Getting the jug moves to the next problem, hides the hint and resets the hint count
			// to 0.
			hints.UpdateHints();
			Assert.Equal("I needed to fill the jug with water.", Shown(hints.currentProblem));
			Assert.Null(Shown(hints.Hint));
			Assert.Equal(0, GameProgress.current.hintDisplayCount);

			// Changing the language redraws the problem and the button text with no further call.
			level.Settings.CurrentLanguage = Language.German;
			Assert.Equal("Ich musste den Krug mit Wasser füllen.", Shown(hints.currentProblem));
			Assert.Equal("Hinweis?", button.text);
			hints.DisplayNextHint();
			Assert.Equal("Wir holten unser Wasser immer von der Pumpe im hinteren Garten.", Shown(hints.Hint));
			Assert.Equal("Lösung?", button.text);

			level.Inventory.ChangeToItems();
			// Switching tabs away and back keeps the hint that was shown and the button's next
			// step.
			level.Inventory.ChangeToNotes();
			Assert.Equal("Wir holten unser Wasser immer von der Pumpe im hinteren Garten.", Shown(hints.Hint));
			Assert.Equal("Lösung?", button.text);

			level.Settings.CurrentLanguage = Language.French;
			// After the switch to French the next request shows that same hint in French, not the
			// solution.
			hints.DisplayNextHint();
			Assert.Equal("Nous prenons toujours notre eau à la pompe dans le jardin.", Shown(hints.Hint));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AHintAskedInASceneWithoutHintsGivesNothing()
		{
			HintManager hints = null;
			var level = LevelScene.Load("Travel", s => hints = Notes(s));

			level.Inventory.DisplayInventory();
			level.Inventory.ChangeToNotes();
			EngineHost.RunFrame();
			hints.DisplayCurrentProblem();
			hints.DisplayNextHint();

			// In a scene with no hints the texts stay empty and nothing is recorded.
			Assert.Equal(string.Empty, Shown(hints.currentProblem));
			Assert.Equal(string.Empty, hints.Hint.GetComponent<Text>().text);
			Assert.False(GameProgress.current.usedAtLeastOneHint);
			Assert.Equal(0, GameProgress.current.hintDisplayCount);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
