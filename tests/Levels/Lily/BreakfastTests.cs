/*
 * Drives Lily's breakfast puzzle through a scene built in code. Breakfast loads HouseBreakfast and
 * wires a LilyBreakfast component to animation objects, hot spots and clickable objects. Each test
 * then clicks through the puzzle and checks subtitles, voice clips, GameProgress flags and
 * achievements. The helpers share the _b, _talk and clickable fields that the load fills, so
 * Breakfast must run before Ready, Paw or KickAndLook. One test follows the whole solution, one
 * the remarks before the table is kicked, and one the failures and a second distraction
 * afterwards.
 */
using System;
using Game.Tests.Level;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lily
{
	public class BreakfastTests : GameTest
	{
		/// <summary>
		/// Camera position for the main kitchen view; tests compare the camera with it to tell when
		/// a close-up or climb has ended.
		/// </summary>
		private static readonly Vector3 Kitchen = new Vector3(104f, 80f, -31f);

		/// <summary>
		/// Filled by Breakfast on every load and read by the helpers and the tests.
		/// </summary>
		private LilyBreakfast _b;
		private DialogueAudio _talk;
		private GameObject _table, _cupboard, _dougalClick, _door, _oats, _pot, _tableOats, _tableBowl, _tableWater;

		/// <summary>
		/// Builds a tagged object at z -5 whose Sentence cursor text is its name; tests later
		/// switch its Collider on and off.
		/// </summary>
		private static GameObject Clickable(string name, string tag, float x, float y)
		{
			var go = LevelScene.Thing(name, tag, new Vector3(x, y, -5f), new Vector3(24f, 24f, 10f));
			go.AddComponent<Sentence>().englishCursorString = name;
			return go;
		}

		/// <summary>
		/// An active object carrying a MeshRenderer, used for each of the depth masks.
		/// </summary>
		private static GameObject Shown(string name)
		{
			var go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			return go;
		}

		/// <summary>
		/// Shorthand for LilyScene.Animation, with a one-second default length.
		/// </summary>
		private static GameObject Anim(string name, string clip, float seconds = 1f)
		{
			return LilyScene.Animation(name, clip, seconds);
		}

		// Lily's kitchen in the morning: Lily at the table and Dougal on the floor are still figures whose pieces of
		// animation come and go; the table, the cupboard, Dougal, the door, the oats and the pot are what she clicks.
		private LevelScene Breakfast()
		{
			// The setup fills every field LilyBreakfast reads; the first test finds the opening
			// line already showing as soon as the load returns.
			return LilyScene.Load("HouseBreakfast", s =>
			{
				// Registers both achievements so LevelScene.Unlocked can report them by name.
				s.Achievements(new SteamAchievement("MadeBreakfast", 9), new SteamAchievement("DistractDougalAchievement", 21));
				s.Camera.transform.position = Kitchen;
				_talk = s.Camera.AddComponent<DialogueAudio>();
				_talk.talk = s.Camera.AddComponent<AudioSource>();
				_talk.clips = s.Voice.clips;
				s.Camera.AddComponent<CustomCameraShake>();
				s.Walker.enabled = false;
				s.Clicks.Synovo = null;
				s.Clicks.Lily = s.Player;

				_b = s.Player.AddComponent<LilyBreakfast>();
				_b.textDisplayBox = s.Subtitle.gameObject;
				_b.Inventory = s.Inventory.gameObject;
				_b.cameraShaker = s.Camera;
				_b.myCams = new[] { s.Camera };
				_b.SFX = LilyScene.Sounds(9).gameObject;
				var blackness = LilyScene.Inactive("Blackness");
				blackness.AddComponent<MeshRenderer>();
				blackness.AddComponent<BlacknessFade>();
				_b.Blackness = blackness;
				_b.levelToLoad = "HouseLily";
				_b.englishLines = new string[27];
				for (int i = 0; i < _b.englishLines.Length; i++)
				{
					_b.englishLines[i] = "Line " + i;
				}
				_b.lines = new string[27];
				_b.tableCloseUpPos = new Vector3(300f, 80f, -31f);
				_b.clickChecker = new GameObject("ClickChecker");

				// Only the hungry talking animation starts active among Lily's clips, matching the
				// opening line.
				_b.LilyTalkingHungry = Anim("LilyTalkingHungry", "Idle_MouthMove_NeedBreakfast", 4f);
				_b.LilyTalkingHungry.SetActive(true);
				_b.LilyCanFixThis = Anim("LilyCanFixThis", "Idle_MouthMove_CanFixThis", 2f);
				_b.LilyEasyPeasy = Anim("LilyEasyPeasy", "Idle_MouthMove_EasyPeasy", 2f);
				_b.LilySillyDoggy = Anim("LilySillyDoggy", "Idle_MouthMove_SillyDoggy", 2f);
				_b.blinkIdle = Anim("BlinkIdle", "Idle_Blink", 3f);
				_b.yawnIdle = Anim("YawnIdle", "Idle_Yawn", 3f);
				_b.joltIdle = Anim("JoltIdle", "Idle_SleepyJolt", 3f);
				_b.cupboardFail = Anim("CupboardFail", "CupboardFail", 5f);
				_b.cupboardSuccess = Anim("CupboardSuccess", "CupboardSuccess", 5f);
				_b.TableKick = Anim("TableKick", "KickTable", 1f);
				_b.ClimbFail = Anim("ClimbFail", "ClimbFail", 8f);
				_b.ClimbSuccess = Anim("ClimbSuccess", "ClimbSuccess", 6f);
				_b.DistractPoint = Anim("DistractPoint", "DistrictPoint", 8f);
				_b.GetPot = Anim("GetPot", "LilyFire", 4f);
				_b.Stir1 = Anim("Stir1", "LilyStir1", 4f);
				_b.Stir2 = Anim("Stir2", "LilyStir2", 4f);
				_b.Stir3 = Anim("Stir3", "LilyStir3", 4f);
				_b.Stir4 = Anim("Stir4", "LilyStir4", 4f);
				_b.TableTalk = Anim("TableTalk", "LilyTable", 10f);
				// These start active but unrendered; the first test detects the table talk by its
				// Renderer turning on, not by activeSelf.
				foreach (var stir in new[] { _b.Stir2, _b.Stir3, _b.Stir4, _b.TableTalk })
				{
					stir.GetComponent<Renderer>().enabled = false;
					stir.SetActive(true);
				}
				// Only the first idle Dougal starts active.
				_b.DougalIdle1 = Anim("DougalIdle1", "DougalIdle");
				_b.DougalIdle1.SetActive(true);
				_b.DougalIdle2 = Anim("DougalIdle2", "DougalIdle");
				_b.DougalIdle3 = Anim("DougalIdle3", "DougalIdle");
				_b.DougalIdle4 = Anim("DougalIdle4", "DougalIdle");
				_b.DougalGetUp1 = Anim("DougalGetUp1", "DougalStand1");
				_b.DougalGetUp2 = Anim("DougalGetUp2", "DougalStand2");
				_b.DougalGetUp3 = Anim("DougalGetUp3", "DougalStand3");
				_b.DougalSettling1 = Anim("DougalSettling1", "DougalSettle1");
				_b.DougalSettling2 = Anim("DougalSettling2", "DougalSettle2");
				_b.DougalSettling3 = Anim("DougalSettling3", "DougalSettle3");
				_b.DougalGnaw = Anim("DougalGnaw", "DougalGnaw", 3f);
				_b.DougalBowlReaction = Anim("DougalBowlReaction", "DougalReactToBowl", 2f);
				_b.cupboardShake = Anim("CupboardShake", "CupboardShake");
				_b.ceilingOats = Anim("CeilingOats", "CeilingOats");

				_b.washingLine = new GameObject("WashingLine");
				_b.burntWashingLine = LilyScene.Inactive("BurntWashingLine");
				_b.bowl = new GameObject("Bowl");
				_b.fire = new GameObject("Fire");
				_b.jug = new GameObject("Jug");
				_b.brokenBowl = LilyScene.Inactive("BrokenBowl");
				_b.spoon = new GameObject("Spoon");
				_b.pot = new GameObject("PotOnHook");
				_b.potHotSpot = new GameObject("PotHotSpot");
				_b.doorHotSpot = new GameObject("DoorHotSpot");
				_b.cupboardHotSpot = new GameObject("CupboardHotSpot");
				_b.dougalClickHotSpot = LilyScene.Inactive("DougalClickHotSpot");
				_b.tableHotSpot = new GameObject("TableHotSpot");
				_b.potInFire = LilyScene.Inactive("PotInFire");
				_b.bookOnFloor = LilyScene.Inactive("BookOnFloor");
				_b.book = new GameObject("Book");
				_b.oatbag = new GameObject("Oatbag");
				_b.firstBagOnFloor = LilyScene.Inactive("FirstBagOnFloor");
				_b.bagOnFloor = LilyScene.Inactive("BagOnFloor");
				var hanging = LilyScene.Inactive("OatbagHangingHotSpot");
				hanging.AddComponent<SpriteRenderer>();
				hanging.AddComponent<HoverHotSpot>().rings = new GameObject("Rings");
				_b.oatbagHangingHotSpot = hanging;
				_b.tableOatbag = LilyScene.Inactive("TableOatbag");
				_b.tableOatbagEmpty = new GameObject("TableOatbagEmpty");
				_b.jugOnFloor = LilyScene.Inactive("JugOnFloor");
				_b.porridgeOnFloor = LilyScene.Inactive("PorridgeOnFloor");
				_b.stringOnFloor = LilyScene.Inactive("StringOnFloor");
				_b.cupboardString = new GameObject("CupboardString");
				_b.depthMask = Shown("DepthMask");
				_b.depthMask1 = Shown("DepthMask1");
				_b.depthMask2 = Shown("DepthMask2");
				_b.depthMask3 = Shown("DepthMask3");
				_b.depthMask5 = Shown("DepthMask5");
				// A move to a zoomed table view that starts disabled; the final table click in the
				// first test is expected to enable it.
				var move = new GameObject("CameraMoveTable").AddComponent<CameraCustomMove>();
				move.desiredPosition = new Vector3(104f, 60f, -31f);
				move.desiredZoom = 80;
				move.moveSpeed = 10f;
				move.zoomSpeed = 5f;
				move.zoomIn = true;
				move.enabled = false;
				_b.cameraMoveTable = move.gameObject;
				_b.objectsToDeActivateWhileDougalDistracted = new[] { new GameObject("LilyAtTable") };

				_table = Clickable("Table", "Table", 100f, 40f);
				_cupboard = Clickable("Cupboard", "Cupboard", 40f, 110f);
				// Dougal's hot spot starts hidden; Paw waits for the component to show it after
				// the empty oats have been seen.
				_dougalClick = _b.DougalClick = Clickable("Dougal", "DougalClick", 160f, 30f);
				_dougalClick.SetActive(false);
				_door = _b.door = Clickable("Door", "DistractDoor", 200f, 100f);
				_oats = Clickable("Oats", "Oats", 70f, 135f);
				_pot = Clickable("Pot", "Pot", 20f, 40f);
				// The close-up items sit around x 300, the same x as tableCloseUpPos.
				_tableOats = Clickable("TableOats", "TableOats", 300f, 80f);
				_tableBowl = Clickable("TableBowl", "TableBowl", 260f, 80f);
				_tableWater = Clickable("TableWater", "TableWater", 340f, 80f);
				_b.tableObjects = new[] { _tableOats, _tableBowl, _tableWater };
				// Their colliders start off; tests wait for the TableOats collider to come on as
				// the sign that the close-up is ready for a click.
				foreach (var onTable in _b.tableObjects)
				{
					onTable.GetComponent<Collider>().enabled = false;
				}
			});
		}

		/// <summary>
		/// True once LilyBreakfast is Idle, no line is playing and the cursor is shown, within 30
		/// seconds; tests check it before a click so the click lands when Lily can act.
		/// </summary>
		private bool Ready(LevelScene level)
		{
			return level.RunUntil(() => _b.Idle && !_b.talking && !level.Cursor.HideCursor, 30f);
		}

		/// <summary>
		/// Waits for Dougal's hot spot, clicks him, checks paw mode is on, lets 0.6 seconds pass,
		/// then clicks the target with the paw.
		/// </summary>
		private void Paw(LevelScene level, GameObject on)
		{
			Assert.True(level.RunUntil(() => _dougalClick.activeSelf, 30f));
			Assert.True(Ready(level));
			level.Click(_dougalClick);
			Assert.True(_b.usingDougalPaw);
			EngineHost.RunFor(0.6f);
			level.Click(on);
		}

		// Kicks the table, looks at the empty oats and waits for the kitchen to come back.
		private void KickAndLook(LevelScene level)
		{
			Assert.True(Ready(level));
			level.Click(_table);
			Assert.True(level.RunUntil(() => _tableOats.GetComponent<Collider>().enabled && !_b.talking));
			level.Click(_tableOats);
			// Ends when Dougal's hot spot is shown, the point from which the paw can be used.
			Assert.True(level.RunUntil(() => _dougalClick.activeSelf, 30f));
		}

		[Fact]
		public void LilyMakesHerBreakfastWithDougalsHelpAndLeavesForTheHouse()
		{
			var level = Breakfast();
			// Right after the load the opening line plays with voice clip 0 and the inventory is
			// disabled.
			Assert.Equal("Line 0", level.Subtitle.text);
			Assert.Same(level.Voice.clips[0], _talk.talk.clip);
			Assert.False(level.Inventory.enabled);

			Assert.True(Ready(level));
			level.Click(_table);
			Assert.True(_b.TableKick.activeSelf);
			EngineHost.RunFor(0.4f);
			Assert.True(GameProgress.current.lilyCheckedBreakfast);
			Assert.Equal(_b.tableCloseUpPos, level.Camera.transform.position);
			Assert.Equal("Line 10", level.Subtitle.text);
			Assert.True(level.RunUntil(() => _tableOats.GetComponent<Collider>().enabled && !_b.talking));

			level.Click(_tableOats);
			Assert.True(GameProgress.current.clickedOnEmptyOats);
			Assert.Equal("Line 24", level.Subtitle.text);
			// 4.1 seconds after the empty-oats line the camera is back in the kitchen, Dougal
			// reacts to the bowl, and the broken bowl then appears.
			EngineHost.RunFor(4.1f);
			Assert.Equal(Kitchen, level.Camera.transform.position);
			Assert.True(_b.DougalBowlReaction.activeSelf);
			Assert.True(level.RunUntil(() => _b.brokenBowl.activeSelf));

			// Dougal gnaws the cupboard; only after the gnaw clip ends is it unlocked, with the
			// string on the floor and the cursor item back to Regular.
			Paw(level, _cupboard);
			Assert.True(GameProgress.current.dougalOpenedCupboard);
			Assert.True(_b.DougalGnaw.activeSelf);
			Assert.Equal("Line 13", level.Subtitle.text);
			Assert.True(level.FinishClip(_b.DougalGnaw.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(_b.cupboardUnLocked);
			Assert.True(_b.stringOnFloor.activeSelf);
			Assert.Equal("Regular", level.Cursor.currentItem);

			// On this first distraction, clicking the oats makes the climb succeed, removes the
			// oats and unlocks the distraction achievement.
			Paw(level, _door);
			Assert.True(_b.DistractPoint.activeSelf);
			Assert.True(_b.dougalDistracted);
			Assert.True(Ready(level));
			level.Click(_oats);
			Assert.True(GameProgress.current.lilyGotOats);
			Assert.False(_oats.activeSelf);
			Assert.True(_b.ClimbSuccess.activeSelf);
			Assert.True(LevelScene.Unlocked("DistractDougalAchievement"));
			Assert.True(level.RunUntil(() => level.Camera.transform.position == Kitchen, 30f));

			// The unlocked cupboard now gives a new bowl; dougalState reaches 2 and the bowl is
			// shown.
			Assert.True(Ready(level));
			level.Click(_cupboard);
			Assert.True(GameProgress.current.lilyGotNewBowl);
			Assert.True(level.RunUntil(() => _b.cupboardSuccess.activeSelf));
			Assert.True(level.RunUntil(() => _b.dougalState == 2, 30f));
			Assert.True(_b.bowl.activeSelf);

			// Taking the pot hides it; dougalState reaches 3 with the pot in the fire and the
			// washing line burnt.
			Assert.True(Ready(level));
			level.Click(_pot);
			Assert.True(GameProgress.current.lilyGotPot);
			Assert.False(_pot.activeSelf);
			Assert.True(level.RunUntil(() => _b.dougalState == 3, 30f));
			Assert.True(_b.potInFire.activeSelf);
			Assert.True(_b.burntWashingLine.activeSelf);

			// The last table click starts the stirring; MadeBreakfast stays locked until the
			// TableTalk clip ends, then the loading scene becomes active within 3 seconds with
			// HouseLily queued.
			Assert.True(Ready(level));
			level.Click(_table);
			Assert.True(_b.Stir1.activeSelf);
			Assert.True(level.RunUntil(() => _b.TableTalk.GetComponent<Renderer>().enabled, 30f));
			Assert.True(_b.cameraMoveTable.GetComponent<CameraCustomMove>().enabled);
			Assert.True(_b.porridgeOnFloor.activeSelf);
			Assert.False(LevelScene.Unlocked("MadeBreakfast"));
			Assert.True(level.FinishClip(_b.TableTalk.GetComponent<tk2dSpriteAnimator>(), 15f));
			Assert.True(LevelScene.Unlocked("MadeBreakfast"));
			Assert.Equal("HouseBreakfast", GameProgress.current.lastLevel);
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene", 3f));
			Assert.Equal("HouseLily", GameProgress.current.LevelToLoad);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BeforeTheTableIsKickedTheCupboardTheOatsThePotAndTheDoorOnlyDrawLilysRemarks()
		{
			var level = Breakfast();
			// Each tuple holds the clicked object, the expected subtitle and the expected voice
			// clip index; the oats and the pot draw the same remark.
			foreach (var remark in new[] { Tuple.Create(_cupboard, "Line 26", 13), Tuple.Create(_oats, "Line 17", 2), Tuple.Create(_pot, "Line 17", 2), Tuple.Create(_door, "Line 20", 1) })
			{
				Assert.True(Ready(level));
				level.Click(remark.Item1);
				Assert.Equal(remark.Item2, level.Subtitle.text);
				Assert.Same(level.Voice.clips[remark.Item3], _talk.talk.clip);
				// Nothing is taken: each object stays active.
				Assert.True(remark.Item1.activeSelf);
			}
			Assert.True(Ready(level));
			Assert.False(_b.tableKicked);
			Assert.False(_b.cupboardFail.activeSelf);
			Assert.False(_b.ClimbFail.activeSelf);
			Assert.False(GameProgress.current.lilyGotPot);
			Assert.False(GameProgress.current.lilyGotOats);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AfterTheKickTheLockedCupboardTheWatchedOatsTheUnfinishedTableAndThePawFailAndASecondDistractionLosesTheAchievement()
		{
			var level = Breakfast();
			// The kick and the look come first, so the clicks below meet the kitchen after the
			// close-up.
			KickAndLook(level);

			Assert.True(Ready(level));
			level.Click(_cupboard);
			Assert.True(_b.cupboardFail.activeSelf);
			EngineHost.RunFor(3.3f);
			Assert.Equal("Line 8", level.Subtitle.text);
			Assert.Same(level.Voice.clips[10], _talk.talk.clip);
			Assert.True(level.RunUntil(() => !_b.cupboardFail.activeSelf));
			Assert.False(_b.cupboardUnLocked);
			Assert.False(GameProgress.current.lilyGotNewBowl);

			Assert.True(Ready(level));
			level.Click(_table);
			Assert.Equal("Line 22", level.Subtitle.text);
			Assert.Same(level.Voice.clips[16], _talk.talk.clip);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Line 23"));

			Assert.True(Ready(level));
			// With Dougal not distracted the climb fails and the oats stay.
			level.Click(_oats);
			Assert.True(_b.ClimbFail.activeSelf);
			Assert.True(_oats.activeSelf);
			Assert.False(GameProgress.current.lilyGotOats);
			Assert.True(level.RunUntil(() => !_b.ClimbFail.activeSelf && level.Camera.transform.position == Kitchen, 30f));

			// The paw on the table only draws a remark; stirring does not start.
			Paw(level, _table);
			Assert.Equal("Line 16", level.Subtitle.text);
			Assert.Same(level.Voice.clips[15], _talk.talk.clip);
			Assert.False(_b.Stir1.activeSelf);

			Paw(level, _door);
			Assert.True(_b.dougalDistracted);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Line 15", 10f));
			Assert.False(_b.dougalDistracted);
			Paw(level, _door);
			Assert.True(_b.dougalDistracted);
			Assert.True(Ready(level));
			level.Click(_oats);
			Assert.True(GameProgress.current.lilyGotOats);
			Assert.False(LevelScene.Unlocked("DistractDougalAchievement"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
