// Stand-in for Zenject's DiContainer and its binding chain, written for this project from the game's
// callers (MainInstaller.cs), not Zenject's source. Bindings are instances only:
//   Container.Bind<T>().FromInstance(x).AsSingle();
//   Container.BindAllInterfacesAndSelf<T>().FromInstance(x);
//   Container.BindFactory<TContract, TFactory>().FromPrefab(prefab);
// plus Resolve<T>(), HasBinding<T>() and Inject(object). The binder class names are this stand-in's own.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
	public class DiContainer
	{
		// Contract type -> the instances bound to it, in binding order.
		private readonly Dictionary<Type, List<object>> _bindings = new Dictionary<Type, List<object>>();

		// What Inject has filled, compared by reference (UnityEngine.Object overrides Equals).
		private readonly HashSet<object> _injected = new HashSet<object>(ReferenceComparer.Instance);

		public FromBinderGeneric<TContract> Bind<TContract>()
		{
			return new FromBinderGeneric<TContract>(this, new[] { typeof(TContract) });
		}

		/// <summary>Binds the instance given next to T and to every interface T implements.</summary>
		public FromBinderGeneric<T> BindAllInterfacesAndSelf<T>()
		{
			var contracts = new List<Type> { typeof(T) };
			contracts.AddRange(typeof(T).GetInterfaces());
			return new FromBinderGeneric<T>(this, contracts.ToArray());
		}

		public FactoryFromBinder<TContract, TFactory> BindFactory<TContract, TFactory>()
			where TFactory : Factory<TContract>, new()
		{
			return new FactoryFromBinder<TContract, TFactory>(this);
		}

		public bool HasBinding<TContract>()
		{
			return HasBinding(typeof(TContract));
		}

		public bool HasBinding(Type contract)
		{
			List<object> list;
			return _bindings.TryGetValue(contract, out list) && list.Count > 0;
		}

		public TContract Resolve<TContract>()
		{
			return (TContract)Resolve(typeof(TContract), null);
		}

		/// <summary>Fills the [Inject] fields and properties, then calls the [Inject] methods, base classes first.</summary>
		public void Inject(object injectable)
		{
			if (injectable == null)
			{
				throw new ArgumentNullException("injectable");
			}
			_injected.Add(injectable);
			var chain = new List<Type>();
			for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (var t in chain)
			{
				foreach (var field in t.GetFields(flags))
				{
					if (field.IsDefined(typeof(InjectAttribute), false))
					{
						field.SetValue(injectable, Resolve(field.FieldType, injectable));
					}
				}
				foreach (var property in t.GetProperties(flags))
				{
					if (!property.IsDefined(typeof(InjectAttribute), false))
					{
						continue;
					}
					var setter = property.GetSetMethod(true);
					if (setter == null)
					{
						throw new ZenjectException("[Inject] property " + t.Name + "." + property.Name + " has no setter");
					}
					setter.Invoke(injectable, new[] { Resolve(property.PropertyType, injectable) });
				}
			}
			foreach (var t in chain)
			{
				foreach (var method in t.GetMethods(flags))
				{
					if (!method.IsDefined(typeof(InjectAttribute), false))
					{
						continue;
					}
					var parameters = method.GetParameters();
					var args = new object[parameters.Length];
					for (int i = 0; i < parameters.Length; i++)
					{
						args[i] = Resolve(parameters[i].ParameterType, injectable);
					}
					try
					{
						method.Invoke(injectable, args);
					}
					catch (TargetInvocationException e)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
					}
				}
			}
		}

		internal bool WasInjected(object o)
		{
			return _injected.Contains(o);
		}

		/// <summary>Every instance bound to that contract, in binding order.</summary>
		internal List<object> ResolveAll(Type contract)
		{
			List<object> list;
			return _bindings.TryGetValue(contract, out list) ? new List<object>(list) : new List<object>();
		}

		internal void AddBinding(Type[] contracts, object instance)
		{
			foreach (var contract in contracts)
			{
				if (instance != null && !contract.IsInstanceOfType(instance))
				{
					throw new ZenjectException("Cannot bind " + instance.GetType().FullName + " to " + contract.FullName);
				}
				List<object> list;
				if (!_bindings.TryGetValue(contract, out list))
				{
					list = new List<object>();
					_bindings[contract] = list;
				}
				list.Add(instance);
			}
		}

		private object Resolve(Type contract, object injectingInto)
		{
			List<object> list;
			string where = injectingInto == null ? "" : " while injecting into " + injectingInto.GetType().FullName;
			if (!_bindings.TryGetValue(contract, out list) || list.Count == 0)
			{
				throw new ZenjectException("Unable to resolve " + contract.FullName + where + ": nothing is bound to it");
			}
			if (list.Count > 1)
			{
				throw new ZenjectException("Unable to resolve " + contract.FullName + where + ": " + list.Count + " bindings match");
			}
			return list[0];
		}
	}

	internal sealed class ReferenceComparer : IEqualityComparer<object>
	{
		public static readonly ReferenceComparer Instance = new ReferenceComparer();

		public new bool Equals(object a, object b)
		{
			return ReferenceEquals(a, b);
		}

		public int GetHashCode(object o)
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
		}
	}

	/// <summary>The step after Bind: where the instance comes from.</summary>
	public class FromBinderGeneric<TContract>
	{
		private readonly DiContainer _container;
		private readonly Type[] _contracts;

		internal FromBinderGeneric(DiContainer container, Type[] contracts)
		{
			_container = container;
			_contracts = contracts;
		}

		public ScopeBinder FromInstance(TContract instance)
		{
			_container.AddBinding(_contracts, instance);
			return new ScopeBinder();
		}
	}

	/// <summary>The last step: an instance binding is always one object, so AsSingle changes nothing.</summary>
	public class ScopeBinder
	{
		public void AsSingle()
		{
		}
	}

	/// <summary>The step after BindFactory: binds a TFactory whose Create() instantiates the prefab.</summary>
	public class FactoryFromBinder<TContract, TFactory>
		where TFactory : Factory<TContract>, new()
	{
		private readonly DiContainer _container;

		internal FactoryFromBinder(DiContainer container)
		{
			_container = container;
		}

		public void FromPrefab(GameObject prefab)
		{
			var factory = new TFactory();
			factory.Setup(_container, prefab);
			_container.AddBinding(new[] { typeof(TFactory) }, factory);
		}
	}
}
