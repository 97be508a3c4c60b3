using Assets.Scripts.App;
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class TalkTests : GameTest
	{
		[Fact]
		public void AClickOnAnObjectWithASentenceWalksOverAndSaysItsLinesInTheCurrentLanguage()
		{
			Sentence gnome = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				s.Settings.CurrentLanguage = Language.Spanish;
				var go = LevelScene.Thing("Gnome", "Sentence", new Vector3(-100f, 20f, -5f), new Vector3(40f, 40f, 10f));
				gnome = go.AddComponent<Sentence>();
				gnome.englishCursorString = "Gnome";
				gnome.spanishCursorString = "Gnomo";
				gnome.spanishLine1 = "Un gnomo.";
				gnome.line1Timer = 2f;
				gnome.spanishLine2 = "Me mira.";
				gnome.line2Timer = 1f;
				gnome.normalLineNumber = 7;
				gnome.textDisplayBox = s.Subtitle.gameObject;
				gnome.dialogueHolder = s.Voice.gameObject;
				var box = s.Subtitle.gameObject.AddComponent<TextPositioner>();
				box.player = s.Player;
				box.furthestLeft = -1000f;
				box.furthestRight = 1000f;
			});

			level.PointAt(gnome.gameObject);
			EngineHost.RunFrame();
			Assert.Equal("Gnomo", level.CursorLabel.cursorText.text);

			level.Click(gnome.gameObject);
			Assert.Equal("Un gnomo.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[7], level.Voice.talk.clip);
			Assert.True(level.Voice.talk.isPlaying);
			Assert.Equal("Walk_Left", level.Clip);

			EngineHost.RunFor(2f);
			Assert.Equal("Me mira.", level.Subtitle.text);
			EngineHost.RunFor(1f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(level.RunUntil(() => level.Walker.idle));
			Assert.InRange(level.Player.transform.position.x, -100f, -90f);
			Assert.Equal(level.Player.transform.position.x, level.Subtitle.transform.position.x);

			level.ClickAt(new Vector3(-115f, 35f, 0f));
			Assert.Equal("Un gnomo.", level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WalkingIntoATalkTriggerStopsThePlayerWhoIgnoresClicksUntilTheLinesAreSaid()
		{
			StopAndTalkTrigger trigger = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				var go = LevelScene.Thing("StopAndTalk", "Untagged", new Vector3(100f, 0f, -5f), new Vector3(20f, 200f, 10f));
				go.GetComponent<Collider>().isTrigger = true;
				trigger = go.AddComponent<StopAndTalkTrigger>();
				trigger.subtitle = s.Subtitle.gameObject;
				trigger.englishLine1 = "The road is closed.";
				trigger.Line1Timer = 2f;
				trigger.englishLine2 = "I'd better go back.";
				trigger.Line2Timer = 1f;
				trigger.dialogeHolder = s.Voice.gameObject;
				trigger.lineNumber = 3;
				trigger.sendPlayerHere = new Vector3(40f, 0f, -5f);
			});

			level.ClickAt(new Vector3(150f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Subtitle.text != string.Empty));
			Assert.Equal("The road is closed.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			float stoppedAt = level.Player.transform.position.x;
			Assert.InRange(stoppedAt, 85f, 95f);

			level.ClickAt(new Vector3(-150f, 0f, 0f));
			EngineHost.RunFor(1f);
			Assert.Equal(stoppedAt, level.Player.transform.position.x);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "I'd better go back."));
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.InRange(level.Player.transform.position.x, 40f, 45f);

			level.ClickAt(new Vector3(-150f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Walker.idle));
			Assert.InRange(level.Player.transform.position.x, -150f, -145f);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
