// Stand-in for StrangeIoC's signals, written from their use in src.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	/// <summary>
	/// Listeners are called in the order they were added, then the bound commands run. A listener
	/// is held once (delegate equality), and one added with AddOnce is dropped before it is called.
	/// Adding or removing during a dispatch is safe: a listener removed before its turn is skipped,
	/// one added during the dispatch waits for the next.
	/// </summary>
	public abstract class BaseSignal
	{
		sealed class Listener
		{
			public Delegate callback;
			public bool once;
		}

		readonly List<Listener> _listeners = new List<Listener>();

		/// <summary>Set by the command binder: runs the signal's commands with the arguments.</summary>
		internal Action<object[]> commands;

		/// <summary>Dispatch with the arguments in an array; typed listeners and commands get them
		/// as a typed Dispatch would give them.</summary>
		public void Dispatch(object[] args)
		{
			if (args == null)
				args = new object[0];
			foreach (var l in _listeners.ToArray())
			{
				if (!_listeners.Contains(l))
					continue;
				if (l.once)
					_listeners.Remove(l);
				Invoke(l.callback, args);
			}
			if (commands != null)
				commands(args);
		}

		private protected abstract void Invoke(Delegate callback, object[] args);

		private protected void Add(Delegate callback, bool once)
		{
			if (callback == null)
				return;
			var l = _listeners.Find(x => x.callback.Equals(callback));
			if (l == null)
				_listeners.Add(new Listener { callback = callback, once = once });
			else
				l.once &= once;
		}

		/// <summary>Removes the listener, whether added with AddListener or AddOnce.</summary>
		private protected void Remove(Delegate callback)
		{
			_listeners.RemoveAll(x => x.callback.Equals(callback));
		}

		private protected static T Arg<T>(object[] args, int i)
		{
			return i < args.Length && args[i] != null ? (T)args[i] : default(T);
		}
	}

	public class Signal : BaseSignal
	{
		public void AddListener(Action callback) { Add(callback, false); }
		public void AddOnce(Action callback) { Add(callback, true); }
		public void RemoveListener(Action callback) { Remove(callback); }
		public void Dispatch() { base.Dispatch(new object[0]); }

		private protected override void Invoke(Delegate callback, object[] args)
		{
			((Action)callback)();
		}
	}

	public class Signal<T> : BaseSignal
	{
		public void AddListener(Action<T> callback) { Add(callback, false); }
		public void AddOnce(Action<T> callback) { Add(callback, true); }
		public void RemoveListener(Action<T> callback) { Remove(callback); }
		public void Dispatch(T a) { base.Dispatch(new object[] { a }); }

		private protected override void Invoke(Delegate callback, object[] args)
		{
			((Action<T>)callback)(Arg<T>(args, 0));
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		public void AddListener(Action<T, U> callback) { Add(callback, false); }
		public void AddOnce(Action<T, U> callback) { Add(callback, true); }
		public void RemoveListener(Action<T, U> callback) { Remove(callback); }
		public void Dispatch(T a, U b) { base.Dispatch(new object[] { a, b }); }

		private protected override void Invoke(Delegate callback, object[] args)
		{
			((Action<T, U>)callback)(Arg<T>(args, 0), Arg<U>(args, 1));
		}
	}

	public class Signal<T, U, V> : BaseSignal
	{
		public void AddListener(Action<T, U, V> callback) { Add(callback, false); }
		public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }
		public void Dispatch(T a, U b, V c) { base.Dispatch(new object[] { a, b, c }); }

		private protected override void Invoke(Delegate callback, object[] args)
		{
			((Action<T, U, V>)callback)(Arg<T>(args, 0), Arg<U>(args, 1), Arg<V>(args, 2));
		}
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		public void AddListener(Action<T, U, V, W> callback) { Add(callback, false); }
		public void RemoveListener(Action<T, U, V, W> callback) { Remove(callback); }
		public void Dispatch(T a, U b, V c, W d) { base.Dispatch(new object[] { a, b, c, d }); }

		private protected override void Invoke(Delegate callback, object[] args)
		{
			((Action<T, U, V, W>)callback)(Arg<T>(args, 0), Arg<U>(args, 1), Arg<V>(args, 2), Arg<W>(args, 3));
		}
	}
}
