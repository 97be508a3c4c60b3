/*
 * Tests the dam interior's scene manager for three arrivals: the first visit from the window
 * ledge, the trip from Nina's lab to fetch the microwave piece, and the return from the ledge with
 * the magnetron. Each test sets its GameProgress flags inside the Load callback and then builds
 * the manager with Interior. Interior leaves every arrival object switched off, so any object
 * found on after loading was switched on by the manager. The tests then advance time through
 * EngineHost and check the objects, clicks, cursor and camera the manager leaves, and that no
 * exception was logged.
 */
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Levels.Lab
{
	public class DamInteriorTests : GameTest
	{
		/// <summary>
		/// Builds the manager the way the scene holds it. Wired gives each GameObject field still
		/// null an object of its own. The sound holder gets a dozen one-second clips, and the
		/// loader is pointed at "Canteen". The tests call it from the Load callback, after the
		/// flags are set.
		/// </summary>
		private static DamInteriorSceneManager Interior(LevelScene s)
		{
			var interior = new GameObject("DamInteriorSceneManager").AddComponent<DamInteriorSceneManager>();
			interior.player = s.Player;
			LabScene.Wired<DamInteriorSceneManager>(interior.gameObject);
			LabScene.Sounds(interior.sfxHolder);
			LabScene.Loader(interior.levelLoader, "Canteen");
			// At 10 frames per second, the four seconds give the stairs walk 40 frames.
			LabScene.Animation(interior.synovoWalkDownSteps, "StepOffStairs", 4f);
			// All six arrival objects start off, so the active-state checks show which ones the
			// manager picked for the flags.
			foreach (var hidden in new[] { interior.synovoWalkDownSteps, interior.firstLiftTalk, interior.secondLiftTalk, interior.liftWorking, interior.stairsDescriberWithMagnetron, interior.stairsFirstTime })
			{
				hidden.SetActive(false);
			}
			return interior;
		}

		[Fact]
		public void OnTheFirstVisitSynovoWalksDownTheStairsAsTheCameraPansAndIsGivenControlAtTheBottom()
		{
			DamInteriorSceneManager interior = null;
			var level = LabScene.Load("DamInterior", s =>
			{
				// A lastLevel of WindowLedge with no other flag set is the first-visit case.
				GameProgress.current.lastLevel = "WindowLedge";
				interior = Interior(s);
			});
			// Just after loading, the player is hidden during the walk down, and clicks and the
			// cursor are taken away.
			Assert.False(level.Player.activeSelf);
			Assert.True(interior.synovoWalkDownSteps.activeSelf);
			Assert.True(interior.stairsFirstTime.activeSelf);
			Assert.True(interior.firstLiftTalk.activeSelf);
			Assert.False(level.Clicks.enabled);
			Assert.True(level.Cursor.HideCursor);

			// By 3.1 seconds the camera pan has reached its resting position over the stairs.
			EngineHost.RunFor(3.1f);
			Assert.Equal(new Vector3(24f, 57f, -85f), level.Camera.transform.position);
			// The end of the walk hands control back: the walk object goes off, and clicks, the
			// cursor and the walker come back.
			Assert.True(level.RunUntil(() => level.Player.activeSelf));
			Assert.False(interior.synovoWalkDownSteps.activeSelf);
			Assert.True(level.Clicks.enabled);
			Assert.False(level.Cursor.HideCursor);
			Assert.False(level.Walker.frozen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void SentFromNinasLabForTheMicrowavePieceSynovoStandsAtTheStairsAndTheLiftTakesHimToTheCanteen()
		{
			DamInteriorSceneManager interior = null;
			WalkOverAnimateAndSpeak lift = null;
			var level = LabScene.Load("DamInterior", s =>
			{
				// Coming from NinasLab with toldToGetMicrowavePiece set is the case in which the
				// lift works.
				GameProgress.current.lastLevel = "NinasLab";
				GameProgress.current.toldToGetMicrowavePiece = true;
				interior = Interior(s);
				// Because the lift is parented under liftWorking, it is hidden whenever that
				// object is off.
				lift = LabScene.WalkOver(s, "Lift", "WalkOverAndAnimate", new Vector3(0f, 40f, -80f), "EnterLift", interior.gameObject);
				lift.transform.SetParent(interior.liftWorking.transform, true);
			});
			Assert.True(level.Player.activeSelf);
			// Synovo starts at the foot of the stairs, and the walker's end destination is set to
			// that same point.
			Assert.Equal(new Vector3(-20.79f, -2.7f, -122.4f), level.Player.transform.position);
			Assert.Equal(level.Player.transform.position, level.Walker.endDestination);
			Assert.Equal(new Vector3(24f, 57f, -85f), level.Camera.transform.position);
			Assert.True(interior.liftWorking.activeSelf);
			Assert.True(interior.stairsDescriberWithMagnetron.activeSelf);
			Assert.False(interior.stairsFirstTime.activeSelf);
			Assert.False(interior.firstLiftTalk.activeSelf);
			Assert.False(interior.synovoWalkDownSteps.activeSelf);
			Assert.True(level.Clicks.enabled);

			// Clicking the lift plays its EnterLift animation and then a sound. The loading scene
			// follows, with Canteen queued and DamInterior recorded as the last level.
			level.Click(lift.gameObject);
			Assert.True(level.RunUntil(() => lift.objectToAnimate.activeSelf));
			Assert.True(level.RunUntil(() => interior.sfxHolder.GetComponent<AudioSource>().isPlaying));
			Assert.True(level.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScene"));
			Assert.Equal("Canteen", GameProgress.current.LevelToLoad);
			Assert.Equal("DamInterior", GameProgress.current.lastLevel);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void BackWithTheMagnetronSynovoWalksDownTheStairsToTheSecondLiftTalkWithTheLiftOff()
		{
			DamInteriorSceneManager interior = null;
			var level = LabScene.Load("DamInterior", s =>
			{
				GameProgress.current.lastLevel = "WindowLedge";
				GameProgress.current.toldToGetMicrowavePiece = true;
				GameProgress.current.hasMagnetron = true;
				interior = Interior(s);
				// liftWorking is switched on before loading, so the later check shows that the
				// manager turns it off once the magnetron is held.
				interior.liftWorking.SetActive(true);
			});
			Assert.True(interior.synovoWalkDownSteps.activeSelf);
			Assert.True(interior.secondLiftTalk.activeSelf);
			Assert.False(interior.liftWorking.activeSelf);
			Assert.False(interior.stairsDescriberWithMagnetron.activeSelf);
			Assert.True(level.RunUntil(() => level.Player.activeSelf && level.Clicks.enabled));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
