/*
 * Exercises ItemPickUp in the House level. One test follows a click on a jug from the walk right
 * through to the save, and the other checks that a click elsewhere during the walk abandons it.
 * Both tests build the jug with the Jug helper inside the scene-setup callback, so it exists
 * before the first click.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
	public class PickUpTests : GameTest
	{
		/// <summary>
		/// Builds a jug 20 units wide centred at x = 150, with its stand point at x = 130. Its line
		/// index of 9 is why the first test expects Voice.clips[9].
		/// </summary>
		private static ItemPickUp Jug(LevelScene s)
		{
			var go = LevelScene.Thing("Jug", "Jug", new Vector3(150f, 0f, -5f), new Vector3(20f, 20f, 10f));
			go.AddComponent<MeshRenderer>();
			go.AddComponent<Sentence>();
			var jug = go.AddComponent<ItemPickUp>();
			jug.myPlayer = s.Player;
			jug.desiredPlayerLocation = new Vector3(130f, 0f, -5f);
			jug.ItemName = "Water Jug";
			jug.InteractionAnimationToPlay = "PickUpJug";
			jug.speakAfterPickUp = true;
			jug.englishLineAfter1 = "A jug.";
			jug.lineAfter1Timer = 2f;
			jug.textDisplayBox = s.Subtitle.gameObject;
			jug.dialogueHolder = s.Voice.gameObject;
			jug.lineNumber = 9;
			jug.inventoryManager = s.Inventory.gameObject;
			return jug;
		}

		[Fact]
		public void PickingUpAnItemWalksAnimatesSaysItsLineSetsItsFlagFillsTheFirstFreeSlotAndSaves()
		{
			ItemPickUp jug = null;
			var level = LevelScene.Load("House", s =>
			{
				jug = Jug(s);
				// The first free slot takes this sprite as its image, and the Assert.Same below
				// checks it by reference.
				s.Inventory.waterEmptyTexture = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
			});

			level.Click(jug.gameObject);
			Assert.Equal("Walk_Right", level.Clip);
			Assert.True(level.RunUntil(() => level.Clip == "PickUpJug"));
			Assert.Equal(jug.desiredPlayerLocation, level.Player.transform.position);

			// When the PickUpJug clip finishes, the pick-up completes in one step: the flag, slot
			// 0's name, description and sprite, the hidden jug and its spoken line are all in
			// place.
			Assert.True(level.FinishClip(level.Anim));
			Assert.True(GameProgress.current.hasEmptyJug);
			Assert.Equal("Water Jug", level.Slots[0].currentItem);
			Assert.Equal("Empty Jug", level.Slots[0].itemDescription);
			Assert.Same(level.Inventory.waterEmptyTexture, level.Slots[0].GetComponent<UnityEngine.UI.Image>().sprite);
			Assert.False(jug.GetComponent<Renderer>().enabled);
			Assert.Equal("A jug.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[9], level.Voice.talk.clip);

			// The line's timer is 2 s, so waiting 2.1 s leaves a margin for the subtitle to clear
			// before it is checked.
			EngineHost.RunFor(2.1f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(level.Saved().hasEmptyJug);
			Assert.True(level.Inventory.showingDisplay);
			Assert.False(jug.GetComponent<Collider>().enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AClickElsewhereOnTheWayCancelsThePickUpAndStopsThePlayer()
		{
			ItemPickUp jug = null;
			var level = LevelScene.Load("House", s => jug = Jug(s));

			level.Click(jug.gameObject);
			EngineHost.RunFor(0.5f);
			level.ClickAt(new Vector3(-100f, 0f, 0f));
			EngineHost.RunFor(0.5f);
			float stoppedAt = level.Player.transform.position.x;
			EngineHost.RunFor(5f);

			// The player must have halted between x = 10 and 100, short of the jug's stand point
			// at 130, instead of walking on to the clicked x = -100.
			Assert.InRange(stoppedAt, 10f, 100f);
			Assert.Equal(stoppedAt, level.Player.transform.position.x);
			Assert.False(jug.clickedOn);
			Assert.False(GameProgress.current.hasEmptyJug);
			Assert.DoesNotContain(level.Slots, slot => slot.inUse);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
