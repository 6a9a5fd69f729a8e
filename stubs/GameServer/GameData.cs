// Stand-in for the game's server: the shipped game data it hands out (config tables and the
// new player's starting states), read from the game data folder.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// config/&lt;table&gt;.json holds one config table (an array of records with a string "id");
    /// newPlayer.json holds the new player's states by state name.
    /// </summary>
    public class GameData
    {
        public JsonObject Tables { get; private set; }
        public JsonObject NewPlayer { get; private set; }

        /// <summary>
        /// When the data last changed: the newest file's time.
        /// </summary>
        public DateTime Stamp { get; private set; }

        public GameData(string folder)
        {
            string configDir = Path.Combine(folder, "config");
            if (!Directory.Exists(configDir))
                throw new DirectoryNotFoundException("no game data at " + configDir);

            Tables = new JsonObject();
            string[] files = Directory.GetFiles(configDir, "*.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();
            foreach (string file in files)
                Tables[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file)).AsArray();

            string newPlayerFile = Path.Combine(folder, "newPlayer.json");
            NewPlayer = JsonNode.Parse(File.ReadAllText(newPlayerFile)).AsObject();

            DateTime newest = files.Concat(new[] { newPlayerFile }).Max(f => File.GetLastWriteTimeUtc(f));
            Stamp = new DateTime(newest.Ticks - newest.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        }
    }
}
