using System;
using System.Reflection;
using Game.Tests.Level;
using UnityEngine;

namespace Game.Tests.Levels.Lab
{
	/// <summary>
	/// The lab, canteen, swamp and dam levels on LevelScene: the camera's Animator (the levels' camera moves are
	/// animations), the scene managers wired as their scenes wire them, and the animated props they switch on.
	/// </summary>
	public static class LabScene
	{
		/// <summary>LevelScene.Load with the camera's Animator and parallax script, which these levels' cameras carry.</summary>
		public static LevelScene Load(string sceneName, Action<LevelScene> addObjects)
		{
			return LevelScene.Load(sceneName, s =>
			{
				s.Camera.AddComponent<Animator>();
				s.Camera.AddComponent<tk2dParallaxCamera>();
				addObjects(s);
			});
		}

		/// <summary>Adds the component and gives each of its GameObject fields left unset an object of its own, named
		/// after the field, as the scene wires them (active, with nothing on it unless the test adds it).</summary>
		public static T Wired<T>(GameObject go) where T : MonoBehaviour
		{
			var behaviour = go.GetComponent<T>() ?? go.AddComponent<T>();
			foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(GameObject) && field.GetValue(behaviour) == null)
				{
					field.SetValue(behaviour, new GameObject(field.Name));
				}
			}
			return behaviour;
		}

		/// <summary>An SFXManager with its AudioSource and a dozen one-second clips.</summary>
		public static SFXManager Sounds(GameObject go)
		{
			go.AddComponent<AudioSource>();
			var sfx = go.AddComponent<SFXManager>();
			sfx.clips = new AudioClip[12];
			for (int i = 0; i < sfx.clips.Length; i++)
			{
				sfx.clips[i] = EngineHost.NewAudioClip(go.name + i, 1f);
			}
			return sfx;
		}

		/// <summary>A tk2d animation on the object: Play() plays its clip of that name and length, or it plays on its own
		/// when the object comes on (playAutomatically).</summary>
		public static tk2dSpriteAnimator Animation(GameObject go, string clip, float seconds = 1f, bool auto = false)
		{
			if (!go.GetComponent<MeshRenderer>())
			{
				go.AddComponent<MeshRenderer>();
			}
			var anim = go.GetComponent<tk2dSpriteAnimator>() ?? go.AddComponent<tk2dSpriteAnimator>();
			anim.DefaultClip = new tk2dSpriteAnimationClip { name = clip, fps = 10f, frameCount = (int)Math.Round(seconds * 10f) };
			anim.Library = new tk2dSpriteAnimation();
			anim.Library.clips.Add(anim.DefaultClip);
			anim.playAutomatically = auto;
			return anim;
		}

		/// <summary>A walk-over prop (tag and collider for the click, its Sentence), whose objectToAnimate plays that clip.</summary>
		public static WalkOverAnimateAndSpeak WalkOver(LevelScene s, string name, string tag, Vector3 position, string clip, GameObject sceneManager)
		{
			var go = LevelScene.Thing(name, tag, position, new Vector3(20f, 20f, 10f));
			go.AddComponent<Sentence>();
			var walk = go.AddComponent<WalkOverAnimateAndSpeak>();
			walk.myPlayer = s.Player;
			walk.desiredPlayerLocation = position + new Vector3(0f, -20f, 0f);
			walk.textDisplayBox = s.Subtitle.gameObject;
			walk.sceneManager = sceneManager;
			walk.inventoryManager = s.Inventory.gameObject;
			walk.objectToAnimate = new GameObject(name + "Animation");
			Animation(walk.objectToAnimate, clip, 1f);
			walk.objectToAnimate.SetActive(false);
			return walk;
		}

		/// <summary>The player takes that item from the inventory (put there first if it is not yet): the wheel opens
		/// the inventory and the item's slot is clicked (its button calls CursorManager.InventoryClick).</summary>
		public static void Hold(LevelScene s, string item)
		{
			if (!Array.Exists(s.Slots, slot => slot.inUse && slot.currentItem == item))
			{
				s.Inventory.FindAFreeSlot(item);
			}
			s.ShowInventoryWithTheWheel();
			s.Cursor.InventoryClick(Array.Find(s.Slots, slot => slot.inUse && slot.currentItem == item).gameObject);
			EngineHost.RunFor(0.5f);
		}

		/// <summary>A level loader (BigWorldLevelLoader) with its black fade, for the level that follows.</summary>
		public static BigWorldLevelLoader Loader(GameObject go, string level)
		{
			var loader = go.AddComponent<BigWorldLevelLoader>();
			loader.level = level;
			loader.blackFade = new GameObject("BlackFade");
			loader.blackFade.AddComponent<MeshRenderer>();
			loader.blackFade.AddComponent<BlacknessFade>();
			return loader;
		}
	}
}
