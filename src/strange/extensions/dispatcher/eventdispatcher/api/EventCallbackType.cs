namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>
	/// Used to return the type of callback detected.
	/// </summary>
	public enum EventCallbackType
	{
		/// <summary>
		/// Implicit values 0 to 2: NO_ARGUMENTS, ONE_ARGUMENT, NOT_FOUND.
		/// </summary>
		NO_ARGUMENTS,
		ONE_ARGUMENT,
		NOT_FOUND
	}
}
