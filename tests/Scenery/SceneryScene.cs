using System;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace Game.Tests.Scenery
{
	/// <summary>The objects a level holds for its camera and scenery, as Unity loads them.</summary>
	internal static class SceneryScene
	{
		/// <summary>A scene object whose serialized fields are set before it wakes, as a loaded scene's are.</summary>
		public static T Add<T>(string name, Action<T> fields = null, string tag = null) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (tag != null)
			{
				// The tag is set before activation so the object can already be found by tag while
				// it and others wake.
				go.tag = tag;
			}
			var component = go.AddComponent<T>();
			if (fields != null)
			{
				fields(component);
			}
			go.SetActive(true);
			return component;
		}

		/// <summary>A box collider of that size at that place.</summary>
		public static BoxCollider Box(Component on, Vector3 position, float size, bool trigger)
		{
			on.transform.position = position;
			var box = on.gameObject.AddComponent<BoxCollider>();
			box.size = Vector3.one * size;
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>The scene's injection, the Main Camera a walking level has (follow, cursor, click input,
		/// parallax layers) and Synovo, who walks where the player clicks.</summary>
		public static SynovoBigWorldMovement Level(out Camera camera)
		{
			var context = new GameObject("SceneContext").AddComponent<SceneContext>();
			// The installer goes on the scene context so later components can receive injection
			// from it.
			context.Installers.Add(context.gameObject.AddComponent<MainInstaller>());

			var animation = new GameObject("SynovoAnimation").AddComponent<tk2dSpriteAnimator>();
			animation.DefaultClip = new tk2dSpriteAnimationClip { name = "Idle_DownRight", wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop };
			var synovo = Add<SynovoBigWorldMovement>("Synovo", s => s.myAnimationObject = animation.gameObject, "Player");
			synovo.gameObject.AddComponent<NavMeshAgent>().speed = 20f;
			Box(synovo, Vector3.zero, 2f, false);
			// worldPositionStays is false, so the animation keeps a zero local offset and sits
			// exactly on Synovo.
			animation.transform.SetParent(synovo.transform, false);

			var text = Add<CursorText>("CursorText");
			text.gameObject.AddComponent<UnityEngine.UI.Text>();
			var pointer = new GameObject("JoyStickCursor").AddComponent<JoyStickCursor>();
			var input = new GameObject("JoyStickInput").AddComponent<JoyStickCursor>();

			var main = new GameObject("Main Camera");
			// Camera.main finds this camera by the MainCamera tag, and Click depends on that.
			main.tag = "MainCamera";
			camera = main.AddComponent<Camera>();
			camera.orthographicSize = 40f;
			var follow = main.AddComponent<CameraFollow>();
			follow.target = synovo.gameObject;
			follow.followTarget = true;
			var cursor = main.AddComponent<CursorManager>();
			cursor.cursorTextHolder = text.gameObject;
			cursor.joyStickCursor = pointer.transform;
			cursor.joystickInput = input.transform;
			main.AddComponent<CameraInputChecker>().Synovo = synovo.gameObject;
			main.AddComponent<tk2dParallaxCamera>().layers = new[] { new tk2dParallaxLayer(), new tk2dParallaxLayer(), new tk2dParallaxLayer() };
			return synovo;
		}

		/// <summary>Points at the object and clicks it for one frame.</summary>
		public static void Click(Component target)
		{
			EngineHost.MousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
			// The button is held for one frame, then released with a second frame so the release
			// is seen and the button is up for the next step.
			EngineHost.SetMouseButton(0, true);
			EngineHost.RunFrame();
			EngineHost.SetMouseButton(0, false);
			EngineHost.RunFrame();
		}

		/// <summary>Runs frames until the condition holds, for at most that many seconds of game time.</summary>
		public static bool RunUntil(Func<bool> done, float seconds)
		{
			// Time advances by FrameTime per frame, so at most about seconds / FrameTime frames
			// run.
			for (float t = 0f; t < seconds && !done(); t += EngineHost.FrameTime)
			{
				EngineHost.RunFrame();
			}
			// The condition is checked again, so one met on the final frame still counts.
			return done();
		}
	}
}
