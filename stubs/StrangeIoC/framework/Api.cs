// Stand-in for the StrangeIoC interfaces that the api files in src/strange name (framework, pool, event dispatcher), written from those files and from the callers.

namespace strange.framework.api
{
	/// <summary>Base of the api's bindings.</summary>
	public interface IBinding
	{
	}

	/// <summary>A set of bindings; a key's binding can be taken out.</summary>
	public interface IBinder
	{
		void Unbind<T>();
	}

	public interface IInstanceProvider
	{
		T GetInstance<T>();
	}

	/// <summary>Base of the api's IPool&lt;T&gt;; nothing in the game uses pools.</summary>
	public interface IManagedList
	{
	}
}

namespace strange.extensions.pool.api
{
	/// <summary>Base of the api's IPool&lt;T&gt;; nothing in the game uses pools.</summary>
	public interface IPool
	{
	}
}

namespace strange.extensions.pool.impl
{
	/// <summary>The pool type that IPooledCommandBinder.GetPool names; nothing in the game uses pools.</summary>
	public class Pool<T>
	{
	}
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>The type of IEvent.target; nothing in the game uses the event dispatcher.</summary>
	public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher
	{
	}
}
