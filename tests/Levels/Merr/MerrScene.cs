using System.Linq;
using System.Reflection;
using Game.Tests.Level;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Tests.Levels.Merr
{
	/// <summary>
	/// The pieces the Merr, shrine, monster and Bugsy levels hold beyond LevelScene: the camera's follow and parallax
	/// scripts, a second walker (Lily), animated objects, level loaders, sound and the scene managers' many objects.
	/// </summary>
	public static class MerrScene
	{
		/// <summary>Every GameObject field of the component that the test left unset gets an object of the field's
		/// name, inactive, as the scene holds the pieces a manager switches on later.</summary>
		public static void Fill(MonoBehaviour component)
		{
			// Only instance fields that are public or marked SerializeField, typed exactly
			// GameObject. NonPublic finds private fields of this type only, not those of base
			// classes.
			foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				// The cast makes == use Unity's comparison, so a destroyed object counts as unset
				// too.
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.FieldType == typeof(GameObject)
					&& (GameObject)field.GetValue(component) == null)
				{
					field.SetValue(component, Inactive(field.Name));
				}
			}
		}

		public static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>An object whose animator plays that clip (Play() plays it), lasting that long.</summary>
		public static GameObject Anim(string name, string clip, float seconds = 1f, bool active = false)
		{
			var go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			// Anim objects start inactive by default, so a clip first plays when the manager
			// switches its object on.
			go.AddComponent<tk2dSpriteAnimator>().DefaultClip = Clip(clip, seconds);
			go.SetActive(active);
			return go;
		}

		public static tk2dSpriteAnimationClip Clip(string name, float seconds)
		{
			// One frame shown at 1/seconds fps lasts exactly that long: 2 s gives fps 0.5.
			return new tk2dSpriteAnimationClip { name = name, fps = 1f / seconds, frameCount = 1 };
		}

		/// <summary>Adds the clip to the animator's library (made if need be).</summary>
		public static void AddClip(tk2dSpriteAnimator animator, string name, float seconds)
		{
			if (animator.Library == null)
			{
				animator.Library = new tk2dSpriteAnimation();
			}
			animator.Library.clips.Add(Clip(name, seconds));
		}

		/// <summary>A level exit that fades out and loads the named level through the loading scene.</summary>
		public static GameObject Loader(string name, string level)
		{
			var go = new GameObject(name);
			var loader = go.AddComponent<BigWorldLevelLoader>();
			loader.level = level;
			loader.blackFade = Fade(name + "Fade");
			return go;
		}

		/// <summary>The black screen a loader fades in.</summary>
		public static GameObject Fade(string name)
		{
			var fade = new GameObject(name);
			fade.AddComponent<MeshRenderer>();
			fade.AddComponent<BlacknessFade>();
			return fade;
		}

		/// <summary>True once the loading scene has been asked for with that level to load.</summary>
		public static bool Loading(string level)
		{
			// Fades and loads go through "LoadingScene", so the target shows only as LevelToLoad.
			return Application.loadedLevelName == "LoadingScene" && GameProgress.current.LevelToLoad == level;
		}

		public static GameObject Sounds(string name = "SFX")
		{
			var go = new GameObject(name);
			go.AddComponent<AudioSource>();
			var sfx = go.AddComponent<SFXManager>();
			// 25 one-second clips, "SFX0" to "SFX24".
			sfx.clips = Enumerable.Range(0, 25).Select(i => EngineHost.NewAudioClip("SFX" + i, 1f)).ToArray();
			return go;
		}

		/// <summary>The lines a manager shows, "L0", "L1"... in English.</summary>
		public static string[] Lines(int count)
		{
			return Enumerable.Range(0, count).Select(i => "L" + i).ToArray();
		}

		/// <summary>The Main Camera's follow and parallax scripts, which the staging triggers and cut-scenes use.</summary>
		public static void Staging(LevelScene s)
		{
			s.Camera.AddComponent<CameraFollow>();
			s.Camera.AddComponent<tk2dParallaxCamera>();
		}

		/// <summary>The scene object a manager holds in the named field.</summary>
		public static GameObject Field(MonoBehaviour manager, string name)
		{
			// Only public fields are found. For a misspelt name GetField returns null, so GetValue
			// throws.
			return (GameObject)manager.GetType().GetField(name).GetValue(manager);
		}

		/// <summary>A second character walking as Synovo does (Lily): NavMeshAgent, both movements, an animation child.</summary>
		public static GameObject Walker(string name, Vector3 position)
		{
			var go = LevelScene.Thing(name, "Untagged", position, new Vector3(10f, 20f, 10f));
			go.AddComponent<NavMeshAgent>().speed = 60f;
			var walk = go.AddComponent<SynovoBigWorldMovement>();
			var pad = go.AddComponent<ControllerMovement>();
			// Off by default, so the walker moves by its NavMeshAgent; scripts that need the pad
			// movement turn it on.
			pad.enabled = false;
			var animation = new GameObject(name + "Animation");
			animation.transform.SetParent(go.transform, false);
			animation.AddComponent<MeshRenderer>();
			animation.AddComponent<tk2dSpriteAnimator>().DefaultClip = Clip("Idle_DownRight", 1f);
			walk.myAnimationObject = animation;
			// The destination is its own spot, so it stands still until sent somewhere.
			walk.endDestination = position;
			pad.myAnimation = animation;
			return go;
		}

		/// <summary>A trigger box that a walker sets off by walking into it.</summary>
		public static GameObject Trigger(string name, Vector3 position, Vector3 size)
		{
			var go = LevelScene.Thing(name, "Untagged", position, size);
			go.GetComponent<Collider>().isTrigger = true;
			return go;
		}

		/// <summary>Takes the item from the inventory (the slot's pointer-down calls InventoryClick; the cursor holds
		/// the item on release) and uses it on the target. CursorManager lets the first click after choosing an item
		/// only end the choice, so the target is clicked twice.</summary>
		public static void Use(LevelScene level, string item, GameObject target)
		{
			// Half a second lets the level finish starting and the item reach its slot.
			EngineHost.RunFor(0.5f);
			level.Cursor.InventoryClick(level.Slots.First(slot => slot.currentItem == item).gameObject);
			// One frame for the cursor to take the item before the first click.
			EngineHost.RunFrame();
			level.Click(target);
			EngineHost.RunFor(0.5f);
			level.Click(target);
		}

		public static string Clip(GameObject animated)
		{
			var clip = animated.GetComponent<tk2dSpriteAnimator>().CurrentClip;
			return clip == null ? null : clip.name;
		}
	}
}
