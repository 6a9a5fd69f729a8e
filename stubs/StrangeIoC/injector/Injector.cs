// Stand-in for StrangeIoC's injector, written from its use in src.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	/// <summary>Makes and injects objects from one binder. A payload (type to value) takes
	/// precedence over the binder for the types it holds; commands get their signal's arguments
	/// this way.</summary>
	public class Injector : IInjector
	{
		static readonly ConcurrentDictionary<Type, PropertyInfo[]> _setters = new ConcurrentDictionary<Type, PropertyInfo[]>();
		static readonly ConcurrentDictionary<Type, MethodInfo[]> _postConstructors = new ConcurrentDictionary<Type, MethodInfo[]>();
		readonly InjectionBinder _binder;

		internal Injector(InjectionBinder binder)
		{
			_binder = binder;
		}

		public object Inject(object target)
		{
			return Inject(target, null);
		}

		/// <summary>Sets every public [Inject] property, inherited ones included, then calls the
		/// [PostConstruct] methods. A key with no binding leaves its property as it was.</summary>
		internal object Inject(object target, IDictionary<Type, object> payload)
		{
			if (target == null)
				return null;
			var type = target.GetType();
			foreach (var p in Setters(type))
			{
				object value;
				if (TryLookup(p.PropertyType, payload, out value))
					p.SetValue(target, value);
			}
			foreach (var m in PostConstructors(type))
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			return target;
		}

		/// <summary>Uses the parameterless constructor, else the public one with most parameters,
		/// whose arguments come from the payload or the binder.</summary>
		internal object Instantiate(Type type, IDictionary<Type, object> payload)
		{
			if (type.IsAbstract)
				throw new InvalidOperationException("StrangeIoC: cannot make an instance of " + type + "; bind it To a concrete type");
			var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).LastOrDefault();
			if (ctor == null || type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
			var args = ctor.GetParameters().Select(a =>
			{
				object value;
				TryLookup(a.ParameterType, payload, out value);
				return value;
			}).ToArray();
			return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		bool TryLookup(Type key, IDictionary<Type, object> payload, out object value)
		{
			if (payload != null && payload.TryGetValue(key, out value))
				return true;
			var binding = _binder.Find(key);
			if (binding == null)
			{
				UnityEngine.Debug.LogWarning("StrangeIoC: nothing is bound to " + key + "; left empty");
				value = null;
				return false;
			}
			value = _binder.Resolve(binding);
			return true;
		}

		static PropertyInfo[] Setters(Type type)
		{
			return _setters.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanWrite && p.GetIndexParameters().Length == 0 && Attribute.IsDefined(p, typeof(InjectAttribute), true))
				.ToArray());
		}

		static MethodInfo[] PostConstructors(Type type)
		{
			return _postConstructors.GetOrAdd(type, t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(m => m.GetParameters().Length == 0 && Attribute.IsDefined(m, typeof(PostConstructAttribute), true))
				.ToArray());
		}
	}
}
