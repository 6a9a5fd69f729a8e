/*
 * Implements the analytics service with no effect: each Log method ignores its id and parameters,
 * and the initializer wraps an iterator that ends on its first step, so the task finishes without
 * doing any work.
 */
using System.Collections;

namespace TabTale.Analytics
{
	public class NullAnalytics : IAnalyticsService
	{
        public NullAnalytics()
        {

        }
		public void LogEvent(string id, System.Collections.Generic.IDictionary<string, string> parameters)
		{
                ;
        }

		public void LogStartEvent(string id, System.Collections.Generic.IDictionary<string, string> parameters)
		{
                ;
		}

		public void LogEndEvent(string id, System.Collections.Generic.IDictionary<string, string> parameters)
		{
                ;
		}

		public void LogEndSession()
		{
                ;
        }

        public ITask GetInitializer(IServiceResolver container)
        {
            return container.TaskFactory.FromEnumerableAction(Init, "NullAnalytics");
        }

        IEnumerator Init()
        {
            yield break;
        }
    }
}
