// Stand-in for StrangeIoC's injection binder, written from its use in src.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	/// <summary>One context's bindings. A key not bound here is looked up in CrossContextBinder.
	/// Instances are always made and injected through the binder that was asked, so a
	/// cross-context singleton sees the asking context's local bindings too.</summary>
	public class InjectionBinder : ICrossContextInjectionBinder
	{
		readonly Dictionary<Type, InjectionBinding> _bindings = new Dictionary<Type, InjectionBinding>();
		readonly Injector _injector;

		public InjectionBinder()
		{
			_injector = new Injector(this);
		}

		public IInjector injector { get { return _injector; } }

		public IInjectionBinder CrossContextBinder { get; set; }

		public IInjectionBinding Bind<T>()
		{
			InjectionBinding binding;
			if (_bindings.TryGetValue(typeof(T), out binding))
				return binding;
			return Add(typeof(T), new InjectionBinding(typeof(T), this));
		}

		public void Unbind<T>()
		{
			_bindings.Remove(typeof(T));
		}

		public IInjectionBinding GetBinding<T>()
		{
			return Find(typeof(T));
		}

		public T GetInstance<T>()
		{
			var instance = GetInstance(typeof(T));
			return instance == null ? default(T) : (T)instance;
		}

		/// <summary>Null, with a warning, when nothing is bound to the key.</summary>
		public object GetInstance(Type key)
		{
			var binding = Find(key);
			if (binding == null)
			{
				UnityEngine.Debug.LogWarning("StrangeIoC: nothing is bound to " + key);
				return null;
			}
			return Resolve(binding);
		}

		internal InjectionBinding Add(Type key, InjectionBinding binding)
		{
			InjectionBinding old;
			if (_bindings.TryGetValue(key, out old))
				return old;
			_bindings[key] = binding;
			return binding;
		}

		internal void Remove(Type key, InjectionBinding binding)
		{
			InjectionBinding old;
			if (_bindings.TryGetValue(key, out old) && old == binding)
				_bindings.Remove(key);
		}

		internal InjectionBinding Find(Type key)
		{
			InjectionBinding binding;
			if (_bindings.TryGetValue(key, out binding))
				return binding;
			var cross = CrossContextBinder as InjectionBinder;
			return cross != null && cross != this ? cross.Find(key) : null;
		}

		/// <summary>A singleton is stored before it is injected, so cycles between singletons
		/// resolve to the same instances.</summary>
		internal object Resolve(InjectionBinding binding)
		{
			switch (binding.type)
			{
				case InjectionBindingType.VALUE:
					if (binding.toInject && !binding.injected && binding.value != null)
					{
						binding.injected = true;
						_injector.Inject(binding.value, null);
					}
					return binding.value;
				case InjectionBindingType.SINGLETON:
					if (binding.value == null)
					{
						binding.value = _injector.Instantiate(binding.concrete, null);
						_injector.Inject(binding.value, null);
					}
					return binding.value;
				default:
					var o = _injector.Instantiate(binding.concrete, null);
					_injector.Inject(o, null);
					return o;
			}
		}
	}
}
