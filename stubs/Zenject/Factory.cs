// Stand-in for Zenject's Factory<TValue>, written for this project from the game's callers
// (PauseMenuUI.Factory, GameSettingsUI.Factory, ModalDialogue.Factory), not Zenject's source.
// The game's factories are empty subclasses; DiContainer.BindFactory(...).FromPrefab(prefab) makes one
// and binds it. Create() instantiates the prefab, injects every MonoBehaviour of the new object and its
// children (after their Awake and OnEnable, before their Start) and returns its TValue component.
using UnityEngine;

namespace Zenject
{
	public abstract class Factory<TValue>
	{
		private DiContainer _container;
		private GameObject _prefab;

		internal void Setup(DiContainer container, GameObject prefab)
		{
			_container = container;
			_prefab = prefab;
		}

		public TValue Create()
		{
			if (_container == null)
			{
				throw new ZenjectException(GetType().FullName + " was not made by a container");
			}
			if (_prefab == null)
			{
				throw new ZenjectException(GetType().FullName + " has no prefab to create " + typeof(TValue).Name + " from");
			}
			var instance = Object.Instantiate(_prefab);
			var behaviours = instance.GetComponentsInChildren<MonoBehaviour>(true);
			foreach (var behaviour in behaviours)
			{
				_container.Inject(behaviour);
			}
			foreach (var behaviour in behaviours)
			{
				if (behaviour is TValue)
				{
					return (TValue)(object)behaviour;
				}
			}
			throw new ZenjectException("The prefab " + _prefab.name + " has no " + typeof(TValue).Name + " component");
		}
	}
}
