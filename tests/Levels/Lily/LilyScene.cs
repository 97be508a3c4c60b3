using System;
using Game.Tests.Level;
using UnityEngine;

namespace Game.Tests.Levels.Lily
{
	/// <summary>
	/// Lily's levels on top of LevelScene. In the big-world levels Lily is the player object that CameraInputChecker
	/// holds in its Synovo field (all its walking, freezing and item use go through that field), so LevelScene's
	/// player serves as her, named "Lily", with Lily's inventory; the main camera carries the parallax camera and the
	/// camera follower that these levels' managers reach for. Beside it: the scene's animated pieces and the hand
	/// that takes an item out of the inventory.
	/// </summary>
	public static class LilyScene
	{
		public static LevelScene Load(string sceneName, Action<LevelScene> addObjects = null)
		{
			return LevelScene.Load(sceneName, s =>
			{
				s.Player.name = "Lily";
				s.Inventory.playingAsLily = true;
				Stage(s);
				if (addObjects != null)
				{
					addObjects(s);
				}
			});
		}

		/// <summary>The parallax camera and camera follower on the main camera.</summary>
		public static void Stage(LevelScene s)
		{
			s.Camera.AddComponent<tk2dParallaxCamera>();
			s.Camera.AddComponent<CameraFollow>();
		}

		public static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>An inactive object with an animator whose default clip has that name and length (played as the object
		/// wakes when playAutomatically).</summary>
		public static GameObject Animation(string name, string clip, float seconds = 1f, bool playAutomatically = false)
		{
			var go = Inactive(name);
			go.AddComponent<MeshRenderer>();
			var animator = go.AddComponent<tk2dSpriteAnimator>();
			animator.DefaultClip = Clip(clip, seconds);
			animator.playAutomatically = playAutomatically;
			return go;
		}

		public static tk2dSpriteAnimationClip Clip(string name, float seconds)
		{
			return new tk2dSpriteAnimationClip { name = name, fps = 10f, frameCount = Mathf.RoundToInt(seconds * 10f) };
		}

		/// <summary>A sound-effects player with that many one-second clips.</summary>
		public static SFXManager Sounds(int count)
		{
			var go = new GameObject("SFX");
			go.AddComponent<AudioSource>();
			var sfx = go.AddComponent<SFXManager>();
			sfx.clips = new AudioClip[count];
			for (int i = 0; i < count; i++)
			{
				sfx.clips[i] = EngineHost.NewAudioClip("SFX" + i, 1f);
			}
			return sfx;
		}

		/// <summary>The mouse wheel shows the inventory and a press on the item's slot takes it in hand: the slot's event
		/// trigger hands it to CursorManager.InventoryClick while the cursor's own raycast sees the slot too.</summary>
		public static void Take(LevelScene level, string item)
		{
			level.ShowInventoryWithTheWheel();
			var slot = Array.Find(level.Slots, s => s.currentItem == item).gameObject;
			level.PointAt(slot);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, true);
			level.Cursor.InventoryClick(slot);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, false);
			EngineHost.RunFor(0.5f);
		}
	}
}
