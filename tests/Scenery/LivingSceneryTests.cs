/*
 * Runs a staged set of ambient scenery behaviours through the engine host for about two seconds
 * and checks each one at fixed points in time. It covers a drifting cloud stopped by a tree, a
 * pulsing lamp and button, a randomised bird animation, a delayed splash, a rising shelf, and
 * Synovo's sprite depth over Twiggy. It then runs Merr's tool loop until he picks the tool up and
 * later drops it, plays a breakfast sound, and has Synovo speak one dialogue line and one
 * monologue line.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.Scenery.SceneryScene;

namespace Game.Tests.Scenery
{
	public class LivingSceneryTests : GameTest
	{
		private static tk2dSpriteAnimator Animation(string name, string clip)
		{
			var anim = new GameObject(name).AddComponent<tk2dSpriteAnimator>();
			// Ten frames at 10 fps makes a clip one second long.
			anim.DefaultClip = new tk2dSpriteAnimationClip { name = clip, fps = 10f, frameCount = 10 };
			return anim;
		}

		[Fact]
		public void TheSceneryDriftsGlowsPulsesAnimatesAndSpeaks()
		{
			var cloud = Add<Cloud>("Cloud", c => c.speed = 10f, "Cloud");
			cloud.gameObject.AddComponent<MeshRenderer>();
			// The cloud's solid box starts at the origin and meets the tree's trigger box at x 5
			// as it drifts.
			Box(cloud, Vector3.zero, 1f, false);
			Box(Add<CloudKiller>("Tree"), new Vector3(5f, 0f, 0f), 2f, true);
			var light = Add<LightUpAndDown>("Lamp", l => { l.gameObject.AddComponent<Light>(); l.max = 1f; l.speed = 2f; });
			// The animator starts disabled; the check at 462 expects the component to enable it
			// and pick a speed between 0.5 and 1.5.
			var bird = Add<AnimationRandomSpeed>("Bird", a => { a.gameObject.AddComponent<Animator>().enabled = false; a.random = true; a.minRange = 0.5f; a.maxRange = 1.5f; });
			var delayed = Add<DelayAnimationOnActivation>("SplashDelay", d => { d.myTimer = 0.5f; d.hideAnimationOnEnd = true; });
			delayed.gameObject.AddComponent<MeshRenderer>().enabled = false;
			delayed.gameObject.AddComponent<tk2dSpriteAnimator>().DefaultClip = new tk2dSpriteAnimationClip { name = "Splash", fps = 10f, frameCount = 10 };
			// The shelf must still be at the origin after the first 30 frames and raised to y 4 by
			// the end of the next second.
			var shelf = Add<ChangeObjectHeightAfterTimer>("Shelf", s => { s.timer = 1.5f; s.fromActivation = true; s.newPosition = new Vector3(0f, 4f, 0f); });
			var button = Add<IOSButtonAnimation>("IOSButton", b => b.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f));
			var sprite = new GameObject("SynovoSprite");
			// Synovo stands at x 50 over Twiggy's box, which sets the sprite's z to -1; moving him
			// to x 60 at 456 changes it to -1.5.
			var synovoOverTwiggy = Add<MoveSynovoSpriteUpAndDown>("Synovo", m => { m.myAnimation = sprite; m.transform.position = new Vector3(50f, 2f, 0f); });
			var twiggy = new GameObject("Twiggy");
			twiggy.tag = "Twiggy";
			Box(twiggy.transform, new Vector3(50f, 0f, 0f), 2f, false);

			var shrine = Add<ShrineSceneManager>("ShrineSceneManager");
			shrine.allMerrs = new List<GameObject> { new GameObject("MerrAtTheDoor") };
			var tool = new GameObject("ToolOnFloor");
			var working = Animation("MerrWorking", "WorkingLoop");
			var pickUp = Animation("MerrPickUpTool", "MerrPickUpTool");
			var dropping = Animation("MerrDroppingTool", "MerrDropTool");
			pickUp.gameObject.SetActive(false);
			dropping.gameObject.SetActive(false);
			Add<MerrWorkingLoopManager>("MerrLoop", m =>
			{
				m.toolOnFloor = tool;
				m.merrWorking = working.gameObject;
				m.merrPickUpTool = pickUp.gameObject;
				m.merrDroppingTool = dropping.gameObject;
				m.sfxHolder = new GameObject("SFX");
				m.sceneManager = shrine.gameObject;
			});
			// Starting the Merr loop deactivates the shrine's Merr at the door.
			Assert.False(shrine.allMerrs[0].activeSelf);

			// The first second: the lamp glows up and dims, the button swells and shrinks, the splash shows.
			float brightest = 0f;
			float biggest = 0f;
			// Peak values are kept because by frame 30 the lamp and button are already past their
			// peaks, as the checks at 448 and 450 require.
			for (int frame = 0; frame < 30; frame++)
			{
				EngineHost.RunFrame();
				brightest = Mathf.Max(brightest, light.GetComponent<Light>().intensity);
				biggest = Mathf.Max(biggest, button.transform.localScale.x);
			}
			Assert.True(brightest >= 1f);
			Assert.True(light.GetComponent<Light>().intensity < 0.5f);
			Assert.True(biggest > 0.55f);
			Assert.True(button.transform.localScale.x < biggest - 0.1f);
			Assert.True(delayed.GetComponent<Renderer>().enabled);
			Assert.Equal(Vector3.zero, shelf.transform.position);
			Assert.Equal(-1f, sprite.transform.position.z);

			// The next second: the cloud has passed the tree, the bird flaps, the splash is over, the shelf has risen.
			synovoOverTwiggy.transform.position = new Vector3(60f, 2f, 0f);
			EngineHost.RunFor(1f);
			// Once past the tree, the cloud is left at this exact local position with its renderer
			// and its own component disabled.
			Assert.Equal(new Vector3(34f, 3f, 5f), cloud.transform.localPosition);
			Assert.False(cloud.GetComponent<Renderer>().enabled);
			Assert.False(cloud.enabled);
			var birdAnimator = bird.GetComponent<Animator>();
			Assert.True(birdAnimator.enabled);
			Assert.InRange(birdAnimator.speed, 0.5f, 1.5f);
			Assert.False(delayed.GetComponent<Renderer>().enabled);
			Assert.Equal(new Vector3(0f, 4f, 0f), shelf.transform.position);
			Assert.Equal(-1.5f, sprite.transform.position.z);

			// Merr works, picks his tool up off the floor and later drops it.
			Assert.True(RunUntil(() => pickUp.gameObject.activeSelf, 20f));
			Assert.False(tool.activeSelf);
			Assert.False(working.gameObject.activeSelf);
			Assert.True(RunUntil(() => dropping.gameObject.activeSelf, 20f));
			Assert.False(tool.activeSelf);

			var breakfast = Add<BreakfastSoundEffects>("BreakfastSFX", b => b.source = b.gameObject.AddComponent<AudioSource>());
			breakfast.PlayClip(EngineHost.NewAudioClip("BowlBreak", 1f));
			Assert.True(breakfast.source.isPlaying);

			var dialogue = Add<tk2dTextMesh>("Dialogue");
			dialogue.gameObject.AddComponent<TextPositioner>().miniWorld = true;
			var monologue = Add<tk2dTextMesh>("Monologue");
			var background = Add<MeshRenderer>("MonologueBackground", r => r.enabled = false);
			var synovo = Add<SynovoDialogue>("SynovoDialogue", s => { s.dialogue = dialogue.gameObject; s.monologue = monologue.gameObject; s.monologueBackground = background.gameObject; });
			EngineHost.RunFrame();
			// Passing false sends the line to the dialogue text, and passing true sends it to the
			// monologue text and shows its background.
			synovo.Speak("Hello, Lily.", false);
			synovo.Speak("I have been sitting in this shed for a very, very long time.", true);
			Assert.Equal("Hello, Lily.", dialogue.text);
			Assert.Equal("I have been sitting in this shed for a very, very long time.", monologue.text);
			Assert.True(background.enabled);
			// For this monologue line, the background is stretched to an x scale of 21.
			Assert.Equal(21f, background.transform.localScale.x);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
