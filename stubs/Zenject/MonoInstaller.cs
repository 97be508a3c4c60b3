// Stand-in for Zenject's MonoInstaller, written for this project from the game's caller (MainInstaller.cs),
// not Zenject's source. A SceneContext sets Container, then calls InstallBindings.
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		public DiContainer Container { get; internal set; }

		public virtual void InstallBindings()
		{
		}
	}
}
