using System.Linq;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Levels.Home
{
	/// <summary>
	/// What the home levels add to LevelScene: the cursor's item pictures, animation objects whose clip plays when
	/// they are shown, sound effects, the hint notes, a text box's language lines, hotspots, and the hand that takes
	/// an item from its slot and uses it.
	/// </summary>
	public static class HomeScene
	{
		/// <summary>What the home levels set beyond LevelScene: the pad movement's animator, which its Awake takes
		/// from myAnimation when the scene has set that first.</summary>
		public static void Prepare(LevelScene level)
		{
			// Needs level.Anim set first, and must run before the pad movement's Awake.
			level.Pad.anim = level.Anim;
		}

		/// <summary>An animation object: its tk2d animator plays that clip (seconds long) when it is first shown.</summary>
		public static GameObject Clip(string name, string clip, bool active = false, float seconds = 1f, bool loop = false)
		{
			var go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			var anim = go.AddComponent<tk2dSpriteAnimator>();
			anim.Library = new tk2dSpriteAnimation();
			anim.Library.clips.Add(new tk2dSpriteAnimationClip
			{
				name = clip,
				fps = 1f / seconds,
				wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once
			});
			anim.DefaultClip = anim.Library.clips[0];
			// Played by default on activation. A caller that wants the clip started later must set
			// this back to false.
			anim.playAutomatically = true;
			go.SetActive(active);
			return go;
		}

		/// <summary>A clickable scene object with its describer.</summary>
		public static GameObject Thing(string name, string tag, Vector3 position, bool active = true, string cursorText = "")
		{
			// Every thing gets the same 20 × 20 × 10 box, whatever it shows.
			var go = LevelScene.Thing(name, tag, position, new Vector3(20f, 20f, 10f));
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<Sentence>().englishCursorString = cursorText;
			go.SetActive(active);
			return go;
		}

		/// <summary>An item Synovo walks to (standAt) and picks up with a clip of that name.</summary>
		public static ItemPickUp PickUp(LevelScene level, string name, string tag, string item, Vector3 position, Vector3 standAt)
		{
			var pickUp = Thing(name, tag, position).AddComponent<ItemPickUp>();
			pickUp.myPlayer = level.Player;
			pickUp.desiredPlayerLocation = standAt;
			pickUp.ItemName = item;
			// The clip name is derived from the object's name; for example, name "Key" gives
			// "PickUpKey".
			pickUp.InteractionAnimationToPlay = "PickUp" + name;
			pickUp.textDisplayBox = level.Subtitle.gameObject;
			pickUp.dialogueHolder = level.Voice.gameObject;
			pickUp.inventoryManager = level.Inventory.gameObject;
			return pickUp;
		}

		/// <summary>
		/// Starts hidden unless active is passed.
		/// </summary>
		public static GameObject Plain(string name, bool active = false)
		{
			var go = new GameObject(name);
			go.AddComponent<SpriteRenderer>();
			go.SetActive(active);
			return go;
		}

		/// <summary>A pulsing hotspot with its rings.</summary>
		public static GameObject HotSpot(string name, bool active = true)
		{
			// Built hidden so the rings exist before the hotspot becomes active.
			var go = Plain(name);
			var spot = go.AddComponent<HoverHotSpot>();
			spot.rings = new GameObject(name + "Rings");
			// Passing false keeps the rings at the hotspot's local origin rather than their world
			// position.
			spot.rings.transform.SetParent(go.transform, false);
			spot.rings.AddComponent<SpriteRenderer>();
			go.SetActive(active);
			return go;
		}

		public static SFXManager Sfx()
		{
			var go = new GameObject("SFXManager");
			go.AddComponent<AudioSource>();
			var sfx = go.AddComponent<SFXManager>();
			// This creates 20 one-second clips, "SFX0" to "SFX19". Any sound index the scene code
			// plays must stay below 20.
			sfx.clips = Enumerable.Range(0, 20).Select(i => EngineHost.NewAudioClip("SFX" + i, 1f)).ToArray();
			return sfx;
		}

		/// <summary>The notes' hint page (hidden until the notes are shown): problem, hint, solution and the hint button.</summary>
		public static HintManager Hints()
		{
			var go = new GameObject("HintManager");
			// Made inactive before HintManager is added, so its Awake is deferred until the notes
			// are shown and the children exist by then.
			go.SetActive(false);
			var hints = go.AddComponent<HintManager>();
			hints.currentProblem = LevelScene.Child<Text>(go, "CurrentProblem").gameObject;
			hints.Hint = LevelScene.Child<Text>(go, "Hint").gameObject;
			hints.Solution = LevelScene.Child<Text>(go, "Solution").gameObject;
			hints.hintButton = LevelScene.Child<Button>(go, "HintButton").gameObject;
			hints.hintButtonText = LevelScene.Child<Text>(go, "HintButtonText").gameObject;
			hints.hintButtonText.AddComponent<Shadow>();
			hints.notesButton = LevelScene.Child<Button>(go, "NotesButton").gameObject;
			return hints;
		}

		/// <summary>The text box's lines, "prefix 0" .. in English.</summary>
		public static LanguageManager Lines(GameObject textBox, string prefix, int count)
		{
			var lines = textBox.AddComponent<LanguageManager>();
			lines.englishLines = Enumerable.Range(0, count).Select(i => prefix + " " + i).ToArray();
			return lines;
		}

		public static Slot SlotOf(LevelScene level, string item)
		{
			// Only slots in use match, and the first match wins. Null means the item is not held;
			// the tests use that to check an item is gone.
			return level.Slots.FirstOrDefault(slot => slot.inUse && slot.currentItem == item);
		}

		/// <summary>Opens the inventory if it is closed (I), lets it come down, and clicks the item's slot, whose button calls
		/// CursorManager.InventoryClick: the cursor then holds the item.</summary>
		public static void Hold(LevelScene level, string item)
		{
			if (!level.Inventory.showingDisplay)
			{
				EngineHost.SetKey(KeyCode.I, true);
				EngineHost.RunFrame();
				EngineHost.SetKey(KeyCode.I, false);
			}
			// Gives the inventory 0.5 s to come down before its slot is clicked.
			EngineHost.RunFor(0.5f);
			// Throws if the item is in no slot in use, since SlotOf then returns null.
			level.Cursor.InventoryClick(SlotOf(level, item).gameObject);
			EngineHost.RunFor(0.3f);
		}

		/// <summary>Holds the item, then clicks the target with it.</summary>
		public static void Use(LevelScene level, string item, GameObject target)
		{
			Hold(level, item);
			level.Click(target);
		}
	}
}
