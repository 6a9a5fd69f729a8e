using System;

namespace TabTale
{
    /// <summary>
    /// Diagnostics for debugging sessions.
    /// </summary>
    public static class Debugger
    {
        /// <summary>
        /// Logs the managed memory in use (at the asset manager's debug level).
        /// </summary>
        public static void LogMemory()
        {
            Logger.Log(LoggerModules.AssetManager, "managed memory in use: {0:N0} bytes", GC.GetTotalMemory(false));
        }
    }
}
