/*
 * Checks, through the LevelScene helpers, what happens when Lily uses the sword from her inventory
 * in a front garden level. A successful use is on the ExitGnome: the click publishes one
 * InventoryItemUsedOnWorldItem message, Synovo walks over, the smash plays with sound and lines,
 * and the exit opens. A refused use is on a tree with a BadObjectCombinationResponseHolder: it
 * gives a French refusal, and the sword goes back to its slot. Each test builds its objects inside
 * the Load callback, so they are in the scene before the first frame.
 */
using System.Collections.Generic;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using Pewter.Platform.Steam;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Level
{
	public class ItemUseTests : GameTest
	{
		/// <summary>
		/// Records each published use as "item on world item", so a test can assert the exact list
		/// of uses the click produced.
		/// </summary>
		private class Listener : IMessageSubscriber
		{
			public readonly List<string> Used = new List<string>();

			public void HandleMessage<T>(int messageType, T data) where T : struct
			{
				// The cast goes through object because the generic T cannot be cast to the struct
				// directly. The bus delivers only InventoryItemUsedOnWorldItem here, the one type
				// this listener is subscribed to.
				var used = (InventoryItemInteraction)(object)data;
				Used.Add(used.InventoryItemName + " on " + used.WorldItemName);
			}
		}

		/// <summary>
		/// The gnome's swap-in pieces start switched off, so the assertions can watch them turn on.
		/// </summary>
		private static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		// Lily's inventory holds the sword; the mouse wheel shows it and a click on the slot takes the sword.
		private static LevelScene TakeTheSword(System.Action<LevelScene> addObjects)
		{
			var level = LevelScene.Load("FrontGardenLily", s =>
			{
				s.Inventory.playingAsLily = true;
				// The flag is set inside the callback because Load replaces GameProgress.current
				// with a fresh one before the callback runs, so a value set earlier would be lost.
				GameProgress.current.gotSword = true;
				addObjects(s);
			});
			// Leaves the cursor holding the sword and its slot image hidden, which the first test
			// asserts straight away.
			level.ClickSlot("Sword");
			return level;
		}

		[Fact]
		public void TheSwordUsedOnTheGnomeWalksOverAndSmashesItThroughExitGnome()
		{
			ExitGnome gnome = null;
			GameObject smash = null, headless = null, exit = null, hotspot = null;
			InputPopUp exitPopUp = null;
			SFXManager sfx = null;
			var level = TakeTheSword(s =>
			{
				s.Achievements(new SteamAchievement("ChoppedGnome", 15));
				// At z = -5 the gnome stands in front of the ground's face (z = 0), so the
				// cursor's raycast hits it rather than the ground.
				var go = LevelScene.Thing("Gnome", "Gnome", new Vector3(-120f, 30f, -5f), new Vector3(30f, 30f, 10f));
				var says = go.AddComponent<Sentence>();
				says.englishCursorString = "Gnome";
				gnome = go.AddComponent<ExitGnome>();
				gnome.myPlayer = s.Player;
				gnome.desiredPlayerLocation = new Vector3(-90f, 0f, -5f);
				gnome.newPlayerPosition = new Vector3(-95f, 0f, -5f);
				gnome.inventoryManager = s.Inventory.gameObject;
				gnome.textDisplayBox = s.Subtitle.gameObject;
				gnome.dialogueHolder = s.Voice.gameObject;
				gnome.englishLine1 = "Nothing left of him.";
				gnome.englishLine2 = "Sorry, gnome.";
				gnome.englishLine3 = "Hi-yah!";
				gnome.objectToAnimate = smash = Inactive("SmashGnome");
				var clip = new tk2dSpriteAnimationClip { name = "SmashGnome", fps = 1f, frameCount = 2 };
				smash.AddComponent<tk2dSpriteAnimator>().DefaultClip = clip;
				gnome.gnomeSprite = new GameObject("GnomeSprite");
				gnome.gnomeHeadlessSprite = headless = Inactive("GnomeHeadless");
				gnome.gnomeTrigger = new GameObject("GnomeTrigger");
				gnome.gnomeBarrier = Inactive("GnomeBarrier");
				gnome.exitHotSpot = Inactive("ExitHotSpot");
				gnome.Exit = exit = Inactive("Exit");
				var popUp = LevelScene.Thing("ExitInputPopUp", "Untagged", new Vector3(-200f, 0f, -5f), new Vector3(20f, 20f, 10f));
				popUp.GetComponent<Collider>().isTrigger = true;
				exitPopUp = popUp.AddComponent<InputPopUp>();
				exitPopUp.myPopUp = Inactive("ExitButtonPrompt");
				gnome.exitInputPopUp = popUp;
				var sounds = new GameObject("SFX");
				sounds.AddComponent<AudioSource>();
				sfx = sounds.AddComponent<SFXManager>();
				sfx.clips = new AudioClip[8];
				sfx.clips[7] = EngineHost.NewAudioClip("Smash", 1f);
				gnome.sfx = sounds;

				// The hotspot is built while inactive and switched on only after rings and
				// distance are set, so HoverHotSpot wakes with its fields already filled.
				hotspot = Inactive("GnomeHotSpot");
				hotspot.transform.position = go.transform.position;
				hotspot.AddComponent<SpriteRenderer>();
				var spot = hotspot.AddComponent<HoverHotSpot>();
				spot.rings = new GameObject("Rings");
				spot.rings.AddComponent<SpriteRenderer>();
				spot.distance = 50f;
				hotspot.SetActive(true);
				s.Camera.AddComponent<HotspotHider>().hotspots = new[] { hotspot };
			});
			var listener = new Listener();
			// Subscribing after Load means the list holds only what the gnome click publishes.
			Hub.MessageBus.Subscribe((int)MessageTypes.InventoryItemUsedOnWorldItem, listener);
			Assert.True(level.Cursor.holdingItem);
			Assert.Equal("Sword", level.Cursor.currentItem);
			Assert.False(level.Slots[0].GetComponent<Image>().enabled);

			level.PointAt(gnome.gameObject);
			EngineHost.RunFrame();
			Assert.Equal("Gnome", level.CursorLabel.cursorText.text);
			Assert.True(hotspot.GetComponent<SpriteRenderer>().enabled);
			// One click while holding the sword yields exactly one use message, and the player
			// starts a Walk_ clip toward desiredPlayerLocation.
			level.Click(gnome.gameObject);
			Assert.Equal(new[] { "Sword on Gnome" }, listener.Used);
			Assert.StartsWith("Walk_", level.Clip);

			Assert.True(level.RunUntil(() => smash.activeSelf));
			// While the smash animation runs, the player is hidden and HotspotHider has turned the
			// hotspot renderer off.
			Assert.False(level.Player.activeSelf);
			Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
			Assert.False(hotspot.GetComponent<SpriteRenderer>().enabled);
			Assert.True(level.RunUntil(() => level.Subtitle.text == "Hi-yah!"));
			Assert.True(level.FinishClip(smash.GetComponent<tk2dSpriteAnimator>()));
			Assert.True(level.Player.activeSelf);
			Assert.Equal(gnome.newPlayerPosition, level.Player.transform.position);
			Assert.True(headless.activeSelf);
			Assert.Equal("Sorry, gnome.", level.Subtitle.text);
			Assert.Same(level.Voice.clips[40], level.Voice.talk.clip);

			// Four seconds of game time let the lines finish. By then the subtitle is cleared and
			// the flag, achievement, exit and retagged gnome are all set.
			EngineHost.RunFor(4f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.True(GameProgress.current.gnomeBroken);
			Assert.True(LevelScene.Unlocked("ChoppedGnome"));
			Assert.True(exit.activeSelf);
			Assert.Equal("Exit", exit.tag);
			Assert.Equal("Exit", exitPopUp.typeOfObject);
			Assert.Equal("Sentence", gnome.tag);
			Assert.Equal("Nothing left of him.", gnome.GetComponent<Sentence>().line1);
			Assert.True(level.Clicks.enabled);
			Assert.True(level.Slots[0].GetComponent<Image>().enabled);
			// The hotspot renderer comes back only after one more frame.
			EngineHost.RunFrame();
			Assert.True(hotspot.GetComponent<SpriteRenderer>().enabled);
			Assert.Empty(EngineHost.Exceptions);
		}
	
		[Fact]
		public void AnItemUsedOnAnObjectThatRefusesItGetsARefusalAndGoesBackToTheInventory()
		{
			Sentence tree = null;
			BadObjectCombinationResponseHolder refusals = null;
			var level = TakeTheSword(s =>
			{
				// French is chosen inside the callback, before the first frame, so the refusal and
				// the tree's line use the french fields.
				s.Settings.CurrentLanguage = Language.French;
				var responses = new GameObject("BadObjectCombinationResponses");
				var voice = responses.AddComponent<AudioSource>();
				refusals = responses.AddComponent<BadObjectCombinationResponseHolder>();
				refusals.TextResponses = new string[3];
				refusals.frenchLine1 = "Non.";
				refusals.frenchLine2 = "Ça ne marche pas.";
				refusals.frenchLine3 = "Pas question.";
				refusals.audioResponses = new[] { EngineHost.NewAudioClip("No1", 1f), EngineHost.NewAudioClip("No2", 1f), EngineHost.NewAudioClip("No3", 1f) };
				refusals.textDisplayBox = s.Subtitle.gameObject;
				var go = LevelScene.Thing("Tree", "Sentence", new Vector3(100f, 30f, -5f), new Vector3(30f, 30f, 10f));
				tree = go.AddComponent<Sentence>();
				tree.frenchLine1 = "Un arbre.";
				tree.line1Timer = 1f;
				tree.textDisplayBox = s.Subtitle.gameObject;
				tree.badObjectCombinationResponse = responses;
			});

			level.Click(tree.gameObject);
			// The refusal is any one of the three lines, so the assertion accepts each of them.
			Assert.Contains(level.Subtitle.text, new[] { "Non.", "Ça ne marche pas.", "Pas question." });
			Assert.True(refusals.GetComponent<AudioSource>().isPlaying);
			Assert.False(GameProgress.current.gnomeBroken);

			// One second after the refusal, the subtitle is empty and the cursor is back to
			// "Regular" with the sword's slot image showing again.
			EngineHost.RunFor(1f);
			Assert.Equal(string.Empty, level.Subtitle.text);
			Assert.False(level.Cursor.holdingItem);
			Assert.Equal("Regular", level.Cursor.currentItem);
			Assert.True(level.Slots[0].GetComponent<Image>().enabled);
			// The tree's collider spans x 85..115 and y 15..45 around (100, 30), so (110, 40)
			// falls inside it. Clicking it with the plain cursor gives its own line.
			level.ClickAt(new Vector3(110f, 40f, 0f));
			Assert.Equal("Un arbre.", level.Subtitle.text);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
