namespace strange.extensions.dispatcher.api
{
	/// <summary>
	/// Dispatcher-generated Exceptions.
	/// </summary>
	public enum DispatcherExceptionType
	{
		 /// No IEventDispatcherFactory supplied to the AbstractDispatcher constructor.
		NULL_FACTORY = 0,
		/// <summary>
		/// Values are explicit and start at 0 with NULL_FACTORY.
		/// </summary>
		ILLEGAL_CALLBACK_HANDLER = 1,
	}
}
