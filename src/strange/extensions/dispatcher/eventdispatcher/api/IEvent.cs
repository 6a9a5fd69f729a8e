namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>
	/// Abstraction for the default event class. Events are the package of 
	/// information passed between client and server via the EventDispatcher.
	/// </summary>
	public interface IEvent
	{
		/// <summary>
		/// All three members are settable, so an event object can change after it is dispatched.
		/// </summary>
		object type {set;get;}
		IEventDispatcher target {set;get;}
		object data {set;get;}
	}
}
