// Stand-in for StrangeIoC's injection binding, written from its use in src.
using System;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	public class InjectionBinding : IInjectionBinding
	{
		readonly Type _key;
		InjectionBinder _owner;
		internal Type concrete;
		internal InjectionBindingType type = InjectionBindingType.DEFAULT;
		/// <summary>The value, or the singleton once it is made.</summary>
		internal object value;
		internal bool toInject = true;
		internal bool injected;

		internal InjectionBinding(Type key, InjectionBinder owner)
		{
			_key = key;
			_owner = owner;
			concrete = key;
		}

		public IInjectionBinding To<T>()
		{
			if (concrete != typeof(T))
			{
				concrete = typeof(T);
				if (type == InjectionBindingType.SINGLETON)
					value = null;
			}
			return this;
		}

		/// <summary>Lazy: the instance is made on first use. An instance already made is kept,
		/// so binding a key again keeps one shared instance.</summary>
		public IInjectionBinding ToSingleton()
		{
			if (type != InjectionBindingType.SINGLETON)
			{
				type = InjectionBindingType.SINGLETON;
				value = null;
				injected = false;
			}
			return this;
		}

		/// <summary>Null is a legal value; it is handed out as is.</summary>
		public IInjectionBinding ToValue(object o)
		{
			type = InjectionBindingType.VALUE;
			value = o;
			injected = false;
			return this;
		}

		/// <summary>ToInject(false): a value is handed out without being injected.</summary>
		public IInjectionBinding ToInject(bool b)
		{
			toInject = b;
			return this;
		}

		/// <summary>Moves the binding into the binder shared by all contexts. A binding that is
		/// already there for the key is kept.</summary>
		public IInjectionBinding CrossContext()
		{
			var cross = _owner.CrossContextBinder as InjectionBinder;
			if (cross == null || cross == _owner)
				return this;
			_owner.Remove(_key, this);
			_owner = cross;
			return cross.Add(_key, this);
		}
	}
}
