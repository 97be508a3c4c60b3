using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class WalkTests : GameTest
	{
		[Fact]
		public void AClickOnTheGroundWalksThePlayerThereFacingItsWayThenIdles()
		{
			var level = LevelScene.Load("FrontGarden");

			level.ClickAt(new Vector3(120f, 0f, 0f));

			Assert.Equal("Walk_Right", level.Clip);
			Assert.True(level.RunUntil(() => level.Walker.idle));
			Assert.InRange(level.Player.transform.position.x, 115f, 120f);
			Assert.Equal("Idle_DownRight", level.Clip);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
