/*
 * Tests the swamp bridge puzzle: the opening cutscene, lamps that switch bridges and the exit, the
 * lake monster's tentacles, and the EnemyFloater states. The first four tests build the level
 * through LabScene.Load and drive it with clicks on a LevelScene. The floater tests skip the scene
 * and run bare GameObjects frame by frame through EngineHost. Lamp and Floater are shared
 * builders, and the private RunUntil caps each wait at 300 frames for tests that have no
 * LevelScene.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class SwampTests : GameTest
	{
		/// <summary>
		/// The player is hidden and the camera size set to 30 before the manager runs, so the test
		/// can watch the manager reveal Synovo and zoom out; by the fourth line the size sits
		/// between 33 and 33.1. Once he is active, the subtitle is clear, the look-around object is
		/// hidden, and clicks and cursor are back. A click at x -60 then walks him to a stop within
		/// 5 units of that point.
		/// </summary>
		[Fact]
		public void TheSwampOpensWithSynovoLookingAroundSayingHisLinesAsTheCameraZoomsOutThenHeIsGivenControl()
		{
			SwampBridgePuzzleSceneManager swamp = null;
			var level = LabScene.Load("SwampBridgePuzzle", s =>
			{
				s.Camera.GetComponent<Camera>().orthographicSize = 30f;
				s.Player.SetActive(false);
				swamp = new GameObject("SwampBridgePuzzleSceneManager").AddComponent<SwampBridgePuzzleSceneManager>();
				swamp.player = s.Player;
				swamp.dialogueHolder = s.Voice.gameObject;
				swamp.textDisplayBox = s.Subtitle.gameObject;
				swamp.englishLine1 = "A swamp.";
				swamp.englishLine2 = "Lamps.";
				swamp.englishLine3 = "Bridges.";
				swamp.englishLine4 = "Hmm.";
				LabScene.Wired<SwampBridgePuzzleSceneManager>(swamp.gameObject);
			});
			Assert.True(level.Cursor.HideCursor);
			Assert.True(swamp.synovoLookAround.activeSelf);

			Assert.True(level.RunUntil(() => level.Subtitle.text == "A swamp."));
			Assert.Same(level.Voice.clips[0], level.Voice.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Hmm."));
			Assert.InRange(level.Camera.GetComponent<Camera>().orthographicSize, 33f, 33.1f);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(swamp.synovoLookAround.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);

			level.ClickAt(new Vector3(-60f, 0f, 0f));
			Assert.True(level.RunUntil(() => level.Walker.idle));
			// A range is used because the walker stops near the clicked point, not exactly on it.
			Assert.InRange(level.Player.transform.position.x, -60f, -55f);
			Assert.Empty(EngineHost.Exceptions);
		}

		// A swamp lamp (tag "Lamp"): Synovo walks over and taps it, and it switches its bridges and jump triggers.
		private static Lamp Lamp(LevelScene s, string name, float x, string tap)
		{
			// The lamp sits at height 40 and Synovo's spot is straight below it at height 20, on
			// the same x.
			var go = LevelScene.Thing(name, "Lamp", new Vector3(x, 40f, -5f), new Vector3(20f, 20f, 10f));
			go.AddComponent<Sentence>();
			var lamp = go.AddComponent<Lamp>();
			lamp.myPlayer = s.Player;
			lamp.desiredPlayerLocation = new Vector3(x, 20f, -5f);
			lamp.InteractionAnimationToPlay = "OrbTap";
			lamp.textDisplayBox = s.Subtitle.gameObject;
			lamp.dialogueHolder = s.Voice.gameObject;
			lamp.myAnimation = new GameObject(name + "Bulb");
			lamp.myAnimation.AddComponent<Animator>();
			lamp.objectToAnimate = new GameObject(name + "Tap");
			// The tap clip runs 2 seconds on its own object, which stays hidden until the lamp is
			// used; the tests wait on its activeSelf to know the tap has begun.
			LabScene.Animation(lamp.objectToAnimate, tap, 2f);
			lamp.objectToAnimate.SetActive(false);
			LabScene.Sounds(lamp.SFX = new GameObject(name + "SFX"));
			lamp.CameraShaker = s.Camera;
			s.Camera.AddComponent<CustomCameraShake>();
			lamp.inputPopUp = new GameObject(name + "InputPopUp");
			lamp.inputPopUp.AddComponent<InputPopUp>();
			// The popup starts hidden; the broken-lamp test later reads its typeOfObject.
			lamp.inputPopUp.SetActive(false);
			return lamp;
		}

		/// <summary>
		/// The first tap on an exit lamp hides the player during the tap, starts the bulb animation
		/// and sound, and turns off the bridge's NavMeshObstacle. It raises and shows the bridge
		/// picture, hides the jump trigger, and opens the exit: barrier off, exit collider and
		/// popup on, door Open bool set. The line is spoken with voice clip 2, the lamp's
		/// noiseNumber. A second tap after control returns reverses each of these switches.
		/// </summary>
		[Fact]
		public void TappingTheExitLampSwitchesTheBridgesAndJumpTriggersAndOpensTheWayOutThenShutsItAgain()
		{
			Lamp lamp = null;
			GameObject bridge = null, jump = null;
			SwampBridge picture = null;
			var level = LabScene.Load("SwampBridgePuzzle", s =>
			{
				lamp = Lamp(s, "ExitLamp", 100f, "OrbTap");
				bridge = new GameObject("Bridge");
				bridge.AddComponent<NavMeshObstacle>();
				lamp.myBridges = new[] { bridge };
				picture = new GameObject("BridgePicture").AddComponent<SwampBridge>();
				// The picture's renderer starts off, so its being enabled later shows that the
				// lamp turned it on.
				picture.gameObject.AddComponent<MeshRenderer>().enabled = false;
				lamp.bridgeImages = new[] { picture.gameObject };
				lamp.jumpTriggers = new[] { jump = new GameObject("JumpTrigger") };
				lamp.exitLamp = true;
				lamp.englishLine1 = "The gate's open!";
				lamp.noiseNumber = 2;
				lamp.exitBarrier = new GameObject("ExitBarrier");
				lamp.exit = LevelScene.Thing("Exit", "Exit", new Vector3(150f, 0f, -5f), new Vector3(20f, 20f, 10f));
				// The exit collider starts disabled, so its being enabled proves the lamp opened
				// the exit.
				lamp.exit.GetComponent<Collider>().enabled = false;
				lamp.exitPopUp = new GameObject("ExitPopUp");
				lamp.exitPopUp.SetActive(false);
				lamp.doorAnimation = new GameObject("ExitDoor");
				lamp.doorAnimation.AddComponent<Animator>();
			});

			level.Click(lamp.gameObject);
			Assert.True(level.RunUntil(() => lamp.objectToAnimate.activeSelf));
			Assert.False(level.Player.activeSelf);
			Assert.Equal(lamp.desiredPlayerLocation, level.Player.transform.position);
			Assert.True(level.Cursor.HideCursor);
			Assert.True(level.RunUntil(() => lamp.myAnimation.GetComponent<Animator>().currentState == "SwampBulbTap"));
			Assert.True(lamp.SFX.GetComponent<AudioSource>().isPlaying);
			Assert.False(bridge.GetComponent<NavMeshObstacle>().enabled);
			Assert.True(picture.raised);
			Assert.True(picture.GetComponent<Renderer>().enabled);
			Assert.False(jump.activeSelf);
			Assert.False(lamp.exitBarrier.activeSelf);
			Assert.True(lamp.exit.GetComponent<Collider>().enabled);
			Assert.True(lamp.exitPopUp.activeSelf);
			Assert.True(lamp.doorAnimation.GetComponent<Animator>().GetBool("Open"));
			Assert.Equal("The gate's open!", level.Subtitle.text);
			Assert.Same(level.Voice.clips[2], level.Voice.talk.clip);

			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(lamp.objectToAnimate.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty));

			level.Click(lamp.gameObject);
			Assert.True(level.RunUntil(() => lamp.exitBarrier.activeSelf));
			Assert.True(bridge.GetComponent<NavMeshObstacle>().enabled);
			Assert.False(picture.raised);
			Assert.True(jump.activeSelf);
			Assert.False(lamp.exit.GetComponent<Collider>().enabled);
			Assert.False(lamp.exitPopUp.activeSelf);
			Assert.False(lamp.doorAnimation.GetComponent<Animator>().GetBool("Open"));
			Assert.True(level.RunUntil(() => level.Clicks.enabled));
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// A lamp with lilySpeak and breakAfter plays voice clip 0. About 1.6 seconds later the
		/// lamp sprite is gone, the smash clip plays, and the lizard swaps from idle to losing an
		/// eye. At that point the bridge obstacle is still on, and it turns off only later. After
		/// control returns the lamp is a plain talking object: tag Sentence, Lamp component
		/// disabled, cursor text Broken Lamp, popup type Sentence.
		/// </summary>
		[Fact]
		public void LilysLampSmashesAfterHerLineAndLeavesABrokenLampThatOnlyTalks()
		{
			Lamp lamp = null;
			GameObject bridge = null;
			var level = LabScene.Load("SwampBridgePuzzle", s =>
			{
				lamp = Lamp(s, "LilyLamp", -100f, "OrbTapB");
				lamp.lilySpeak = true;
				lamp.breakAfter = true;
				// The camera target is the camera's current position, so the 1-second camera move
				// ends where it started.
				lamp.desiredCameraPosition = s.Camera.transform.position;
				lamp.cameraMoveLength = 1f;
				bridge = new GameObject("Bridge");
				bridge.AddComponent<NavMeshObstacle>();
				lamp.myBridges = new[] { bridge };
				lamp.lampSmashAnimation = new GameObject("LampSmash");
				LabScene.Animation(lamp.lampSmashAnimation, "LampSmash");
				lamp.lampSprite = new GameObject("LampSprite");
				lamp.lizardIdle = new GameObject("LizardIdle");
				lamp.lizardLoseEye = new GameObject("LizardLoseEye");
				lamp.lizardLoseEye.SetActive(false);
				lamp.objectToAnimate.GetComponent<tk2dSpriteAnimator>().DefaultClip.frameCount = 100;
			});

			level.Click(lamp.gameObject);
			Assert.True(level.RunUntil(() => lamp.objectToAnimate.activeSelf));
			Assert.True(level.RunUntil(() => level.Voice.talk.clip == level.Voice.clips[0]));
			Assert.True(lamp.lampSprite.activeSelf);
			EngineHost.RunFor(1.6f);
			Assert.False(lamp.lampSprite.activeSelf);
			Assert.Equal("LampSmash", lamp.lampSmashAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.False(lamp.lizardIdle.activeSelf);
			Assert.True(lamp.lizardLoseEye.activeSelf);
			Assert.True(bridge.GetComponent<NavMeshObstacle>().enabled);
			Assert.True(level.RunUntil(() => !bridge.GetComponent<NavMeshObstacle>().enabled));

			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.True(level.Clicks.enabled);
			Assert.Equal("Sentence", lamp.tag);
			Assert.False(lamp.enabled);
			Assert.Equal("Broken Lamp", lamp.GetComponent<Sentence>().cursorString);
			Assert.Equal("Sentence", lamp.inputPopUp.GetComponent<InputPopUp>().typeOfObject);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// An empty-handed click only speaks the tentacle's Sentence line and counts no hit. Each
		/// sword click adds one hit and plays the monster sound. When hits reach hitsToDriveOff, 2
		/// here, drivenOff is set and the tentacle is hidden.
		/// </summary>
		[Fact]
		public void TheSwordDrivesTheLakeMonsterOffAfterItsHitsWhileAnEmptyHandOnlyTalks()
		{
			Tentacle tentacle = null;
			LakeMonsterManager monster = null;
			var level = LabScene.Load("SwampBridgePuzzle", s =>
			{
				monster = new GameObject("LakeMonster").AddComponent<LakeMonsterManager>();
				monster.hitsToDriveOff = 2;
				var go = LevelScene.Thing("Tentacle", "Tentacle", new Vector3(80f, 60f, -5f), new Vector3(20f, 80f, 10f));
				var sentence = go.AddComponent<Sentence>();
				sentence.englishLine1 = "It's slimy.";
				sentence.line1Timer = 1f;
				sentence.textDisplayBox = s.Subtitle.gameObject;
				tentacle = go.AddComponent<Tentacle>();
				tentacle.Monster = monster.gameObject;
				monster.tentacles = new[] { go };
				LabScene.Sounds(monster.sfxHolder = new GameObject("MonsterSFX"));
			});

			// Synovo walks to where the tentacle is clicked empty-handed: the sword strikes it lower down, clear of him.
			level.ClickAt(new Vector3(80f, 95f, -5f));
			Assert.Equal("It's slimy.", level.Subtitle.text);
			Assert.Equal(0, monster.hits);

			// The pause outlasts the line's 1-second timer before the first sword click.
			EngineHost.RunFor(1.5f);
			LabScene.Hold(level, "Sword");
			level.ClickAt(new Vector3(80f, 25f, -5f));
			Assert.Equal(1, monster.hits);
			Assert.True(tentacle.gameObject.activeSelf);
			Assert.True(monster.sfxHolder.GetComponent<AudioSource>().isPlaying);
			EngineHost.RunFor(1f);
			// The sword is held again before each strike, so the test does not depend on it
			// staying in hand after a hit.
			LabScene.Hold(level, "Sword");
			level.ClickAt(new Vector3(80f, 25f, -5f));
			Assert.Equal(2, monster.hits);
			Assert.True(monster.drivenOff);
			Assert.False(tentacle.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		// A floater over the swamp, between -10 and 10 each way, with Synovo and Twiggy far off.
		private static EnemyFloater Floater(string name, GameObject player, GameObject twiggy)
		{
			var go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			var floater = go.AddComponent<EnemyFloater>();
			// myAnim is the floater's own object, which gets the Fly_Right clip that the later
			// StartsWith check reads.
			floater.myAnim = go;
			LabScene.Animation(go, "Fly_Right");
			floater.leftXRestriction = -10;
			floater.rightXRestriction = 10;
			floater.downYRestriction = -10;
			floater.upYRestriction = 10;
			floater.passiveSpeed = 2;
			floater.chaseSpeed = 4;
			floater.attackSpeed = 3;
			floater.thePlayer = player;
			floater.twiggy = twiggy;
			return floater;
		}

		/// <summary>
		/// For 300 frames, with Synovo 50 units away, the floater stays passive inside its -10 to
		/// 10 box, checked every frame with 0.2 of slack, and plays a Fly_ clip. Placing Synovo 7
		/// units away switches it to chasing within one frame. It closes in before preparing an
		/// attack, then dashes, cools down and chases again. Each RunUntil wait has its own
		/// 300-frame cap.
		/// </summary>
		[Fact]
		public void AFloaterWandersInItsAreaUntilThePlayerComesNearThenChasesDashesAtHimAndCoolsDown()
		{
			// Twiggy is placed 50 units to the other side, so neither target starts close to the
			// floater.
			var player = new GameObject("Synovo");
			player.transform.position = new Vector3(50f, 0f, -1f);
			var twiggy = new GameObject("Twiggy");
			twiggy.transform.position = new Vector3(-50f, 0f, -1f);
			var floater = Floater("Floater", player, twiggy);

			for (int i = 0; i < 300; i++)
			{
				EngineHost.RunFrame();
				Assert.InRange(floater.transform.position.x, -10.2f, 10.2f);
				Assert.InRange(floater.transform.position.y, -10.2f, 10.2f);
			}
			Assert.True(floater.passive);
			Assert.StartsWith("Fly_", floater.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

			// The offset is taken from wherever the floater's wandering left it, so the distance
			// is always 7.
			player.transform.position = floater.transform.position + new Vector3(7f, 0f, 0f);
			EngineHost.RunFrame();
			Assert.True(floater.chasing);
			Assert.False(floater.passive);
			float start = Vector3.Distance(floater.transform.position, player.transform.position);
			Assert.True(RunUntil(() => floater.prepareAttack));
			Assert.True(Vector3.Distance(floater.transform.position, player.transform.position) < start);
			Assert.True(RunUntil(() => floater.attacking));
			Assert.True(RunUntil(() => floater.coolingDown));
			Assert.True(RunUntil(() => floater.chasing));
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// BlownUp and ShrunkDown each kill a floater and send it to within 0.5 of (100, 100),
		/// scaled to at least 3 or at most 0.3. Calling AttractorPlant twice with the same plant
		/// puts the floater in the plant's birrels once, leaving slot 1 null, and draws it to
		/// within 2 units of the plant.
		/// </summary>
		[Fact]
		public void ABlownUpOrShrunkDownFloaterDiesAndAPlantHoldsEachFloaterItDrawsOnce()
		{
			var player = new GameObject("Synovo");
			player.transform.position = new Vector3(50f, 0f, -1f);
			var twiggy = new GameObject("Twiggy");
			var blown = Floater("Blown", player, twiggy);
			var shrunk = Floater("Shrunk", player, twiggy);
			var drawn = Floater("Drawn", player, twiggy);
			var plant = new GameObject("AttractorPlant").AddComponent<GuntletQualityGiver>();
			plant.transform.position = new Vector3(5f, 5f, -1f);
			// One frame runs first, so every component has had a frame before its state is changed
			// by direct calls.
			EngineHost.RunFrame();

			blown.BlownUp();
			shrunk.ShrunkDown();
			drawn.AttractorPlant(plant.transform.position, plant.gameObject);
			drawn.AttractorPlant(plant.transform.position, plant.gameObject);
			Assert.Same(drawn.gameObject, plant.birrels[0]);
			Assert.Null(plant.birrels[1]);

			Assert.True(RunUntil(() => blown.dead && shrunk.dead && drawn.arrivedAtPlant));
			Assert.True(blown.transform.localScale.x >= 3f);
			Assert.True(shrunk.transform.localScale.x <= 0.3f);
			var blownTo = blown.transform.position;
			Assert.InRange(Vector2.Distance(blownTo, new Vector2(100f, 100f)), 0f, 0.5f);
			Assert.InRange(Vector2.Distance(shrunk.transform.position, new Vector2(100f, 100f)), 0f, 0.5f);
			Assert.InRange(Vector2.Distance(drawn.transform.position, plant.transform.position), 0f, 2f);

			// Dead floaters and one held by the plant go nowhere, even with the player beside them.
			player.transform.position = drawn.transform.position;
			EngineHost.RunFor(1f);
			// The dead floater's position is compared exactly: it has not moved at all in that
			// second.
			Assert.Equal(blownTo, blown.transform.position);
			Assert.False(drawn.chasing);
			// Once released, with the player on top of it, the floater leaves passive and is
			// preparing an attack within one frame.
			drawn.ReleasedFromPlant();
			EngineHost.RunFrame();
			Assert.False(drawn.passive);
			Assert.True(drawn.prepareAttack);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Runs at most 300 frames, checking done before each one, and returns done's final value.
		/// A condition that is already true costs no frames, and a wait that never succeeds gives
		/// false to the assert instead of looping forever.
		/// </summary>
		private static bool RunUntil(System.Func<bool> done)
		{
			for (int frame = 0; frame < 300 && !done(); frame++)
			{
				EngineHost.RunFrame();
			}
			return done();
		}
	}
}
