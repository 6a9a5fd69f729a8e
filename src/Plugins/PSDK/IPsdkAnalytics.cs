/*
 * Analytics service contract for plain and timed event logging, ending timed events, complex
 * events and purchase reporting.
 */
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkAnalytics : IPsdkService
    {
        /// <summary>
        /// This overload takes a long targets value and object-valued parameters; the other
        /// LogEvent takes string-valued parameters and no targets.
        /// </summary>
        void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed);
        void EndLogEvent(string eventName, IDictionary<string, object> eventParams);
        void LogEvent(string eventName, IDictionary<string, string> eventParams, bool timed);
        void EndLogEvent(string eventName, IDictionary<string, string> eventParams);
        void LogComplexEvent(string eventName, IDictionary<string, object> eventParams);
        void ReportPurchase(string price, string currency, string productId);

        IPsdkAnalytics GetImplementation();
    }
}
