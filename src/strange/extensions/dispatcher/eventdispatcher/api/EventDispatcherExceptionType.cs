namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>
	/// Exceptions thrown by the EventDispatcher.
	/// </summary>
	public enum EventDispatcherExceptionType
	{
		 /// No key found for this event. Key must be of type EventType. 
		EVENT_KEY_NULL = 0,
		 /// The event for this key is not the expected type.
		EVENT_TYPE_MISMATCH = 1,
		 /// A problem occurred with the target of the MethodInfo call. (Chances are the target is null.)
		TARGET_INVOCATION = 2,
	}
}
