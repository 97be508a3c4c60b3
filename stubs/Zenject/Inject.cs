// Stand-in for Zenject's [Inject] attribute, ITickable and its error type, written for this project
// from the game's callers (not Zenject's source). [Inject] marks fields, properties and methods, at any
// access level; DiContainer.Inject fills them by reflection.
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class InjectAttribute : Attribute
	{
	}

	/// <summary>Ticked once a frame, after Update, while the SceneContext whose container binds it lives.</summary>
	public interface ITickable
	{
		void Tick();
	}

	/// <summary>A binding that is missing, ambiguous or unusable.</summary>
	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}
}
