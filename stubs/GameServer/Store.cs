// Stand-in for the game's server: keeps players, parties and uploaded files in a folder, one JSON
// file per player and per party.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A stored player: id, current token, the states the game sent (playerData), its shared rows
    /// (each with the time it last changed) and the times its states and shared rows last changed.
    /// </summary>
    public class Player
    {
        public long Id;
        public JsonObject Doc;

        public string Token { get { return (string)Doc["token"]; } set { Doc["token"] = value; } }
        public JsonObject PlayerData { get { return Doc["playerData"].AsObject(); } }
        public JsonObject Shared { get { return Doc["shared"].AsObject(); } }
        public string LastStateUpdate { get { return (string)Doc["lastStateUpdate"]; } set { Doc["lastStateUpdate"] = value; } }
        public string LastSharedUpdate { get { return (string)Doc["lastSharedUpdate"]; } set { Doc["lastSharedUpdate"] = value; } }

        public JsonObject State(string name)
        {
            return PlayerData[name] as JsonObject;
        }

        /// <summary>
        /// Adds or replaces a shared row (by its "id") and stamps it.
        /// </summary>
        public void PutShared(string table, JsonObject row, string stamp)
        {
            JsonArray rows = Shared[table] as JsonArray;
            if (rows == null)
            {
                rows = new JsonArray();
                Shared[table] = rows;
            }
            string id = row["id"].ToString();
            JsonNode old = rows.FirstOrDefault(r => r["row"]["id"].ToString() == id);
            if (old != null) rows.Remove(old);
            rows.Add(new JsonObject { ["stamp"] = stamp, ["row"] = row.DeepClone() });
            LastSharedUpdate = stamp;
        }

        /// <summary>
        /// The shared rows changed after the given time (all of them when it is null), by table;
        /// every table is listed, empty or not.
        /// </summary>
        public JsonObject SharedSince(DateTime? since, ICollection<string> skipIds = null)
        {
            var result = new JsonObject();
            foreach (var table in Shared)
            {
                var rows = new JsonArray();
                foreach (JsonNode entry in table.Value.AsArray())
                {
                    if (since.HasValue && Stamps.Parse((string)entry["stamp"]) <= since.Value) continue;
                    if (skipIds != null && skipIds.Contains(table.Key + "/" + entry["row"]["id"])) continue;
                    rows.Add(entry["row"].DeepClone());
                }
                result[table.Key] = rows;
            }
            return result;
        }
    }

    public class Store
    {
        readonly string _playersDir;
        readonly string _partiesDir;
        readonly string _filesDir;
        readonly Dictionary<long, Player> _players = new Dictionary<long, Player>();

        public Store(string folder)
        {
            _playersDir = Path.Combine(folder, "players");
            _partiesDir = Path.Combine(folder, "parties");
            _filesDir = Path.Combine(folder, "files");
            Directory.CreateDirectory(_playersDir);
            Directory.CreateDirectory(_partiesDir);
            Directory.CreateDirectory(_filesDir);

            foreach (string file in Directory.GetFiles(_playersDir, "*.json"))
            {
                long id;
                if (!long.TryParse(Path.GetFileNameWithoutExtension(file), out id)) continue;
                _players[id] = new Player { Id = id, Doc = JsonNode.Parse(File.ReadAllText(file)).AsObject() };
            }
        }

        public IEnumerable<Player> Players { get { return _players.Values; } }

        public Player Get(long id)
        {
            Player player;
            return _players.TryGetValue(id, out player) ? player : null;
        }

        public Player ByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return _players.Values.FirstOrDefault(p => p.Token == token);
        }

        /// <summary>
        /// A new player with the next free id, the given starting states and the four shared
        /// tables, empty.
        /// </summary>
        public Player Create(JsonObject startingStates, string now)
        {
            long id = _players.Count == 0 ? 1 : _players.Keys.Max() + 1;
            var doc = new JsonObject
            {
                ["token"] = "",
                ["created"] = now,
                ["lastStateUpdate"] = now,
                ["lastSharedUpdate"] = now,
                ["playerData"] = startingStates.DeepClone(),
                ["shared"] = new JsonObject
                {
                    ["relation_shared"] = new JsonArray(),
                    ["rating_shared"] = new JsonArray(),
                    ["party_invitation_shared"] = new JsonArray(),
                    ["visit_shared"] = new JsonArray()
                }
            };
            var player = new Player { Id = id, Doc = doc };
            _players[id] = player;
            Save(player);
            return player;
        }

        public void Save(Player player)
        {
            WriteFile(Path.Combine(_playersDir, player.Id + ".json"), player.Doc.ToJsonString());
        }

        public string NextPartyId()
        {
            int n = Directory.GetFiles(_partiesDir, "*.json").Length + 1;
            while (File.Exists(Path.Combine(_partiesDir, n + ".json"))) n++;
            return n.ToString();
        }

        public void SaveParty(string id, JsonObject party)
        {
            WriteFile(Path.Combine(_partiesDir, id + ".json"), party.ToJsonString());
        }

        public JsonObject LoadParty(string id)
        {
            string path = Path.Combine(_partiesDir, SafeName(id) + ".json");
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : null;
        }

        public void SaveFile(string name, byte[] content)
        {
            string path = Path.Combine(_filesDir, SafeName(name));
            File.WriteAllBytes(path, content);
        }

        public byte[] LoadFile(string name)
        {
            string path = Path.Combine(_filesDir, SafeName(name));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Keeps a client-given name inside the folder: "visitSelfies/12" becomes "visitSelfies_12".
        /// </summary>
        public static string SafeName(string name)
        {
            var chars = name.Select(c => char.IsLetterOrDigit(c) || c == '-' || c == '.' ? c : '_').ToArray();
            string safe = new string(chars).TrimStart('.');
            return safe.Length == 0 ? "_" : safe;
        }

        static void WriteFile(string path, string text)
        {
            string temp = path + ".tmp";
            File.WriteAllText(temp, text);
            File.Move(temp, path, true);
        }
    }

    public static class Stamps
    {
        public static string Format(DateTime utc)
        {
            return utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }

        public static string FormatSeconds(DateTime utc)
        {
            return utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        /// <summary>
        /// A time the client sent back, or null when it is missing or not a time.
        /// </summary>
        public static DateTime? TryParse(string value)
        {
            DateTime time;
            if (string.IsNullOrEmpty(value) || !DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out time))
                return null;
            return time;
        }

        public static DateTime Parse(string value)
        {
            return TryParse(value) ?? DateTime.MinValue;
        }
    }
}
