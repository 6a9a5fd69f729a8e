namespace TabTale.PublishingSdk
{
	/// <summary>
	/// The publishing SDK's session-start mark: a login begins a new session, so the next session
	/// start counts again. Nothing else in this game reads the mark.
	/// </summary>
	public static class SessionStartUtil
	{
		private static bool s_sessionStartReported;

		public static void ResetSessionStartFlag()
		{
			s_sessionStartReported = false;
			Logger.Log(LoggerModules.PsdkModule, "session start flag reset");
		}
	}
}
