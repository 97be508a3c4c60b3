// Stand-in for Zenject's SceneContext, written for this project (not Zenject's source); the game never
// names it, the scene holds it. It makes a container, runs its Installers' InstallBindings, injects every
// MonoBehaviour of the scene (active or not), and ticks the container's ITickables once a frame after
// Update (EngineHost.AddTickable) until it is destroyed.
//
// With the stand-in engine, Awake runs when the component is added, before the scene builder has set
// Installers or made the other objects. So: Awake installs only if Installers are already set; Start (which
// runs before every other Start of the scene when the SceneContext's object is created first) installs if
// that has not happened, then injects every scene MonoBehaviour not injected yet; a scene built by the engine is
// installed and injected as soon as its builder is done, before anyone hears OnLevelWasLoaded. Objects kept from an
// earlier scene by DontDestroyOnLoad are not the scene's and are left alone, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public class SceneContext : MonoBehaviour
	{
		/// <summary>Set by the scene: the installers to run, in order.</summary>
		public List<MonoInstaller> Installers = new List<MonoInstaller>();

		private DiContainer _container;
		private readonly List<Action> _ticks = new List<Action>();

		/// <summary>The scene's container; null until the installers have run.</summary>
		public DiContainer Container
		{
			get { return _container; }
		}

		private void Awake()
		{
			if (Installers != null && Installers.Count > 0)
			{
				Install();
				InjectScene();
			}
		}

		private void Start()
		{
			if (_container == null)
			{
				Install();
			}
			InjectScene();
		}

		// Zenject's SceneContext installs and injects in its Awake, when the whole scene wakes: here, once the scene's
		// builder has made every object, before any Start or OnLevelWasLoaded.
		internal override void EngineSceneBuilt()
		{
			Start();
		}

		private void OnDestroy()
		{
			foreach (var tick in _ticks)
			{
				EngineHost.RemoveTickable(tick);
			}
			_ticks.Clear();
		}

		private void Install()
		{
			_container = new DiContainer();
			if (Installers != null)
			{
				foreach (var installer in Installers)
				{
					if (installer == null)
					{
						continue;
					}
					installer.Container = _container;
					installer.InstallBindings();
				}
			}
			foreach (var bound in _container.ResolveAll(typeof(ITickable)))
			{
				Action tick = ((ITickable)bound).Tick;
				_ticks.Add(tick);
				EngineHost.AddTickable(tick);
			}
		}

		// Every MonoBehaviour on a scene object, active or not, once. A failed injection is reported like any
		// exception in a callback and the others go on.
		private void InjectScene()
		{
			var behaviours = new List<MonoBehaviour>();
			foreach (var go in EngineHost.SceneObjects().ToArray())
			{
				if (go == null || go.transform.root.gameObject._dontDestroyOnLoad)
				{
					continue;
				}
				behaviours.AddRange(go.GetComponents<MonoBehaviour>());
			}
			foreach (var behaviour in behaviours)
			{
				if (_container.WasInjected(behaviour))
				{
					continue;
				}
				try
				{
					_container.Inject(behaviour);
				}
				catch (Exception e)
				{
					EngineHost.ReportException(e, behaviour);
				}
			}
		}
	}
}
