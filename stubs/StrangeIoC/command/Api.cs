// Stand-in for StrangeIoC's command binder interfaces, written from their use in src.
using strange.framework.api;

namespace strange.extensions.command.api
{
	/// <summary>Binds a signal type to the commands its dispatches run.</summary>
	public interface ICommandBinder
	{
		/// <summary>The signal's binding, made if missing.</summary>
		ICommandBinding Bind<T>();
		/// <summary>Same as Bind: adds to the binding that exists for the signal, if any.</summary>
		ICommandBinding SafeBind<T>();
		/// <summary>The signal's binding, or null.</summary>
		ICommandBinding GetBinding<T>();
	}

	public interface ICommandBinding : IBinding
	{
		/// <summary>Appends a command; one already in the binding is not added again.</summary>
		ICommandBinding To<T>();
		/// <summary>The binding is removed at its first dispatch, commands added later included.</summary>
		ICommandBinding Once();
		/// <summary>Each command, added before or after, waits until the one before it is done.</summary>
		ICommandBinding InSequence();
	}
}
