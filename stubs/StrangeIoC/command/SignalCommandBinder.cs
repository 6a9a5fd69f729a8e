// Stand-in for StrangeIoC's SignalCommandBinder, written from its use in src.
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
	/// <summary>
	/// Binding a signal also binds it for injection as a singleton (an existing injection binding,
	/// local or cross-context, is used as is), and the binder listens on that one instance.
	/// Each dispatch makes new commands, injected with the signal's arguments keyed by the types
	/// of its Signal&lt;...&gt; base, and runs them in the order they were added.
	/// </summary>
	public class SignalCommandBinder : ICommandBinder
	{
		static readonly Type[] _signalTypes = { typeof(Signal<>), typeof(Signal<,>), typeof(Signal<,,>), typeof(Signal<,,,>) };
		readonly Dictionary<Type, SignalCommandBinding> _bindings = new Dictionary<Type, SignalCommandBinding>();
		/// <summary>Retained commands are held here until released.</summary>
		readonly List<Command> _retained = new List<Command>();

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public ICommandBinding Bind<T>()
		{
			SignalCommandBinding binding;
			if (_bindings.TryGetValue(typeof(T), out binding))
				return binding;
			if (injectionBinder.GetBinding<T>() == null)
				injectionBinder.Bind<T>().ToSingleton();
			var signal = injectionBinder.GetInstance<T>() as BaseSignal;
			if (signal == null)
				throw new InvalidOperationException("StrangeIoC: " + typeof(T) + " is not a signal");
			binding = new SignalCommandBinding(typeof(T), signal, this);
			_bindings[typeof(T)] = binding;
			signal.commands += binding.Run;
			return binding;
		}

		public ICommandBinding SafeBind<T>()
		{
			return Bind<T>();
		}

		public ICommandBinding GetBinding<T>()
		{
			SignalCommandBinding binding;
			return _bindings.TryGetValue(typeof(T), out binding) ? binding : null;
		}

		internal void Run(SignalCommandBinding binding, object[] args)
		{
			if (binding.once)
			{
				_bindings.Remove((Type)binding.key);
				binding.signal.commands -= binding.Run;
			}
			var payload = Payload(binding.signal.GetType(), args);
			var commands = binding.commands.ToArray();
			if (binding.sequence)
				RunFrom(commands, 0, payload);
			else
				foreach (var c in commands)
					Execute(c, payload, null);
		}

		void RunFrom(Type[] commands, int i, Dictionary<Type, object> payload)
		{
			for (; i < commands.Length; i++)
			{
				int next = i + 1;
				if (!Execute(commands[i], payload, () => RunFrom(commands, next, payload)))
					return;
			}
		}

		/// <summary>False when the command was retained; then whenReleased runs at its Release.</summary>
		bool Execute(Type type, Dictionary<Type, object> payload, Action whenReleased)
		{
			var injector = (Injector)injectionBinder.injector;
			var command = (Command)injector.Instantiate(type, payload);
			injector.Inject(command, payload);
			command.Execute();
			if (!command.retained)
				return true;
			_retained.Add(command);
			command.whenReleased = () =>
			{
				_retained.Remove(command);
				if (whenReleased != null)
					whenReleased();
			};
			return false;
		}

		static Dictionary<Type, object> Payload(Type signalType, object[] args)
		{
			var payload = new Dictionary<Type, object>();
			var t = signalType;
			while (t != null && !(t.IsGenericType && _signalTypes.Contains(t.GetGenericTypeDefinition())))
				t = t.BaseType;
			if (t == null)
				return payload;
			var types = t.GetGenericArguments();
			for (int i = 0; i < types.Length; i++)
				if (!payload.ContainsKey(types[i]))
					payload[types[i]] = i < args.Length ? args[i] : null;
			return payload;
		}
	}

	public class SignalCommandBinding : ICommandBinding
	{
		readonly Type _key;
		readonly SignalCommandBinder _binder;
		internal readonly BaseSignal signal;
		internal readonly List<Type> commands = new List<Type>();
		internal bool once;
		internal bool sequence;

		internal SignalCommandBinding(Type key, BaseSignal signal, SignalCommandBinder binder)
		{
			_key = key;
			this.signal = signal;
			_binder = binder;
		}

		public object key { get { return _key; } }

		public ICommandBinding To<T>()
		{
			if (!commands.Contains(typeof(T)))
				commands.Add(typeof(T));
			return this;
		}

		public ICommandBinding Once()
		{
			once = true;
			return this;
		}

		public ICommandBinding InSequence()
		{
			sequence = true;
			return this;
		}

		internal void Run(object[] args)
		{
			_binder.Run(this, args);
		}
	}
}
