// Stand-in for the game's server: its settings (port, game data folder, player storage folder).
using System;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// Each setting comes from a command-line argument, else an environment variable, else a default:
    /// --port / GAME_SERVER_PORT (8085), --data / GAME_DATA_DIR (the src/GameData folder of the
    /// checkout), --store / GAME_SERVER_STORE (a folder under the system's temp folder).
    /// </summary>
    public class Settings
    {
        public const int DefaultPort = 8085;

        public int Port = DefaultPort;
        public string DataDir;
        public string StoreDir;

        public static Settings FromArgs(string[] args)
        {
            var settings = new Settings();
            string port = Value(args, "--port", "GAME_SERVER_PORT");
            if (port != null) settings.Port = int.Parse(port);
            settings.DataDir = Value(args, "--data", "GAME_DATA_DIR") ?? FindGameData();
            settings.StoreDir = Value(args, "--store", "GAME_SERVER_STORE")
                ?? Path.Combine(Path.GetTempPath(), "citygirl-gameserver");
            return settings;
        }

        static string Value(string[] args, string name, string envName)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == name) return args[i + 1];
            string env = Environment.GetEnvironmentVariable(envName);
            return string.IsNullOrEmpty(env) ? null : env;
        }

        /// <summary>
        /// src/GameData, looked for upwards from the working folder, then from the program's folder.
        /// </summary>
        public static string FindGameData()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "GameData");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "GameData");
        }
    }
}
