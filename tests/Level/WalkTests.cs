/*
 * Checks plain walking in FrontGarden. A ground click walks the player there facing the right way.
 * A ClickToSetDestination spot sends the player to its own position unless its overridden flag is
 * set.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests.Level
{
	public class WalkTests : GameTest
	{
		[Fact]
		public void AClickOnTheGroundWalksThePlayerThereFacingItsWayThenIdles()
		{
			GameObject marker = null, prototype = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				// The first big-world prototype: a pointer that moves a marker and an agent that follows it.
				marker = new GameObject("Target");
				// BigWorldPointer on the camera moves the marker to each clicked point, which the
				// marker position assert below relies on.
				s.Camera.AddComponent<BigWorldPointer>().Target = marker;
				prototype = new GameObject("Prototype");
				prototype.transform.position = new Vector3(0f, -50f, 0f);
				var navigation = prototype.AddComponent<BigWorldNavigation>();
				navigation.nav = prototype.AddComponent<NavMeshAgent>();
				navigation.nav.speed = 60f;
				navigation.target = marker;
			});

			level.ClickAt(new Vector3(120f, 0f, 0f));

			Assert.Equal("Walk_Right", level.Clip);
			Assert.True(level.RunUntil(() => level.Walker.idle));
			// The player stops up to 5 units short of the clicked x = 120, then idles facing
			// down-right after walking right.
			Assert.InRange(level.Player.transform.position.x, 115f, 120f);
			Assert.Equal("Idle_DownRight", level.Clip);
			Assert.Equal(new Vector3(120f, 0f, 0f), marker.transform.position);
			Assert.True(level.RunUntil(() => prototype.transform.position.x == 120f));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AClickOnASetDestinationSpotWalksThePlayerToItsPositionUnlessASceneOverrodeIt()
		{
			ClickToSetDestination spot = null;
			var level = LevelScene.Load("FrontGarden", s =>
			{
				var go = LevelScene.Thing("Path", "ClickToSetDestination", new Vector3(-120f, 60f, -5f), new Vector3(40f, 40f, 10f));
				go.AddComponent<Sentence>();
				spot = go.AddComponent<ClickToSetDestination>();
				spot.desiredPlayerPosition = new Vector3(-60f, 0f, -5f);
			});

			level.Click(spot.gameObject);
			EngineHost.RunFor(3f);
			Assert.Equal(spot.desiredPlayerPosition, level.Player.transform.position);

			// With overridden set, the player walks toward the clicked spot itself at y = 60
			// instead of the desired position at y = 0.
			spot.overridden = true;
			level.Click(spot.gameObject);
			Assert.True(level.RunUntil(() => level.Walker.idle));
			Assert.InRange(level.Player.transform.position.y, 55f, 60f);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
