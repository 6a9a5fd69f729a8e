namespace TabTale.CityGirl
{
	/// <summary>
	/// Names of the debug events ConnectionHandler reports; the request type is appended.
	/// </summary>
	public static class SampledEvents
	{
		public const string ConnectionHandler_SendRequest = "ConnectionHandler_SendRequest";
	}
}
