using Assets.Scripts.App;
using Pewter.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Level
{
	public class InventoryTests : GameTest
	{
		private static Sprite Art(string name)
		{
			return Sprite.Create(new Texture2D(8, 8) { name = name }, new Rect(0f, 0f, 8f, 8f), Vector2.zero);
		}

		/// <summary>
		/// One frame of scroll, then one at rest, so the wheel counts as a single turn.
		/// </summary>
		private static void Wheel(float delta)
		{
			EngineHost.SetAxis("Mouse ScrollWheel", delta);
			EngineHost.RunFrame();
			EngineHost.SetAxis("Mouse ScrollWheel", 0f);
			EngineHost.RunFrame();
		}

		[Fact]
		public void TheInventoryOpensAndClosesWithTheWheelOrIAndShowsItsSlotsTabsAndSaveButton()
		{
			var level = LevelScene.Load("House", s =>
			{
				s.Settings.CurrentLanguage = Language.German;
				GameProgress.current.hasEmptyJug = true;
				s.Inventory.waterEmptyTexture = Art("jug");
				s.Inventory.waterEmptyHighlighted = Art("jug lit");
				s.Inventory.notes = new[] { new GameObject("Note") };
				s.Inventory.notes[0].SetActive(false);
			});
			var slot = level.Slots[0];
			var image = slot.GetComponent<Image>();
			Assert.False(level.Inventory.showingDisplay);
			Assert.False(slot.gameObject.activeSelf);

			// Scrolling down opens the inventory, fills slot 1 with the jug and freezes the
			// walker.
			Wheel(-1f);
			Assert.True(level.Inventory.showingDisplay);
			Assert.True(level.Inventory.GetComponent<Animator>().GetBool("ShowInventory"));
			Assert.True(slot.gameObject.activeSelf);
			Assert.Same(level.Inventory.waterEmptyTexture, image.sprite);
			Assert.True(level.Walker.frozen);

			level.Cursor.InventoryItemHover(slot);
			Assert.Same(level.Inventory.waterEmptyHighlighted, image.sprite);
			// Hovering swaps in the highlighted picture and shows the item's German name; leaving
			// restores both.
			Assert.Equal("Leerer Krug", slot.itemDescriber.GetComponent<Text>().text);
			level.Cursor.InventoryHoverExit(slot.gameObject);
			Assert.Same(level.Inventory.waterEmptyTexture, image.sprite);
			Assert.Equal(string.Empty, slot.itemDescriber.GetComponent<Text>().text);

			level.Inventory.ChangeToNotes();
			Assert.True(level.Inventory.notes[0].activeSelf);
			Assert.False(slot.gameObject.activeSelf);
			level.Inventory.ChangeToSettings();
			EngineHost.RunFrame();
			Assert.True(level.Menu.activeSelf);
			// The settings tab shows the in-game menu and pauses the game: time stops and the
			// cursor is paused.
			Assert.Equal(0f, Time.timeScale);
			Assert.True(level.Cursor.paused);
			Hub.MessageBus.BroadcastMessage((int)MessageTypes.SavesDisabled);
			// The bus messages turn the save button off and on.
			Assert.False(level.Menu.transform.Find("SaveButton").GetComponent<Button>().interactable);
			Hub.MessageBus.BroadcastMessage((int)MessageTypes.SavesEnabled);
			Assert.True(level.Menu.transform.Find("SaveButton").GetComponent<Button>().interactable);
			level.Inventory.ChangeToItems();
			// Back on the items tab, time runs again and the menu goes away.
			Assert.Equal(1f, Time.timeScale);
			Assert.False(level.Menu.activeSelf);
			Assert.True(slot.gameObject.activeSelf);

			EngineHost.SetKey(KeyCode.I, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.I, false);
			EngineHost.RunFor(0.5f);
			Assert.False(level.Inventory.showingDisplay);
			Assert.True(level.Inventory.GetComponent<Animator>().GetBool("HideInventory"));
			Assert.False(level.Walker.frozen);

			EngineHost.SetKey(KeyCode.I, true);
			EngineHost.RunFrame();
			EngineHost.SetKey(KeyCode.I, false);
			Assert.True(level.Inventory.showingDisplay);
			level.ClickAt(new Vector3(120f, 0f, 0f));
			EngineHost.RunFor(1f);
			Assert.False(level.Inventory.showingDisplay);
			// A click in the world while the inventory is open only closes it; the player stays at
			// x = 0.
			Assert.Equal(0f, level.Player.transform.position.x);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
