// Stand-in for the game's server: answers, on 127.0.0.1, the requests the game's ConnectionHandler
// makes (login, GetData, SyncData, time, avatar, random player, parties, visits, grade, files,
// social state), from the shipped game data and what players have stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        readonly Settings _settings;
        readonly GameData _data;
        readonly Store _store;
        readonly HttpListener _listener = new HttpListener();
        readonly object _lock = new object();
        Thread _thread;
        bool _stopped;

        public Server(Settings settings)
        {
            _settings = settings;
            _data = new GameData(settings.DataDir);
            _store = new Store(settings.StoreDir);
            _listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get { return "http://127.0.0.1:" + _settings.Port + "/"; } }

        public Store Store { get { return _store; } }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
            // A request being answered finishes writing its store first; none is answered after.
            lock (_lock) _stopped = true;
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        /// <summary>
        /// The answer to one request: an HTTP status and a JSON body, or raw bytes for a file.
        /// </summary>
        class Reply
        {
            public int Status = 200;
            public string Json;
            public byte[] Bytes;
            public string ContentType = "application/json";
        }

        void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                lock (_lock)
                    reply = _stopped ? Error(503, 503, "Service Unavailable", "stopped") : Route(context.Request, body);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game server stand-in: " + e);
                reply = Error(500, 500, "Internal Server Error", e.Message);
            }

            try
            {
                byte[] bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Json);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        Reply Route(HttpListenerRequest request, string body)
        {
            string[] path = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var query = request.QueryString;
            bool post = string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            string token = request.Headers["token"];
            string first = path.Length > 0 ? path[0] : "";

            if (first == "time")
                return Ok(new JsonObject { ["serverTime"] = Now() });
            if (first == "version")
                return Ok(new JsonObject { ["serverTime"] = Now() });
            if (first == "players" && path.Length == 1 && post)
                return Login(query["playerId"]);
            if (first == "files" && path.Length == 2 && !post)
                return DownloadFile(path[1]);

            // Everything else needs the token of a logged-in player.
            if (string.IsNullOrEmpty(token))
                return Error(400, 400, "Token Required", "no token");
            Player caller = _store.ByToken(token);
            if (caller == null)
                return Error(401, 401, "Invalid token", "the token is not the player's current one");

            if (first == "players" && path.Length >= 2)
            {
                long id;
                if (!long.TryParse(path[1], out id))
                    return Error(404, 515, "Record not found", "no player " + path[1]);
                if (path.Length == 2)
                {
                    if (id != caller.Id)
                        return Error(401, 401, "Invalid token", "the token belongs to another player");
                    return post ? SyncData(caller, query, body) : GetData(caller, query);
                }
                if (path[2] == "avatar")
                {
                    Player other = _store.Get(id);
                    return other == null ? Error(404, 515, "Record not found", "no player " + id) : Ok(Avatar(other));
                }
                if (path[2] == "socialstate")
                    return path.Length == 3 ? ConnectSocial(caller, query["type"], query["id"]) : Ok(new JsonObject { ["serverTime"] = Now() });
            }

            if (first == "visits" && path.Length == 2 && path[1] == "randomPlayer")
                return RandomPlayer(caller, query);
            if (first == "visits" && path.Length == 1 && post)
                return UploadVisit(caller, body);
            if (first == "visits" && path.Length == 3 && path[2] == "grade" && post)
                return Grade(caller, path[1], query["grade"]);
            if (first == "events" && path.Length >= 2 && path[1] == "parties")
                return path.Length == 2 && post ? CreateParty(caller, body) : GetParty(path.Length > 2 ? path[2] : "");
            if (first == "files" && path.Length == 1 && post)
                return UploadFile(body);

            return Error(404, 404, "Not Found", request.HttpMethod + " " + request.Url.AbsolutePath);
        }

        #region Login, data, sync

        /// <summary>
        /// Player id "0" (or none) makes a new player from the starting states; a known id gets a
        /// new token, which ends the sessions of other devices; an unknown id gets code 514.
        /// </summary>
        Reply Login(string playerIdText)
        {
            long id;
            long.TryParse(playerIdText ?? "0", out id);
            Player player;
            if (id == 0)
            {
                player = _store.Create(_data.NewPlayer, Stamp());
            }
            else
            {
                player = _store.Get(id);
                if (player == null)
                    return Error(404, 514, "Player not found", "no player " + id);
            }
            player.Token = Guid.NewGuid().ToString("N");
            _store.Save(player);
            return Ok(new JsonObject { ["playerId"] = player.Id, ["token"] = player.Token });
        }

        /// <summary>
        /// Config tables when the client's copy is older than the data, the player's states when
        /// the client's copy is older than the stored ones, and the shared rows changed since the
        /// client's last shared update.
        /// </summary>
        Reply GetData(Player player, System.Collections.Specialized.NameValueCollection query)
        {
            var reply = new JsonObject { ["serverTime"] = Now() };

            DateTime? lastConfig = Stamps.TryParse(query["lastConfigUpdate"]);
            if (!lastConfig.HasValue || lastConfig.Value < _data.Stamp)
                reply["gameData"] = _data.Tables.DeepClone();

            DateTime? lastState = Stamps.TryParse(query["lastStateUpdate"]);
            if (!lastState.HasValue || lastState.Value < Stamps.Parse(player.LastStateUpdate))
                reply["playerData"] = player.PlayerData.DeepClone();

            reply["listStateData"] = player.SharedSince(Stamps.TryParse(query["lastSharedUpdate"]));
            reply["lastStateUpdate"] = player.LastStateUpdate;
            reply["lastConfigUpdate"] = Stamps.Format(_data.Stamp);
            reply["lastSharedUpdate"] = player.LastSharedUpdate;
            return Ok(reply);
        }

        /// <summary>
        /// Stores the states and shared rows sent, and answers with the shared rows others changed
        /// since the client's last shared update.
        /// </summary>
        Reply SyncData(Player player, System.Collections.Specialized.NameValueCollection query, string body)
        {
            DateTime? lastShared = Stamps.TryParse(query["lastSharedUpdate"]);
            JsonObject sent = JsonNode.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body).AsObject();
            string stamp = Stamp();

            JsonObject states = sent["playerData"] as JsonObject;
            if (states != null && states.Count > 0)
            {
                foreach (var state in states)
                    player.PlayerData[state.Key] = state.Value == null ? null : state.Value.DeepClone();
                player.LastStateUpdate = stamp;
            }

            var sentIds = new HashSet<string>();
            JsonObject shared = sent["listStateData"] as JsonObject;
            if (shared != null)
            {
                foreach (var table in shared)
                {
                    foreach (JsonNode row in table.Value.AsArray())
                    {
                        if (table.Key == "relation_shared")
                            MirrorRelation(player, row.AsObject(), stamp);
                        if (table.Key == "party_invitation_shared")
                            AnswerInvitation(player, row.AsObject());
                        player.PutShared(table.Key, row.AsObject(), stamp);
                        sentIds.Add(table.Key + "/" + row["id"]);
                    }
                }
            }
            _store.Save(player);

            var reply = new JsonObject
            {
                ["serverTime"] = Now(),
                ["listStateData"] = player.SharedSince(lastShared ?? DateTime.MinValue, sentIds),
                ["lastStateUpdate"] = player.LastStateUpdate,
                ["lastSharedUpdate"] = player.LastSharedUpdate
            };
            return Ok(reply);
        }

        /// <summary>
        /// The other side of a relation the sender changed: an Invite is a PendingInvite of the
        /// invited player, an accept makes the inviter's row Friend, a decline PendingRejected and a
        /// delete Deleted. Only a status the server did not already hold for the sender is passed on.
        /// </summary>
        void MirrorRelation(Player sender, JsonObject row, string stamp)
        {
            long otherId;
            string id = row["id"].ToString();
            Player other = long.TryParse(id, out otherId) ? _store.Get(otherId) : null;
            if (other == null || other.Id == sender.Id || row["status"] == null) return;
            int status = (int)row["status"];
            // the game's RelationStatus: Invite 2, PendingInvite 3, Friend 4, Declined 5, PendingRejected 6, Deleted 8
            int mirrored = status == 2 ? 3 : status == 4 ? 4 : status == 5 ? 6 : status == 8 ? 8 : 0;
            JsonArray own = sender.Shared["relation_shared"] as JsonArray;
            JsonNode held = own == null ? null : own.FirstOrDefault(r => r["row"]["id"].ToString() == id);
            if (mirrored == 0 || (held != null && held["row"]["status"] != null && (int)held["row"]["status"] == status)) return;

            string senderId = sender.Id.ToString(CultureInfo.InvariantCulture);
            JsonArray theirs = other.Shared["relation_shared"] as JsonArray;
            JsonNode old = theirs == null ? null : theirs.FirstOrDefault(r => r["row"]["id"].ToString() == senderId);
            JsonObject mirror = old == null ? new JsonObject { ["id"] = senderId, ["isRewarded"] = false, ["isAbused"] = false } : old["row"].DeepClone().AsObject();
            JsonObject state = sender.State("playerState") ?? new JsonObject();
            foreach (string field in new[] { "name", "level", "rank", "followers", "xp" })
                mirror[field] = state[field] == null ? null : state[field].DeepClone();
            mirror["status"] = mirrored;
            mirror["isDisplayed"] = false;
            mirror["lastUpdate"] = stamp;
            other.PutShared("relation_shared", mirror, stamp);
            _store.Save(other);
        }

        #endregion

        #region Social networks

        /// <summary>
        /// Links a social network user (type Facebook, PlayServices or GameCenter, and its id) to
        /// the caller; when the user is already another player's, answers with that player's id,
        /// name and level instead and links nothing.
        /// </summary>
        Reply ConnectSocial(Player caller, string network, string socialId)
        {
            if (string.IsNullOrEmpty(network) || string.IsNullOrEmpty(socialId))
                return Error(400, 400, "Bad social network", "type and id are needed");
            Player owner = _store.Players.FirstOrDefault(p => SocialId(p, network) == socialId);
            if (owner != null && owner.Id != caller.Id)
            {
                JsonObject state = owner.State("playerState");
                return Ok(new JsonObject
                {
                    ["serverTime"] = Now(),
                    ["playerId"] = owner.Id.ToString(CultureInfo.InvariantCulture),
                    ["name"] = state == null || state["name"] == null ? "" : state["name"].DeepClone(),
                    ["level"] = state == null || state["level"] == null ? 1 : state["level"].DeepClone()
                });
            }
            JsonObject links = caller.Doc["social"] as JsonObject;
            if (links == null)
            {
                links = new JsonObject();
                caller.Doc["social"] = links;
            }
            links[network] = socialId;
            _store.Save(caller);
            return Ok(new JsonObject { ["serverTime"] = Now(), ["playerId"] = caller.Id.ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// The player's user on the network, or null when none is linked.
        /// </summary>
        public static string SocialId(Player player, string network)
        {
            JsonObject links = player.Doc["social"] as JsonObject;
            return links == null || links[network] == null ? null : (string)links[network];
        }

        /// <summary>
        /// A guest's answer to a party invitation: her guest entry (status, outfit, makeup) replaces
        /// her entry in the stored party, so the host's party has her.
        /// </summary>
        void AnswerInvitation(Player sender, JsonObject row)
        {
            string senderId = sender.Id.ToString(CultureInfo.InvariantCulture);
            JsonObject party = row["id"] == null ? null : _store.LoadParty(row["id"].ToString());
            JsonObject guest = row["guestData"] as JsonObject;
            if (party == null || guest == null || party["ownerId"] == null || party["ownerId"].ToString() == senderId) return;
            JsonArray guests = party["guests"] as JsonArray;
            if (guests == null)
                party["guests"] = guests = new JsonArray();
            JsonNode old = guests.FirstOrDefault(g => g != null && g["guestId"] != null && g["guestId"].ToString() == senderId);
            if (old != null) guests.Remove(old);
            JsonObject entry = guest.DeepClone().AsObject();
            entry["guestId"] = senderId;
            guests.Add(entry);
            _store.SaveParty(row["id"].ToString(), party);
        }

        #endregion

        #region Visits, parties, files

        /// <summary>
        /// What a visitor sees of a player: outfit, makeup, inventory and player state.
        /// </summary>
        JsonObject Avatar(Player player)
        {
            var avatar = new JsonObject { ["id"] = player.Id.ToString(CultureInfo.InvariantCulture) };
            foreach (string state in new[] { "outfitState", "makeupState", "inventoryState", "playerState" })
            {
                JsonObject value = player.State(state);
                if (value != null) avatar[state] = value.DeepClone();
            }
            return avatar;
        }

        /// <summary>
        /// Another player whose level is in the asked range (not the last one shown), or code 1404.
        /// </summary>
        Reply RandomPlayer(Player caller, System.Collections.Specialized.NameValueCollection query)
        {
            int minLevel = ParseInt(query["minLevel"], 0);
            int maxLevel = ParseInt(query["maxLevel"], int.MaxValue);
            string last = query["lastRandomPlayerId"];

            List<Player> candidates = _store.Players.Where(p =>
            {
                if (p.Id == caller.Id || p.Id.ToString(CultureInfo.InvariantCulture) == last) return false;
                JsonObject state = p.State("playerState");
                if (state == null || p.State("outfitState") == null || p.State("makeupState") == null) return false;
                int level = state["level"] == null ? 1 : (int)state["level"];
                return level >= minLevel && level <= maxLevel;
            }).OrderBy(p => p.Id).ToList();

            if (candidates.Count == 0)
                return Error(404, 1404, "Random player not found", "no other player between levels " + minLevel + " and " + maxLevel);
            return Ok(Avatar(candidates[new Random().Next(candidates.Count)]));
        }

        /// <summary>
        /// Stores a visit as a visit_shared row of its host (and of the guest), with an id.
        /// </summary>
        Reply UploadVisit(Player caller, string body)
        {
            JsonObject visit = JsonNode.Parse(body).AsObject();
            if (visit["id"] == null || string.IsNullOrEmpty(visit["id"].ToString()) || visit["id"].ToString() == "0")
                visit["id"] = caller.Id + "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            if (visit["guestId"] == null)
                visit["guestId"] = caller.Id.ToString(CultureInfo.InvariantCulture);

            string stamp = Stamp();
            long hostId;
            Player host = visit["hostId"] != null && long.TryParse(visit["hostId"].ToString(), out hostId) ? _store.Get(hostId) : null;
            if (host != null && host.Id != caller.Id)
            {
                host.PutShared("visit_shared", visit, stamp);
                _store.Save(host);
            }
            caller.PutShared("visit_shared", visit, stamp);
            _store.Save(caller);
            return Ok(visit);
        }

        /// <summary>
        /// The caller grades a player they visited: a rating_shared row of that player, keyed by
        /// the grader, and the grade on the visit row.
        /// </summary>
        Reply Grade(Player caller, string hostIdText, string gradeText)
        {
            long hostId;
            Player host = long.TryParse(hostIdText, out hostId) ? _store.Get(hostId) : null;
            if (host == null)
                return Error(404, 515, "Record not found", "no player " + hostIdText);
            double grade;
            if (!double.TryParse(gradeText, NumberStyles.Float, CultureInfo.InvariantCulture, out grade))
                return Error(400, 400, "Bad grade", "grade " + gradeText);

            string stamp = Stamp();
            string guestId = caller.Id.ToString(CultureInfo.InvariantCulture);
            host.PutShared("rating_shared", new JsonObject
            {
                ["id"] = guestId,
                ["score"] = (int)Math.Round(grade),
                ["lastUpdate"] = stamp
            }, stamp);

            JsonArray visits = host.Shared["visit_shared"] as JsonArray;
            JsonNode visit = visits == null ? null : visits
                .Select(entry => entry["row"])
                .LastOrDefault(row => row["guestId"] != null && row["guestId"].ToString() == guestId);
            if (visit != null)
            {
                JsonObject graded = visit.DeepClone().AsObject();
                graded["grade"] = grade;
                host.PutShared("visit_shared", graded, stamp);
            }
            _store.Save(host);
            return Ok(new JsonObject { ["serverTime"] = Now() });
        }

        /// <summary>
        /// A party sent with id "0" gets the next id; each invited player who exists gets a
        /// party_invitation_shared row with their guest entry.
        /// </summary>
        Reply CreateParty(Player caller, string body)
        {
            JsonObject party = JsonNode.Parse(body).AsObject();
            string partyId = _store.NextPartyId();
            party["id"] = partyId;
            if (party["ownerId"] == null)
                party["ownerId"] = caller.Id.ToString(CultureInfo.InvariantCulture);
            _store.SaveParty(partyId, party);

            string stamp = Stamp();
            JsonArray guests = party["guests"] as JsonArray;
            if (guests != null)
            {
                foreach (JsonNode guest in guests)
                {
                    long guestId;
                    if (guest == null || guest["guestId"] == null || !long.TryParse(guest["guestId"].ToString(), out guestId) || guestId == caller.Id)
                        continue;
                    Player invited = _store.Get(guestId);
                    if (invited == null) continue;
                    invited.PutShared("party_invitation_shared", new JsonObject
                    {
                        ["id"] = partyId,
                        ["ownerId"] = party["ownerId"].DeepClone(),
                        ["ownerName"] = party["ownerName"] == null ? null : party["ownerName"].DeepClone(),
                        ["theme"] = party["theme"] == null ? null : party["theme"].DeepClone(),
                        ["catering"] = party["catering"] == null ? null : party["catering"].DeepClone(),
                        ["dressCode"] = party["dressCode"] == null ? null : party["dressCode"].DeepClone(),
                        ["dueDate"] = party["dueDate"] == null ? null : party["dueDate"].DeepClone(),
                        ["guestData"] = guest.DeepClone(),
                        ["isDisplayed"] = false,
                        ["lastUpdate"] = stamp
                    }, stamp);
                    _store.Save(invited);
                }
            }
            return Ok(party);
        }

        /// <summary>
        /// An open-house party (randomGuests N) is first filled with up to N other stored players who are
        /// dressed, as accepted random guests in their outfit and makeup.
        /// </summary>
        Reply GetParty(string partyId)
        {
            JsonObject party = _store.LoadParty(partyId);
            if (party == null)
                return Error(404, 515, "Record not found", "no party " + partyId);
            JsonArray guests = party["guests"] as JsonArray;
            int missing = party["randomGuests"] == null || guests == null ? 0 : (int)party["randomGuests"] - guests.Count(g => (int)g["guestType"] == RandomGuest);
            if (missing > 0)
            {
                var present = new HashSet<string>(guests.Select(g => g["guestId"].ToString())) { party["ownerId"].ToString() };
                foreach (Player player in _store.Players.Where(p => !present.Contains(p.Id.ToString(CultureInfo.InvariantCulture)) && p.State("outfitState") != null).OrderBy(p => p.Id).Take(missing))
                {
                    JsonObject state = player.State("playerState") ?? new JsonObject();
                    JsonObject makeup = player.State("makeupState");
                    guests.Add(new JsonObject
                    {
                        ["guestId"] = player.Id.ToString(CultureInfo.InvariantCulture),
                        ["guestType"] = RandomGuest,
                        ["invitationStatus"] = Accepted,
                        ["name"] = state["name"] == null ? "" : state["name"].DeepClone(),
                        ["level"] = state["level"] == null ? 1 : state["level"].DeepClone(),
                        ["outfitItems"] = player.State("outfitState")["items"].DeepClone(),
                        ["makeupItems"] = makeup == null ? new JsonArray() : makeup["items"].DeepClone()
                    });
                }
                _store.SaveParty(partyId, party);
            }
            return Ok(party);
        }

        /// <summary>PartyGuestData's RandomGuest guest type and Accepted invitation status, as its JSON writes them.</summary>
        const int RandomGuest = 3, Accepted = 2;

        /// <summary>
        /// Stores an uploaded file ({base64, fileType, fileName}) and answers with its URL.
        /// </summary>
        Reply UploadFile(string body)
        {
            JsonObject file = JsonNode.Parse(body).AsObject();
            string name = Store.SafeName((string)file["fileName"] ?? Guid.NewGuid().ToString("N"));
            _store.SaveFile(name, Convert.FromBase64String((string)file["base64"] ?? ""));
            return Ok(new JsonObject { ["fileUrl"] = BaseUrl + "files/" + name });
        }

        Reply DownloadFile(string name)
        {
            byte[] content = _store.LoadFile(name);
            if (content == null)
                return Error(404, 515, "Record not found", "no file " + name);
            return new Reply { Bytes = content, ContentType = "application/octet-stream" };
        }

        #endregion

        static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        static string Now()
        {
            return Stamps.FormatSeconds(DateTime.UtcNow);
        }

        static string Stamp()
        {
            return Stamps.Format(DateTime.UtcNow);
        }

        static Reply Ok(JsonNode json)
        {
            return new Reply { Json = json.ToJsonString() };
        }

        /// <summary>
        /// The error body the game reads: {"error":{"code":…,"message":…,"type":…,"title":…,"when":…}}.
        /// </summary>
        static Reply Error(int status, int code, string message, string detail)
        {
            var error = new JsonObject
            {
                ["error"] = new JsonObject
                {
                    ["code"] = code,
                    ["message"] = message,
                    ["type"] = "GameServerError",
                    ["title"] = detail,
                    ["when"] = Now()
                }
            };
            return new Reply { Status = status, Json = error.ToJsonString() };
        }
    }
}
