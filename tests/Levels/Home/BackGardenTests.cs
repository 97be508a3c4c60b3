/*
 * Builds the back garden level on top of LevelScene and HomeScene: the scene manager on the
 * camera, the pump in its states, the water jug, the stump, the jammed shed door with its level
 * loader, and the climb down to the shed area. Load applies lastLevel and the test's progress
 * flags inside the scene callback, after LevelScene.Load has made a fresh GameProgress and before
 * the first frame, so the manager starts with them. Each test then drives one step with clicks,
 * item uses and RunUntil waits, and checks the flags, positions, animations and objects the game
 * switches. Garden hands back the objects wired inside the callback so the tests can reach them.
 */
using System;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Home
{
	public class BackGardenTests : GameTest
	{
		/// <summary>
		/// The two arrival points, both at the player's depth of z = -5; the arrival theory expects
		/// Synovo at one or the other, depending on lastLevel.
		/// </summary>
		private static readonly Vector3 FromHouse = new Vector3(-120f, -40f, -5f);
		private static readonly Vector3 FromShed = new Vector3(120f, -40f, -5f);

		/// <summary>
		/// Filled inside the Load callback; its fields are valid only once LevelScene.Load has
		/// returned.
		/// </summary>
		private sealed class Garden
		{
			public LevelScene Level;
			public BackGardenSceneManager Manager;
			public Stump Stump;
			public ShedDoor Door;
			public BigWorldLevelLoader DoorLoader;
			public BackGardenTransition Transition;
			public ItemPickUp Jug, Pump;
			public PlaceWaterJug JugPlace;
		}

		/// <summary>
		/// setFlags runs after lastLevel is stored. addObjects runs last, once every garden object
		/// exists, so a test's objects can refer to them.
		/// </summary>
		private static Garden Load(string lastLevel, Action setFlags = null, Action<LevelScene> addObjects = null)
		{
			var garden = new Garden();
			garden.Level = LevelScene.Load("BackGarden", s =>
			{
				GameProgress.current.lastLevel = lastLevel;
				if (setFlags != null)
				{
					setFlags();
				}
				HomeScene.Prepare(s);
				s.Camera.AddComponent<tk2dParallaxCamera>();
				s.Camera.AddComponent<CameraFollow>();
				var sfx = HomeScene.Sfx().gameObject;

				// On the camera, it starts before Synovo, who then walks to where it put him.
				var manager = garden.Manager = s.Camera.AddComponent<BackGardenSceneManager>();
				manager.Synovo = s.Player;
				manager.gameData = s.GameDataObject;
				manager.inventoryManager = s.Inventory.gameObject;
				manager.fromHousePosition = FromHouse;
				manager.fromShedPosition = FromShed;
				// The arrival theory expects the house layer's sortingOrder to be 7 when Synovo
				// comes from the shed and 0 otherwise.
				manager.desiredLayer = 7;
				// The theory checks this camera's orthographicSize: 62 from the shed, 5 otherwise.
				manager.myCameras = new[] { new GameObject("ParallaxCamera").AddComponent<Camera>().gameObject };
				// LevelScene.Set walks up the base types and also writes private fields; a name
				// with no matching field makes info null, and SetValue then throws.
				foreach (var name in new[] { "machinePoweredNoise", "fromHouseScaler", "fromShedScaler", "houseClickSpot", "shedClickSpot",
					"PumpFinished", "waterJugHotSpot", "waterJugInputPopUp", "StumpHotSpot", "machine",
					"machineDescription", "movingMachineDescription", "Hammer", "HammerHotSpot", "shedDescription", "receiverDescription",
					"receiverWorkingDescription", "inputPopUpShedDoor", "pumpHandle", "pumpHandleStuck", "pumpHandleFinished",
					"inventoryClickFromHouse", "inventoryClickFromShed", "walkUpTrigger", "walkDownTrigger" })
				{
					LevelScene.Set(manager, name, HomeScene.Plain(name));
				}
				manager.PumpFinished.AddComponent<BoxCollider>();
				// These Animators start disabled; the flags test expects all three enabled when
				// the shed is powered.
				foreach (var name in new[] { "MachineParts", "RotatorBlades", "shedMachine" })
				{
					var animated = HomeScene.Plain(name, true);
					animated.AddComponent<Animator>().enabled = false;
					LevelScene.Set(manager, name, animated);
				}
				manager.layersToMove = new[] { HomeScene.Plain("HouseLayer", true) };
				manager.shedDoorAnimation = HomeScene.Clip("ShedDoorAnimation", "DoorOpen", true);
				// The door animator does not start on its own; the tests later expect its current
				// clip to be "DoorOpen" once the door is unlocked.
				manager.shedDoorAnimation.GetComponent<tk2dSpriteAnimator>().playAutomatically = false;
				manager.sprite_waterJug = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);

				// The pump in its states: waiting for a jug, ready to pump (it breaks, and a shard comes off), stuck.
				var pumpAt = new Vector3(40f, 60f, -10f);
				// The jug-less, stuck and pumpable pumps all stand at pumpAt, and the tests expect
				// only the one matching the flags to be active.
				manager.PumpNeedingWaterJug = HomeScene.Thing("PumpNeedingJug", "Pump", pumpAt, false, "Pump");
				garden.JugPlace = manager.PumpNeedingWaterJug.AddComponent<PlaceWaterJug>();
				garden.JugPlace.myPlayer = s.Player;
				garden.JugPlace.desiredPlayerLocation = new Vector3(40f, 30f, -5f);
				garden.JugPlace.sceneManager = s.Camera;
				manager.PumpBroken = HomeScene.Thing("PumpStuck", "Pump", pumpAt, false, "Pump");
				// The pump pickup shares JugPlace's walk spot. Per the tests, the shard it yields
				// sits in the inventory under the name "Water Pump".
				garden.Pump = HomeScene.PickUp(s, "Pump", "Pump", "Water Pump", pumpAt, garden.JugPlace.desiredPlayerLocation);
				garden.Pump.pumpBroken = manager.PumpBroken;
				garden.Pump.gameObject.SetActive(false);
				manager.PumpInteractToBreak = garden.Pump.gameObject;
				// The jug's item is "Water": taking it once the pump is fixed sets hasWater and
				// fills a "Water" slot.
				var jug = garden.Jug = HomeScene.PickUp(s, "WaterJug", "Untagged", "Water", new Vector3(70f, 60f, -10f), new Vector3(70f, 30f, -5f));
				jug.hoverSpot = HomeScene.Plain("JugHoverSpot");
				manager.waterJug = jug.gameObject;

				// The stump, with the poker stuck in it the pump's handle is knocked free.
				var stump = garden.Stump = HomeScene.Thing("Stump", "Stump", new Vector3(-40f, 40f, -10f), true, "Stump").AddComponent<Stump>();
				stump.player = s.Player;
				stump.desiredPos = new Vector3(-40f, 10f, -5f);
				stump.inventoryManager = s.Inventory.gameObject;
				stump.textDisplayBox = s.Subtitle.gameObject;
				stump.dialogueAudio = s.Voice.gameObject;
				stump.sfxManager = sfx;
				stump.englishLine1 = "Stuck fast.";
				stump.englishLine2 = "Water!";
				stump.Pump = manager.PumpBroken;
				stump.pumpFinished = manager.PumpFinished;
				stump.waterJug = jug.gameObject;
				stump.sprite_jugWithWater = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
				stump.JugPouring = HomeScene.Clip("JugPouring", "WaterJug");
				stump.stabAnimation = HomeScene.Clip("StabAnimation", "StabStump");
				stump.hitPumpAnimation = HomeScene.Clip("HitPumpAnimation", "PumpHit");
				stump.stumpSprite = HomeScene.Plain("StumpSprite", true);
				foreach (var name in new[] { "hoverSpot", "waterJugHotSpot", "shedDoorHotSpot", "HammerHotSpot", "ReceiverHotSpot",
					"ShedDescriptionHotSpot", "pumpHandleBeforeHit", "pumpHandleAfterHit", "pumpHandleAnimation", "pumpHotSpot", "jugInputPopUp",
					"pumpHitHotSpot", "myInputPopUp", "Hammer" })
				{
					LevelScene.Set(stump, name, HomeScene.Plain(name, true));
				}
				// The stump and the manager share the receiver and shed description objects, so
				// whichever sets them acts on the same objects.
				stump.Receiver = manager.receiverDescription;
				stump.ShedDescription = manager.shedDescription;
				manager.Stump = stump.gameObject;

				// The shed door, jammed until the shard pries it open; through it is the shed.
				var door = garden.Door = HomeScene.Thing("ShedDoor", "ShedDoor", new Vector3(150f, 60f, -10f), true, "Shed door").AddComponent<ShedDoor>();
				door.player = s.Player;
				door.desiredPosition = new Vector3(150f, 30f, -5f);
				door.desiredOpenDoorPosition = new Vector3(140f, 30f, -5f);
				door.textDisplayBox = s.Subtitle.gameObject;
				door.dialogueAudio = s.Voice.gameObject;
				door.sfxManager = sfx;
				door.englishLine1 = "It's jammed.";
				door.shedDoorAnimation = manager.shedDoorAnimation;
				door.shedDoorJammedAnimation = HomeScene.Clip("ShedDoorJammed", "ShedDoorJammed");
				door.synovoOpenDoorAnimation = HomeScene.Clip("SynovoOpenDoor", "OpenShedDoor");
				// The loader on the door starts locked. After the shard opens the door, both locks
				// are off, and the next click on the door loads ShedInterior through LoadingScene.
				var loader = garden.DoorLoader = door.gameObject.AddComponent<BigWorldLevelLoader>();
				loader.myPlayer = s.Player;
				loader.level = "ShedInterior";
				loader.locked = true;
				loader.desiredPlayerLocation = door.desiredPosition;
				loader.blackFade = HomeScene.Plain("BlackFade");
				loader.blackFade.AddComponent<BlacknessFade>();
				manager.ShedDoor = door.gameObject;
				stump.shedDoor = door.gameObject;

				// The way down the garden to the shed: its arrow, and the climb.
				var area = HomeScene.Thing("ShedArea", "ShedArea", new Vector3(-100f, -70f, -10f));
				area.AddComponent<MoveArea>().arrow = new Texture2D(8, 8) { name = "DownArrow" };
				var down = garden.Transition = area.AddComponent<BackGardenTransition>();
				down.myPlayer = s.Player;
				down.sceneManager = s.Camera;
				down.playingAsSynovo = true;
				down.desiredPlayerLocation = new Vector3(-100f, -50f, -5f);
				down.newPlayerPosition = FromShed;
				down.newPlayerScale = 0.5f;
				// The camera moves at 200 units a second toward (100, 0, -100); the climb test
				// waits until it gets exactly there.
				down.desiredCameraPosition = new Vector3(100f, 0f, -100f);
				down.camMoveSpeed = 200f;
				down.cams = new[] { s.Camera };
				// The climb test expects the orthographicSize to end at or below 62.
				down.desiredZoomIn = 62;
				down.zoomInSpeed = 40;
				down.animationLength = 2f;
				down.myAnimationToPlay = "ClimbDown";
				down.tkanimationToPlay = "ClimbDown";
				down.endIdleAnimation = "Idle_DownRight";
				// The nav speed drops from LevelScene's 60 to 25, which both the climb test and
				// the from-shed arrival expect.
				down.newSpeed = 25;
				// The climb test expects the house layer's sortingOrder to become 3.
				down.layerNumber = 3;
				down.transitionAnimation = HomeScene.Clip("ClimbDown", "ClimbDown", true);
				down.transitionAnimation.AddComponent<Animator>();
				// The climb animation's renderer starts off; during the climb it is on and the
				// player is hidden.
				down.transitionAnimation.GetComponent<Renderer>().enabled = false;
				down.oldScaler = manager.fromHouseScaler;
				down.newScaler = manager.fromShedScaler;
				down.houseRightLayer = manager.layersToMove[0];
				down.stump = stump.gameObject;
				down.stumpHotSpot = manager.StumpHotSpot;
				down.jug = jug.gameObject;
				down.jugHotSpot = manager.waterJugHotSpot;
				down.receiverDescription = manager.receiverDescription;
				down.receiverWorkingDescription = manager.receiverWorkingDescription;
				// The climb test expects this click spot to be active once the climb is done.
				down.otherClickSpot = HomeScene.Thing("HouseArea", "ShedArea", new Vector3(100f, 70f, -10f), false);
				down.thingsToActivate = new[] { manager.walkUpTrigger };
				down.thingsToDeActivate = new[] { manager.walkDownTrigger };
				stump.MoveArea = area;
				if (addObjects != null)
				{
					addObjects(s);
				}
			});
			return garden;
		}

		[Fact]
		public void ThePokerInTheStumpThenAHitOnTheStuckPumpFixesItAndTheJugFillsWithWater()
		{
			var garden = Load("ShedInterior", () =>
			{
				GameProgress.current.hasPoker = true;
				GameProgress.current.pumpHasWaterJug = true;
				GameProgress.current.pumpBroken = true;
			});
			var level = garden.Level;
			var stump = garden.Stump;
			Assert.True(garden.Manager.PumpBroken.activeSelf);
			Assert.True(garden.Manager.pumpHandleStuck.activeSelf);

			HomeScene.Use(level, "Poker", stump.gameObject);
			Assert.True(stump.usingPoker);
			// During the stab, the player stands at desiredPos but is hidden, the cursor is hidden
			// and the stump's collider is off, so it cannot be clicked again.
			Assert.True(level.RunUntil(() => garden.Stump.stabAnimation.activeSelf));
			Assert.Equal(stump.desiredPos, level.Player.transform.position);
			Assert.False(level.Player.activeSelf);
			Assert.True(level.Cursor.HideCursor);
			Assert.False(stump.GetComponent<Collider>().enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Stuck fast."));
			Assert.Same(level.Voice.clips[12], level.Voice.talk.clip);

			// Then the cursor is the poker and hammer, waiting for the hit.
			Assert.True(level.RunUntil(() => stump.waitingToHitSomething));
			Assert.Equal("PitchForkWoodHammer", level.Cursor.currentItem);
			Assert.False(level.Cursor.HideCursor);
			level.Click(garden.Manager.PumpBroken);
			Assert.True(stump.hitPumpAnimation.activeSelf);
			// Fixing the pump spends the poker: its flag and slot are gone, and the jug is
			// retagged "Jug" with its collider on.
			Assert.True(level.RunUntil(() => GameProgress.current.pumpFixed));
			Assert.True(GameProgress.current.usedPoker);
			Assert.False(GameProgress.current.hasPoker || GameProgress.current.pumpBroken);
			Assert.Null(HomeScene.SlotOf(level, "Poker"));
			Assert.Equal("Jug", garden.Jug.tag);
			Assert.True(garden.Jug.GetComponent<Collider>().enabled);
			Assert.Equal("Water!", level.Subtitle.text);
			// The sequence ends when the player shows again, input is no longer frozen and the
			// cursor is visible; only then do the sprite and the finished pump get checked.
			Assert.True(level.RunUntil(() => level.Player.activeSelf && !level.Walker.inputFrozen && !level.Cursor.HideCursor));
			Assert.Same(stump.sprite_jugWithWater, garden.Jug.GetComponent<SpriteRenderer>().sprite);
			Assert.True(garden.Manager.PumpFinished.activeSelf);
			Assert.True(garden.Door.gameObject.activeSelf);

			// The jug of water can be taken now.
			level.Click(garden.Jug.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.hasWater));
			Assert.NotNull(HomeScene.SlotOf(level, "Water"));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheEmptyJugGoesOnThePumpWhichBreaksWhenPumpedAndLeavesAShard()
		{
			// From the shed with only the empty jug, the pump waits for the jug and the pumpable
			// pump is hidden.
			var garden = Load("ShedInterior", () => GameProgress.current.hasEmptyJug = true);
			var level = garden.Level;
			var manager = garden.Manager;
			Assert.True(manager.PumpNeedingWaterJug.activeSelf);
			Assert.False(garden.Pump.gameObject.activeSelf);

			// Using the "Water Jug" sets pumpHasWaterJug, empties its slot, swaps in the pumpable
			// pump and the jug, and gives control back.
			HomeScene.Use(level, "Water Jug", manager.PumpNeedingWaterJug);
			Assert.True(level.RunUntil(() => GameProgress.current.pumpHasWaterJug));
			Assert.Equal(garden.JugPlace.desiredPlayerLocation, level.Player.transform.position);
			Assert.False(GameProgress.current.hasEmptyJug);
			Assert.Null(HomeScene.SlotOf(level, "Water Jug"));
			Assert.False(manager.PumpNeedingWaterJug.activeSelf);
			Assert.True(garden.Pump.gameObject.activeSelf && manager.waterJug.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor || level.Walker.inputFrozen);

			// Pumping breaks the pump and adds the shard, with the stuck pump active and
			// clickable.
			level.Click(garden.Pump.gameObject);
			Assert.True(level.RunUntil(() => GameProgress.current.pumpBroken));
			Assert.True(GameProgress.current.hasShard);
			Assert.NotNull(HomeScene.SlotOf(level, "Water Pump"));
			Assert.True(manager.PumpBroken.activeSelf);
			Assert.True(manager.PumpBroken.GetComponent<Collider>().enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void TheShedDoorIsJammedUntilTheShardPriesItOpenThenItLeadsIntoTheShed()
		{
			// Coming from the house with the shard, but not yet using it.
			var garden = Load("House", () => GameProgress.current.hasShard = true);
			var level = garden.Level;
			var door = garden.Door;

			// A plain click on the door plays the jammed animation at desiredPosition, and the
			// unlock flag stays false.
			level.Click(door.gameObject);
			Assert.True(level.RunUntil(() => door.shedDoorJammedAnimation.activeSelf));
			Assert.Equal(door.desiredPosition, level.Player.transform.position);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "It's jammed."));
			Assert.Same(level.Voice.clips[4], level.Voice.talk.clip);
			Assert.True(level.Player.activeSelf);
			// Waits until the jammed sequence has ended, with the subtitle cleared, clicks back on
			// and the cursor shown, before the shard is picked.
			Assert.True(level.RunUntil(() => level.Subtitle.text == string.Empty && level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.False(GameProgress.current.shedDoorUnLocked);

			// With the shard held, the click marks usedShard, plays the opening animation at
			// desiredOpenDoorPosition, unlocks the flag and spends the shard.
			level.ClickSlot("Water Pump");
			level.Click(door.gameObject);
			Assert.True(door.usedShard);
			Assert.True(level.RunUntil(() => door.synovoOpenDoorAnimation.activeSelf));
			Assert.Equal(door.desiredOpenDoorPosition, level.Player.transform.position);
			Assert.True(GameProgress.current.shedDoorUnLocked);
			Assert.False(GameProgress.current.hasShard);
			Assert.Null(HomeScene.SlotOf(level, "Water Pump"));
			Assert.True(level.RunUntil(() => level.Player.activeSelf && !door.locked && !garden.DoorLoader.locked && !level.Cursor.HideCursor));
			// usedShard goes back to false once the sequence ends, and the door is left on its
			// "DoorOpen" clip.
			Assert.True(level.RunUntil(() => !door.usedShard));
			Assert.Equal("DoorOpen", door.shedDoorAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

			// The third click goes through the now unlocked loader: the active scene becomes
			// LoadingScene, with ShedInterior to load and BackGarden as the last level.
			level.Click(door.gameObject);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("ShedInterior", GameProgress.current.LevelToLoad);
			Assert.Equal("BackGarden", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ClimbingDownTheGardenTakesSynovoToTheShedArea()
		{
			var garden = Load("House");
			var level = garden.Level;
			var down = garden.Transition;

			// One frame of hovering is enough for the arrow to become the cursor.
			level.PointAt(down.gameObject);
			EngineHost.RunFrame();
			Assert.Same(down.GetComponent<MoveArea>().arrow, level.Cursor.currentCursor);

			level.Click(down.gameObject);
			// While the climb plays, Synovo is hidden, clicks are off and the cursor is hidden
			// until he reappears at FromShed.
			Assert.True(level.RunUntil(() => !level.Player.activeSelf));
			Assert.Equal("ClimbDown", down.transitionAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(down.transitionAnimation.GetComponent<Renderer>().enabled);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.Equal(FromShed, level.Player.transform.position);
			Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), level.Player.transform.localScale);
			Assert.True(garden.Manager.fromShedScaler.activeSelf);
			Assert.False(garden.Manager.fromHouseScaler.activeSelf);
			Assert.Equal(3, garden.Manager.layersToMove[0].GetComponent<SpriteRenderer>().sortingOrder);
			// Control returns only after the scale, scaler and layer changes. The area's own
			// collider is then off, and the way back up is active.
			Assert.True(level.RunUntil(() => level.Clicks.enabled && !level.Cursor.HideCursor));
			Assert.Equal(25f, level.Nav.speed);
			Assert.False(down.GetComponent<Collider>().enabled);
			Assert.True(down.otherClickSpot.activeSelf);
			Assert.True(garden.Manager.walkUpTrigger.activeSelf);
			Assert.True(garden.Manager.receiverDescription.activeSelf);
			Assert.True(garden.Stump.GetComponent<Collider>().enabled);
			Assert.True(level.RunUntil(() => level.Camera.transform.position == down.desiredCameraPosition));
			Assert.True(level.Camera.GetComponent<Camera>().orthographicSize <= 62f);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Theory]
		[InlineData("", false)]
		[InlineData("BackGarden", false)]
		[InlineData("House", false)]
		[InlineData("ShedInterior", true)]
		public void SynovoArrivesByTheHouseOrByTheShedAndIsFree(string lastLevel, bool fromShed)
		{
			var garden = Load(lastLevel);
			var level = garden.Level;
			var manager = garden.Manager;
			// A second of game time lets Synovo reach the arrival point the manager chose.
			EngineHost.RunFor(1f);

			Assert.Equal(fromShed ? FromShed : FromHouse, level.Player.transform.position);
			Assert.Equal(fromShed, manager.fromShedScaler.activeSelf);
			Assert.Equal(!fromShed, manager.fromHouseScaler.activeSelf);
			Assert.Same(fromShed ? manager.inventoryClickFromShed : manager.inventoryClickFromHouse, level.Inventory.ClickSpot);
			Assert.Equal(lastLevel == "House", manager.shedClickSpot.activeSelf);
			Assert.Equal(lastLevel != "", manager.walkDownTrigger.activeSelf != fromShed);
			// Synovo walks at 25 when he arrives from the shed, and at LevelScene's 60 otherwise.
			Assert.Equal(fromShed ? 25f : 60f, level.Nav.speed);
			Assert.Equal(fromShed, manager.ShedDoor.activeSelf && manager.receiverDescription.activeSelf);
			Assert.Equal(fromShed ? 62f : 5f, manager.myCameras[0].GetComponent<Camera>().orthographicSize);
			Assert.Equal(fromShed ? 7 : 0, manager.layersToMove[0].GetComponent<SpriteRenderer>().sortingOrder);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Walker.frozen || level.Walker.inputFrozen || level.Cursor.HideCursor);
			Assert.Empty(EngineHost.Exceptions);
		}

		/// <summary>
		/// Only flags are set here, with no clicks, so every assertion checks the garden state the
		/// manager sets up at the start.
		/// </summary>
		[Fact]
		public void TheGardenShowsWhatTheFlagsSay()
		{
			var garden = Load("ShedInterior", () =>
			{
				GameProgress.current.shedPowered = true;
				GameProgress.current.shedDoorUnLocked = true;
				GameProgress.current.usedPoker = true;
				GameProgress.current.pumpHasWaterJug = true;
				GameProgress.current.pumpFixed = true;
			});
			var manager = garden.Manager;

			Assert.True(manager.MachineParts.GetComponent<Animator>().enabled);
			Assert.True(manager.RotatorBlades.GetComponent<Animator>().enabled);
			Assert.True(manager.shedMachine.GetComponent<Animator>().enabled);
			Assert.True(manager.movingMachineDescription.activeSelf);
			Assert.False(manager.machineDescription.activeSelf);
			Assert.True(manager.machinePoweredNoise.activeSelf);
			Assert.True(manager.receiverWorkingDescription.activeSelf);
			Assert.Equal("DoorOpen", manager.shedDoorAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.True(manager.inputPopUpShedDoor.activeSelf);
			Assert.False(manager.Stump.activeSelf);
			Assert.True(manager.pumpHandleFinished.activeSelf);
			Assert.False(manager.pumpHandle.activeSelf);
			Assert.True(manager.PumpFinished.activeSelf);
			Assert.False(manager.PumpNeedingWaterJug.activeSelf || manager.PumpBroken.activeSelf || manager.PumpInteractToBreak.activeSelf);
			Assert.Equal("Jug", manager.waterJug.tag);
			Assert.True(manager.waterJug.GetComponent<Collider>().enabled);
			Assert.True(manager.waterJugHotSpot.activeSelf && manager.waterJugInputPopUp.activeSelf);
			Assert.Same(manager.sprite_waterJug, manager.waterJug.GetComponent<SpriteRenderer>().sprite);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void WalkingIntoAnAreasEdgeMovesSynovoAndTheCameraOnAndChangesHowHeScales()
		{
			MovePlayerAndCamera edge = null;
			RealTimeScaling scaler = null;
			var garden = Load("House", null, s =>
			{
				// A trigger band 10 wide at x = -40 and 200 tall. Walking from FromHouse (x =
				// -120) to a click at x = 0 crosses it.
				var go = LevelScene.Thing("AreaEdge", "Untagged", new Vector3(-40f, -40f, -5f), new Vector3(10f, 200f, 10f));
				go.GetComponent<Collider>().isTrigger = true;
				edge = go.AddComponent<MovePlayerAndCamera>();
				edge.newCameraPos = new Vector3(100f, 0f, -100f);
				edge.newPlayerPos = new Vector3(60f, -40f, -5f);
				edge.changeCameraSize = true;
				edge.desiredCameraSize = 80f;
				edge.allCameras = new[] { s.Camera };
				edge.changeScale = true;
				edge.newMin = 0.4f;
				edge.newMax = 0.8f;
				edge.newHighestWalkSpot = 10f;
				edge.newScaleRate = 0.01f;
				scaler = new GameObject("Scaler").AddComponent<RealTimeScaling>();
				scaler.player = s.Player;
				edge.Scaler = scaler.gameObject;
				edge.changeInventoryClickArea = true;
				edge.newClickArea = HomeScene.Plain("NewClickArea");
				edge.inventoryManager = s.Inventory.gameObject;
			});
			var level = garden.Level;

			// The click lands on the ground's face at z = 0, at the player's height.
			level.ClickAt(new Vector3(0f, -40f, 0f));
			Assert.True(level.RunUntil(() => level.Camera.transform.position == edge.newCameraPos));
			Assert.Equal(80f, level.Camera.GetComponent<Camera>().orthographicSize);
			// The player ends within 5 units of newPlayerPos.x (60), with his walk target set to
			// newPlayerPos.
			Assert.InRange(level.Player.transform.position.x, 55f, 65f);
			Assert.Equal(edge.newPlayerPos, level.Walker.endDestination);
			Assert.Equal(0.8f, scaler.maxSize);
			Assert.Equal(10f, scaler.HighestWalkSpot);
			Assert.Same(edge.newClickArea, level.Inventory.ClickSpot);
			// The scaler needs one more frame before the player's scale falls within the new
			// 0.4..0.8 range.
			EngineHost.RunFrame();
			Assert.InRange(level.Player.transform.localScale.y, 0.4f, 0.8f);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
