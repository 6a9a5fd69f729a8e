using System.Collections.Generic;

namespace TabTale.Analytics
{
	/// <summary>
	/// An analytics backend that takes named events with string parameters, timed events and the
	/// end of the session.
	/// </summary>
	public interface IAnalyticsService : IService
	{
		void LogEvent(string id, IDictionary<string, string> parameters);

		void LogStartEvent(string id, IDictionary<string, string> parameters);

		void LogEndEvent(string id, IDictionary<string, string> parameters);

		void LogEndSession();
	}
}
