// Stands in for Unity's crash reporting (UnityEngine.CrashLog): it does nothing.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string apiKey, string appVersion, string userId)
        {
        }
    }
}
