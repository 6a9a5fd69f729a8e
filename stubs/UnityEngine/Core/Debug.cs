// Stand-in for Unity's Debug and ILogger: messages go to the console (warnings and errors to standard error).
using System;

namespace UnityEngine
{
    internal enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>
    /// Only Log and LogError with a tag exist here. Unity's ILogger also has LogWarning,
    /// LogException, LogFormat and filtering members.
    /// </summary>
    public interface ILogger
    {
        void Log(string tag, object message);
        void LogError(string tag, object message);
    }

    public static class Debug
    {
        private static readonly ILogger s_logger = new ConsoleLogger();

        /// <summary>UNITY_DEBUG_BUILD=1 (or true) makes this a development build; a release build otherwise.</summary>
        public static bool isDebugBuild
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
                return setting == "1" || string.Equals(setting, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static ILogger logger { get { return s_logger; } }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        internal static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogType.Warning:
                    Console.Error.WriteLine("Warning: " + text);
                    break;
                case LogType.Exception:
                    Console.Error.WriteLine("Exception: " + text);
                    break;
                default:
                    Console.Error.WriteLine("Error: " + text);
                    break;
            }
        }

        private sealed class ConsoleLogger : ILogger
        {
            public void Log(string tag, object message) { Write(LogType.Log, tag + ": " + message); }

            public void LogError(string tag, object message) { Write(LogType.Error, tag + ": " + message); }
        }
    }
}
