using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utils
{
	public static class GameObjectExtensions
	{
		// The string is an object's name ("MainMenuCanvas", "SignedInUser", "LB"); inactive objects count, since Menu activates the canvases it finds.
		public static GameObject FindGameObjectWithComponent<T>(this GameObject gameObject, string name) where T : Component
		{
			return gameObject.FindGameObjectsWithComponent<T>(name).FirstOrDefault();
		}

		public static IEnumerable<GameObject> FindGameObjectsWithComponent<T>(this GameObject gameObject, string name) where T : Component
		{
			return gameObject.GetComponentsInChildren<T>(true)
				.Select(component => component.gameObject)
				.Where(child => child.name == name)
				.Distinct()
				.ToList();
		}
	}
}
