/*
 * Covers three ways the player comes to speak in the FrontGarden level: clicking an object with a
 * Sentence, walking into a StopAndTalkTrigger, and walking through a TriggerObjectStateChange that
 * switches objects on and off and starts a CustomDialogueHolder. Each test wires its objects to
 * the scene's shared Subtitle text and Voice holder in the setup callback. It then clicks and
 * advances engine time, checking the subtitle text, the voice clip picked by line number and the
 * player's position at each stage.
 */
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
				// The language is set before the gnome exists, so the Spanish cursor label and
				// lines are the ones expected below.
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
				// TextPositioner moves the subtitle box with the player. Limits of ±1000 never
				// clamp it near x = -100, so its x must equal the player's.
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
			// The line starts as soon as the click lands, while the player is still walking left
			// toward the gnome at x = -100.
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
				// The trigger column is 20 wide at x = 100, so it spans x 90 to 110, right across
				// the path to the click at x = 150.
				var go = LevelScene.Thing("StopAndTalk", "Untagged", new Vector3(100f, 0f, -5f), new Vector3(20f, 200f, 10f));
				go.GetComponent<Collider>().isTrigger = true;
				trigger = go.AddComponent<StopAndTalkTrigger>();
				trigger.subtitle = s.Subtitle.gameObject;
				trigger.englishLine1 = "The road is closed.";
				trigger.Line1Timer = 2f;
				trigger.englishLine2 = "I'd better go back.";
				trigger.Line2Timer = 1f;
				trigger.englishLine3 = "It's getting dark.";
				trigger.Line3Timer = 1f;
				trigger.englishLine4 = "Home, then.";
				trigger.Line4Timer = 1f;
				trigger.dialogeHolder = s.Voice.gameObject;
				trigger.lineNumber = 3;
				trigger.sendPlayerHere = new Vector3(40f, 0f, -5f);
			});

			level.ClickAt(new Vector3(150f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Subtitle.text != string.Empty));
			Assert.Equal("The road is closed.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[3], level.Voice.talk.clip);
			float stoppedAt = level.Player.transform.position.x;
			// The player is stopped at the trigger's near edge, around x = 90, not at the clicked
			// x = 150.
			Assert.InRange(stoppedAt, 85f, 95f);

			// This click comes while the lines are playing and must be ignored, so the player
			// stays put for the next second.
			level.ClickAt(new Vector3(-150f, 0f, 0f));
			EngineHost.RunFor(1f);
			Assert.Equal(stoppedAt, level.Player.transform.position.x);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "I'd better go back."));
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Home, then."));
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Equal(string.Empty, level.Subtitle.text);
			// Once all four lines are done, the player has been moved to sendPlayerHere at x = 40,
			// and clicks work again, as the walk to -150 below shows.
			Assert.InRange(level.Player.transform.position.x, 40f, 45f);

			level.ClickAt(new Vector3(-150f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Walker.idle));
			Assert.InRange(level.Player.transform.position.x, -150f, -145f);
			Assert.Empty(EngineHost.Exceptions);
		}
	
		[Fact]
		public void WalkingThroughATriggerSwitchesPropsOnAndOffAndStartsATalkThatSaysItsLines()
		{
			GameObject oldProp = null, prop = null, later = null, afterTalk = null;
			SFXManager sfx = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				var sounds = new GameObject("SFX");
				sounds.AddComponent<AudioSource>();
				sfx = sounds.AddComponent<SFXManager>();
				sfx.clips = new[] { EngineHost.NewAudioClip("Creak", 0.2f), EngineHost.NewAudioClip("Thud", 3f) };

				oldProp = new GameObject("GateClosed");
				later = new GameObject("Crow");
				// The crow, the gate prop, the talk and the hot spot start inactive, so the checks
				// can see when each one is switched on.
				later.SetActive(false);
				prop = new GameObject("GateOpening");
				prop.SetActive(false);
				prop.AddComponent<tk2dSpriteAnimator>().DefaultClip = new tk2dSpriteAnimationClip { name = "GateOpen", fps = 1f, frameCount = 2 };
				var behaviours = prop.AddComponent<StartBehaviours>();
				behaviours.sfxManager = sounds;
				behaviours.playSoundOnEnable = true;
				behaviours.playAnimationOnEnable = true;
				behaviours.activateThings = true;
				behaviours.thingsToActivate = new[] { later };
				behaviours.thingsToActivateTimer = 1f;

				var talk = new GameObject("GateTalk");
				talk.SetActive(false);
				var holder = talk.AddComponent<CustomDialogueHolder>();
				holder.playOnActivate = true;
				holder.englishLine1 = "The gate opened!";
				holder.Line1Timer = 1.5f;
				holder.Line1DialogueNumber = 11;
				holder.englishLine2 = "By itself.";
				holder.Line2Timer = 1f;
				holder.Line2DialogueNumber = 12;
				holder.textDisplayBox = s.Subtitle.gameObject;
				holder.dialogueHolder = s.Voice.gameObject;
				// afterTalk is assigned inside the array initialiser, so the SetActive below acts
				// on that same object.
				holder.thingsToActivateAfter = new[] { afterTalk = new GameObject("GateHotSpot") };
				afterTalk.SetActive(false);

				// This trigger column spans x 55 to 65 and is crossed on the walk to x = 150.
				var zone = LevelScene.Thing("GateTrigger", "Untagged", new Vector3(60f, 0f, -5f), new Vector3(10f, 200f, 40f));
				zone.GetComponent<Collider>().isTrigger = true;
				var trigger = zone.AddComponent<TriggerObjectStateChange>();
				trigger.thingsToActivate = new[] { prop, talk };
				trigger.thingsToDeActivate = new[] { oldProp };
				trigger.SFX = sounds;
				trigger.noiseNumber = 1;
				trigger.noiseTimer = 0.5f;
				trigger.removeColliderAfterTriggered = true;
				trigger.removeAfterTriggered = true;
			});

			level.ClickAt(new Vector3(150f, 0f, 0f));
			Assert.True(level.RunUntil(() => prop.activeSelf));
			Assert.False(oldProp.activeSelf);
			Assert.Equal("GateOpen", prop.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
			Assert.False(later.activeSelf);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "The gate opened!", 1f));
			Assert.Same(level.Voice.clips[11], level.Voice.talk.clip);

			EngineHost.RunFor(1.5f);
			Assert.True(later.activeSelf);
			Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
			Assert.Equal("By itself.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[12], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty, 1.1f));
			Assert.True(afterTalk.activeSelf);
			// Even with the trigger removing itself, the walk carries on through to about the
			// clicked x = 150.
			Assert.InRange(level.Player.transform.position.x, 145f, 150f);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
