using System;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// Receives the log lines that pass their module's level.
	/// </summary>
	public interface ILoggerProvider
	{
		void Write(int level, string module, string message);
	}

	/// <summary>
	/// The framework's log. Each message has a level (Logger.Error 100, Warning 200, Info 300,
	/// Debug 400, Verbose 500) and a module; a module registered with level N prints the messages
	/// whose level is N or lower, so 200 shows errors and warnings, 500 shows everything.
	/// Works from the first line of the program (before any GameApplication) and from any thread.
	/// </summary>
	public static class Logger
	{
		public const int Error = 100;
		public const int Warning = 200;
		public const int Info = 300;
		public const int Debug = 400;
		public const int Verbose = 500;

		/// <summary>
		/// Level of modules registered without one, and of messages logged under a name.
		/// </summary>
		public const int DefaultLevel = Info;

		private const string DefaultModuleName = "General";

		private static readonly object s_lock = new object();
		private static readonly List<string> s_names = new List<string> { DefaultModuleName };
		private static readonly List<int> s_levels = new List<int> { DefaultLevel };

		private static ILoggerProvider s_provider = DefaultProvider();

		/// <summary>
		/// Where the lines go: the engine's console, and in a debug build also a log server once
		/// the debug panel connects one (ServerLoggerProvider). Set to null for the default again.
		/// </summary>
		public static ILoggerProvider Provider
		{
			get { return s_provider; }
			set { s_provider = value ?? DefaultProvider(); }
		}

		private static ILoggerProvider DefaultProvider()
		{
			ILoggerProvider console = new UnityLoggerProvider();
			return UnityEngine.Debug.isDebugBuild ? new ServerLoggerProvider(console) : console;
		}

		/// <summary>
		/// Returns the id to log under. A name registered again keeps its id and takes the new level.
		/// </summary>
		public static int RegisterModule(string name, int level = DefaultLevel)
		{
			lock (s_lock)
			{
				int id = s_names.IndexOf(name);
				if (id < 0)
				{
					s_names.Add(name);
					s_levels.Add(level);
					return s_names.Count - 1;
				}
				s_levels[id] = level;
				return id;
			}
		}

		public static void LogError(int module, string message)
		{
			Write(module, Error, message);
		}

		public static void LogError(string message)
		{
			Write(0, Error, message);
		}

		public static void LogError(string category, string message)
		{
			Write(0, Error, "[" + category + "] " + message);
		}

		public static void LogWarning(int module, string message)
		{
			Write(module, Warning, message);
		}

		public static void LogWarning(string message)
		{
			Write(0, Warning, message);
		}

		public static void LogWarning(string category, string message)
		{
			Write(0, Warning, "[" + category + "] " + message);
		}

		public static void Log(string message)
		{
			Write(0, Info, message);
		}

		public static void Log(int module, string format, params object[] args)
		{
			Write(module, Info, args.Length == 0 ? format : string.Format(format, args));
		}

		/// <summary>
		/// An exception is logged as an error, with its stack.
		/// </summary>
		public static void Log(int module, Exception exception)
		{
			Write(module, Error, exception.ToString());
		}

		public static void Log(string category, Exception exception)
		{
			Write(0, Error, "[" + category + "] " + exception);
		}

		/// <summary>
		/// The general entry, for the levels without their own method (GameApplication.PostLogDebug).
		/// </summary>
		public static void Write(int module, int level, string message)
		{
			string name;
			lock (s_lock)
			{
				if (module < 0 || module >= s_names.Count)
					module = 0;
				if (level > s_levels[module])
					return;
				name = s_names[module];
			}
			s_provider.Write(level, name, message);
		}

		/// <summary>
		/// Writes to the engine's console: errors with Debug.LogError, warnings with LogWarning,
		/// the rest with Log.
		/// </summary>
		private class UnityLoggerProvider : ILoggerProvider
		{
			public void Write(int level, string module, string message)
			{
				string line = "[" + module + "] " + message;
				if (level <= Error)
					UnityEngine.Debug.LogError(line);
				else if (level <= Warning)
					UnityEngine.Debug.LogWarning(line);
				else
					UnityEngine.Debug.Log(line);
			}
		}
	}
}
