// Stand-in for Unity's UnityEngine.CrashLog crash reporting service: there is no service here; Init only notes the call.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string crashReportingKey, string appVersion, string userId)
        {
            Debug.Log("CrashReporting.Init (no crash reporting service in this stand-in)");
        }
    }
}
