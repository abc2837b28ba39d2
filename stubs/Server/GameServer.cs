// Stand-in for the game server: zones "BQSignup" and "BQServer", served in process.
// It listens through the Sfs2X stand-in's registry and keeps in memory what requests create; what only the real
// server decides comes from its seed file, or is handed in by a test or the Player through HandIn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Server
{
	public partial class GameServer : IServerEndpoint, IDisposable {
		public const string SignupZone = "BQSignup";
		public const string GameZone = "BQServer";

		// An extension command's handler: the session that sent it, its params, and its room (null at zone level).
		public delegate void Handler(Session session, ISFSObject data, ServerRoom room);

		private readonly JsonElement seed;
		private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		private readonly List<Session> sessions = new List<Session>();
		private readonly List<ServerRoom> rooms = new List<ServerRoom>();
		private readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
		private readonly List<string> received = new List<string>();
		private int nextUserId = 1;
		private int nextRoomId = 1;
		private bool listening;

		public GameServer(string seedPath = null) {
			string path = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
				seed = doc.RootElement.Clone();
			}
			XimpayUrl = Str(Section("welcome"), "ximpay_url", "");
			handlers["sign_up"] = OnSignUp;
			AddLobbyHandlers();
			AddShopHandlers();
			AddFriendHandlers();
			AddRoomHandlers();
			AddTableHandlers();
			AddTutorialHandlers();

			foreach (JsonElement a in Items(seed, "accounts")) {
				Account acc = AddAccount(Str(a, "account", null), Str(a, "type_account", "guest"), Str(a, "nick", null), a);
				acc.DeviceId = Str(a, "device_id", null);
				acc.FbToken = Str(a, "fb_token", null);
				acc.Logins = (int)Num(a, "logins", 0);
			}
			foreach (JsonElement r in Items(seed, "rooms")) {
				ServerRoom room = AddRoom(Str(r, "name", null), Bool(r, "is_game", true), (int)Num(r, "max_users", 10), (int)Num(r, "max_spectators", 0), Str(r, "password", null));
				JsonElement vars;
				if (r.TryGetProperty("vars", out vars)) room.Vars = SfsJson.ToSFSObject(vars, null);
			}
		}

		// Each part of the game adds its commands' handlers, in a file of its own.
		partial void AddLobbyHandlers();
		// The lobby part's login-time work (rewards, event info, notices), before the welcome reply.
		partial void OnLobbyLogin(Session s, ISFSObject welcome);
		partial void AddShopHandlers();
		partial void AddFriendHandlers();
		partial void AddRoomHandlers();
		partial void AddTableHandlers();
		// The table keeps its seats: a player entering a game room is seated, one leaving frees the seat.
		partial void OnTableEnter(Session s, ServerRoom room, bool asSpectator);
		partial void OnTableLeave(Session s, ServerRoom room);
		partial void AddTutorialHandlers();

		// Told of each game login right after its welcome: a part may push what its screens need from the start.
		public event Action<Session> AfterLogin;

		public string Host { get; private set; }
		public int Port { get; private set; }
		public IReadOnlyDictionary<string, Account> Accounts { get { return accounts; } }
		// Extension command name -> handler; later commands are added here.
		public IDictionary<string, Handler> Handlers { get { return handlers; } }
		public IReadOnlyList<ServerRoom> Rooms { get { return rooms; } }
		// One line per extension request received: "<user name> <cmd> <params as JSON>[ room <id>]". A room invitation passed on
		// to a friend adds "  passed on to <account>: room_invitation <params as JSON>".
		public IReadOnlyList<string> Received { get { return received; } }
		// The payment token service's address that the welcome hands out: the seed's, unless a test points it elsewhere.
		public string XimpayUrl { get; set; }

		// Registers this server at host:port for both zones; the sign_up reply sends clients on to this address.
		public void Listen(string host, int port) {
			if (listening) ServerRegistry.Unregister(Host, Port);
			ServerRegistry.Register(host, port, this);
			Host = host;
			Port = port;
			listening = true;
		}

		// Unregisters and drops every connection (CONNECTION_LOST, reason UNKNOWN). Accounts and rooms stay.
		public void Stop() {
			if (listening && ServerRegistry.Find(Host, Port) == this) ServerRegistry.Unregister(Host, Port);
			listening = false;
			foreach (Session s in sessions.ToArray()) Kick(s, ClientDisconnectionReason.UNKNOWN);
		}

		public void Dispose() { Stop(); }

		IServerSession IServerEndpoint.Accept(IClientSession client) {
			Session s = new Session(this, client, nextUserId++);
			sessions.Add(s);
			return s;
		}

		//--------------------------------------------------------------------------------------------------
		// Requests

		internal void Handle(Session s, IRequest request) {
			if (!sessions.Contains(s)) return;
			if (request is LoginRequest) {
				Login(s, (LoginRequest)request);
				return;
			}
			if (!s.LoggedIn) return;

			ExtensionRequest ext = request as ExtensionRequest;
			if (ext != null) {
				ServerRoom room = ext.Room != null ? FindRoom(ext.Room.Id) : null;
				received.Add(s.UserName + " " + ext.Command + " " + SfsJson.ToJson(ext.Params) + (room != null ? " room " + room.Id : ""));
				Handler handler;
				if (handlers.TryGetValue(ext.Command, out handler)) handler(s, ext.Params, room);
				return;
			}
			if (s.Zone != GameZone) return;
			if (request is JoinRoomRequest) {
				Join(s, (JoinRoomRequest)request);
			} else if (request is LeaveRoomRequest) {
				LeaveRoomRequest leave = (LeaveRoomRequest)request;
				Leave(s, leave.Room != null ? FindRoom(leave.Room.Id) : s.LastRoom);
			} else if (request is PublicMessageRequest) {
				PublicMessageRequest msg = (PublicMessageRequest)request;
				ServerRoom room = msg.Room != null ? FindRoom(msg.Room.Id) : s.LastRoom;
				if (room == null || !room.Everyone.Contains(s)) return;
				foreach (Session o in room.Everyone) o.Client.PublicMessage(room.Id, s.UserId, msg.Message);
			} else if (request is CreateRoomRequest) {
				CreateRoom(s, (CreateRoomRequest)request);
			}
		}

		internal void Drop(Session s) {
			foreach (ServerRoom room in s.Rooms.ToArray()) Leave(s, room);
			sessions.Remove(s);
		}

		private void Kick(Session s, string reason) {
			Drop(s);
			s.Client.ConnectionLost(reason);
		}

		// BQSignup takes any login (the identity is in the params, read by sign_up); BQServer wants a known account.
		private void Login(Session s, LoginRequest r) {
			if (s.LoggedIn) {
				s.Client.LoginError("Already logged in");
				return;
			}
			if (r.ZoneName == SignupZone) {
				s.Zone = SignupZone;
				s.UserName = r.UserName != "" ? r.UserName : "Guest#" + s.UserId;
				s.LoginParams = r.Params;
				s.Client.LoginOk(s.ToData(false), SignupZone, new List<RoomData>());
				return;
			}
			if (r.ZoneName != GameZone) {
				s.Client.LoginError("Zone " + r.ZoneName + " does not exist");
				return;
			}
			Account acc;
			if (!accounts.TryGetValue(r.UserName, out acc)) {
				s.Client.LoginError("Unknown account: " + r.UserName);
				return;
			}
			foreach (Session other in sessions.ToArray()) {
				if (other.Account == acc) Kick(other, ClientDisconnectionReason.KICK);
			}
			acc.Logins++;
			s.Zone = GameZone;
			s.UserName = acc.Name;
			s.Account = acc;
			s.LoginParams = r.Params;
			s.Client.LoginOk(s.ToData(false), GameZone, rooms.ConvertAll(x => x.ToData(false)));
			s.Client.UserVariablesUpdate(s.UserId, acc.Vars);

			JsonElement welcome = Section("welcome");
			SFSObject w = new SFSObject();
			w.PutBool("has_welcomebonus", acc.Logins == 1 && Bool(welcome, "has_welcomebonus", false));
			w.PutBool("is_tutorial_done", acc.TutorialDone);
			w.PutBool("is_first_login", acc.Logins == 1);
			w.PutBool("is_judgementday", Bool(welcome, "is_judgementday", false));
			w.PutBool("ximpay", Bool(welcome, "ximpay", false));
			w.PutUtfString("ximpay_url", XimpayUrl);
			w.PutUtfString("eventnews_url", Str(welcome, "eventnews_url", ""));
			OnLobbyLogin(s, w);
			SendToUser(s, "welcome_to_domino_99", w);
			if (AfterLogin != null) AfterLogin(s);
		}

		// Finds or makes the account named by the login params: a guest by device_id, a Facebook user by fb_token.
		private void OnSignUp(Session s, ISFSObject data, ServerRoom room) {
			if (s.Zone != SignupZone) return;
			ISFSObject p = s.LoginParams;
			string type = p.GetUtfString("type_account") == "facebook" ? "facebook" : "guest";
			Account acc = null;
			if (type == "facebook") {
				string token = p.GetUtfString("fb_token");
				if (string.IsNullOrEmpty(token)) {
					SendError(s, "sign_up", "fb_token is missing");
					return;
				}
				// The account is named by the Facebook user id: the seed's "facebook_users" (token -> {id, name}), else
				// the id in a "token-<id>" token (the Facebook stand-in's form), else the token itself. The nick: that
				// name, else the Facebook stand-in's BQ_FB_USER_NAME setting, else the seed's "facebook_nick".
				JsonElement fbUser = Prop(Section("facebook_users"), token);
				string name = Str(fbUser, "id", token.StartsWith("token-") ? token.Substring(6) : token);
				string nick = Str(fbUser, "name", Environment.GetEnvironmentVariable("BQ_FB_USER_NAME"));
				foreach (Account a in accounts.Values) {
					if (a.Type == "facebook" && (a.FbToken == token || a.Name == name)) acc = a;
				}
				if (acc == null) acc = AddAccount(name, type, string.IsNullOrWhiteSpace(nick) ? Str(seed, "facebook_nick", "Facebook User") : nick.Trim(), default(JsonElement));
				acc.FbToken = token;
			} else {
				string device = p.GetUtfString("device_id");
				if (string.IsNullOrEmpty(device)) {
					SendError(s, "sign_up", "device_id is missing");
					return;
				}
				foreach (Account a in accounts.Values) {
					if (a.Type == "guest" && a.DeviceId == device) acc = a;
				}
				if (acc == null) {
					int n = accounts.Count + 1;
					while (accounts.ContainsKey("guest_" + n)) n++;
					acc = AddAccount("guest_" + n, type, p.GetUtfString("nick"), default(JsonElement));
					acc.DeviceId = device;
				}
			}
			SFSObject reply = new SFSObject();
			reply.PutUtfString("account", acc.Name);
			reply.PutUtfString("type_account", acc.Type);
			reply.PutUtfString("gameserver_ip", Host);
			reply.PutInt("gameserver_port", Port);
			reply.PutUtfString("version_status", VersionStatus(p.GetUtfString("version")));
			SendToUser(s, "sign_up", reply);
		}

		// "must_update" below the seed's min_version, "update_available" below its latest_version, else "ok".
		private string VersionStatus(string version) {
			if (string.IsNullOrEmpty(version)) return "ok";
			if (CompareVersions(version, Str(seed, "min_version", "0")) < 0) return "must_update";
			if (CompareVersions(version, Str(seed, "latest_version", "0")) < 0) return "update_available";
			return "ok";
		}

		private static int CompareVersions(string a, string b) {
			string[] x = a.Split('.'), y = b.Split('.');
			for (int i = 0; i < Math.Max(x.Length, y.Length); i++) {
				int p = 0, q = 0;
				if (i < x.Length) int.TryParse(x[i], out p);
				if (i < y.Length) int.TryParse(y[i], out q);
				if (p != q) return p.CompareTo(q);
			}
			return 0;
		}

		//--------------------------------------------------------------------------------------------------
		// Rooms

		private void Join(Session s, JoinRoomRequest r) {
			ServerRoom room = FindRoom(r.Target);
			string error = null;
			if (room == null) error = "Room not found: " + r.Target;
			else if (room.Everyone.Contains(s)) error = "Already joined in room " + room.Name;
			else if (!string.IsNullOrEmpty(room.Password) && room.Password != r.Password) error = "Wrong password for room " + room.Name;
			else if (r.AsSpectator ? room.Spectators.Count >= room.MaxSpectators : room.Players.Count >= room.MaxUsers) error = "Room " + room.Name + " is full";
			if (error != null) {
				s.Client.RoomJoinError(error);
				return;
			}
			Leave(s, r.RoomIdToLeave == null ? s.LastRoom : FindRoom(r.RoomIdToLeave.Value));
			Enter(s, room, r.AsSpectator);
		}

		private void CreateRoom(Session s, CreateRoomRequest r) {
			RoomSettings st = r.Settings;
			if (st == null || string.IsNullOrEmpty(st.Name) || FindRoom(st.Name) != null) {
				s.Client.RoomCreationError("A room needs a new name: " + (st != null ? st.Name : null));
				return;
			}
			ServerRoom room = AddRoom(st.Name, st.IsGame, st.MaxUsers, st.MaxSpectators, st.Password);
			room.RemoveWhenEmpty = true;
			if (st.Variables != null) {
				foreach (RoomVariable v in st.Variables) SfsJson.Put(room.Vars, v.Name, v.Value);
			}
			foreach (Session o in GameSessions()) o.Client.RoomAdd(room.ToData(false));
			if (r.AutoJoin) {
				Leave(s, r.RoomToLeave != null ? FindRoom(r.RoomToLeave.Id) : s.LastRoom);
				Enter(s, room, false);
			}
		}

		public void Enter(Session s, ServerRoom room, bool asSpectator) {
			List<Session> others = room.Everyone;
			(asSpectator ? room.Spectators : room.Players).Add(s);
			s.Rooms.Add(room);
			s.Client.RoomJoin(room.ToData(true));
			foreach (Session o in others) o.Client.UserEnterRoom(room.Id, s.ToData(asSpectator));
			CountChanged(room);
			OnTableEnter(s, room, asSpectator);
		}

		public void Leave(Session s, ServerRoom room) {
			if (room == null || !room.Everyone.Contains(s)) return;
			foreach (Session o in room.Everyone) o.Client.UserExitRoom(room.Id, s.UserId);
			room.Players.Remove(s);
			room.Spectators.Remove(s);
			s.Rooms.Remove(room);
			OnTableLeave(s, room);
			if (room.RemoveWhenEmpty && room.Everyone.Count == 0) {
				rooms.Remove(room);
				foreach (Session o in GameSessions()) o.Client.RoomRemove(room.Id);
			} else {
				CountChanged(room);
			}
		}

		private void CountChanged(ServerRoom room) {
			foreach (Session o in GameSessions()) o.Client.UserCountChange(room.Id, room.Players.Count, room.Spectators.Count);
		}

		public ServerRoom AddRoom(string name, bool isGame, int maxUsers, int maxSpectators, string password) {
			ServerRoom room = new ServerRoom();
			room.Id = nextRoomId++;
			room.Name = name ?? "Room " + room.Id;
			room.IsGame = isGame;
			room.MaxUsers = maxUsers;
			room.MaxSpectators = maxSpectators;
			room.Password = password;
			rooms.Add(room);
			return room;
		}

		// By id (an int, a Room, or a string of digits) or by name.
		public ServerRoom FindRoom(object target) {
			int id = -1;
			if (target is int) id = (int)target;
			else if (target is Sfs2X.Entities.Room) id = ((Sfs2X.Entities.Room)target).Id;
			else if (target is string && !int.TryParse((string)target, out id)) id = -1;
			foreach (ServerRoom r in rooms) {
				if (id >= 0 ? r.Id == id : r.Name == target as string) return r;
			}
			return null;
		}

		//--------------------------------------------------------------------------------------------------
		// Sending

		public void SendToUser(Session s, string cmd, ISFSObject data) {
			s.Client.ExtensionResponse(cmd, data, -1);
		}

		public void SendToRoom(ServerRoom room, string cmd, ISFSObject data) {
			foreach (Session o in room.Everyone) o.Client.ExtensionResponse(cmd, data, room.Id);
		}

		// A reply carrying error_obj {message}, which the client's handlers skip.
		public void SendError(Session s, string cmd, string message) {
			SFSObject err = new SFSObject();
			err.PutUtfString("message", message);
			SFSObject reply = new SFSObject();
			reply.PutSFSObject("error_obj", err);
			SendToUser(s, cmd, reply);
		}

		// Sets the account's user variables; its sessions, and every user sharing a room with them, are told.
		public void SetUserVars(Account acc, ISFSObject changed) {
			foreach (string key in changed.GetKeys()) SfsJson.Put(acc.Vars, key, ((SFSObject)changed).GetValue(key));
			foreach (Session s in sessions.FindAll(x => x.Account == acc)) {
				HashSet<Session> told = new HashSet<Session>();
				told.Add(s);
				foreach (ServerRoom r in s.Rooms) told.UnionWith(r.Everyone);
				foreach (Session o in told) o.Client.UserVariablesUpdate(s.UserId, changed);
			}
		}

		// Sets room variables; every logged-in game client is told (they all have the room list).
		public void SetRoomVars(ServerRoom room, ISFSObject changed) {
			foreach (string key in changed.GetKeys()) SfsJson.Put(room.Vars, key, ((SFSObject)changed).GetValue(key));
			foreach (Session o in GameSessions()) o.Client.RoomVariablesUpdate(room.Id, changed);
		}

		private List<Session> GameSessions() {
			return sessions.FindAll(x => x.Zone == GameZone);
		}

		//--------------------------------------------------------------------------------------------------
		// Hand-in: "user <account|*> cmd <name> [json]", "user <account|*> vars <json>", "user <account|*> drop" (a lost connection),
		// "user <account|*> join <id|name>", "room <id|name> cmd <name> [json]", "room <id|name> vars <json>", "log", "stop".
		// Returns "ok" or "error: ...".

		public string HandIn(string line) {
			try {
				List<string> w = Words(line, 4);
				if (w.Count == 1 && w[0] == "log") return received.Count > 0 ? string.Join("\n", received) : "(none)";
				if (w.Count == 1 && w[0] == "stop") {
					Stop();
					return "ok";
				}
				if (w.Count < 3 || (w[2] != "cmd" && w[2] != "vars" && w[2] != "drop" && w[2] != "join")) {
					return "error: expected user <account|*> cmd <name> <json> | user <account|*> vars <json> | user <account|*> drop | user <account|*> join <id|name> | room <id|name> cmd|vars ... | log | stop";
				}
				string rest = w.Count > 3 ? w[3] : "";
				List<string> cmd = Words(rest, 2);
				if (w[2] == "cmd" && cmd.Count == 0) return "error: no command name";
				string cmdJson = cmd.Count > 1 ? cmd[1] : "";

				if (w[0] == "user") {
					List<Account> targets = new List<Account>();
					foreach (Account a in accounts.Values) {
						if (w[1] == "*" || a.Name == w[1]) targets.Add(a);
					}
					if (targets.Count == 0) return "error: no account " + w[1];
					if (w[2] == "vars") {
						foreach (Account a in targets) SetUserVars(a, SfsJson.ToSFSObject(rest, a.Vars));
						return "ok";
					}
					if (w[2] == "drop") {
						foreach (Session s in sessions.FindAll(x => x.Account != null && targets.Contains(x.Account))) Kick(s, ClientDisconnectionReason.UNKNOWN);
						return "ok";
					}
					if (w[2] == "join") {
						ServerRoom table = FindRoom(rest);
						if (table == null) return "error: no room " + rest;
						foreach (Account a in targets) {
							// An account with no connection gets one, as its player's phone would: a plain client that logs in.
							if (!sessions.Exists(x => x.Account == a)) {
								SmartFox phone = new SmartFox { ThreadSafeMode = false };
								phone.Connect(Host, Port);
								phone.Send(new LoginRequest(a.Name, null, GameZone));
							}
							Session s = sessions.Find(x => x.Account == a);
							if (s != null) Handle(s, new JoinRoomRequest(table.Id));
							if (s == null || !table.Everyone.Contains(s)) return "error: " + a.Name + " could not join " + table.Name;
						}
						return "ok";
					}
					SFSObject data = SfsJson.ToSFSObject(cmdJson);
					int sent = 0;
					foreach (Session s in sessions.FindAll(x => x.Account != null && targets.Contains(x.Account))) {
						SendToUser(s, cmd[0], data);
						sent++;
					}
					return sent > 0 ? "ok" : "error: " + w[1] + " is not logged in";
				}
				if (w[0] == "room") {
					ServerRoom room = FindRoom(w[1]);
					if (room == null) return "error: no room " + w[1];
					if (w[2] == "vars") SetRoomVars(room, SfsJson.ToSFSObject(rest, room.Vars));
					else SendToRoom(room, cmd[0], SfsJson.ToSFSObject(cmdJson));
					return "ok";
				}
				return "error: expected user or room, got " + w[0];
			} catch (Exception e) {
				return "error: " + e.Message;
			}
		}

		// The first n-1 words, then the rest of the line as one.
		private static List<string> Words(string line, int n) {
			List<string> words = new List<string>();
			string rest = (line ?? "").Trim();
			while (rest.Length > 0 && words.Count < n - 1) {
				int i = rest.IndexOfAny(new char[] { ' ', '\t' });
				if (i < 0) break;
				words.Add(rest.Substring(0, i));
				rest = rest.Substring(i).TrimStart();
			}
			if (rest.Length > 0) words.Add(rest);
			return words;
		}

		//--------------------------------------------------------------------------------------------------
		// Accounts and the seed

		// User variables from the seed's "new_account" figures, each overridden by the same key in entry.
		private Account AddAccount(string name, string type, string nick, JsonElement entry) {
			JsonElement start = Section("new_account");
			Account acc = new Account();
			acc.Name = name;
			acc.Type = type;
			acc.TutorialDone = Bool(entry, "is_tutorial_done", Bool(start, "is_tutorial_done", false));
			acc.Vars.PutUtfString("nick", string.IsNullOrEmpty(nick) ? name : nick);
			SFSObject chip = new SFSObject();
			chip.PutLong("value", Num(entry, "chip", Num(start, "chip", 0)));
			acc.Vars.PutSFSObject("chip", chip);
			foreach (string key in new string[] { "level", "exp", "exp_max", "diamond", "ticket" }) {
				acc.Vars.PutInt(key, (int)Num(entry, key, Num(start, key, 0)));
			}
			acc.Vars.PutUtfString("type_account", type);
			accounts[name] = acc;
			return acc;
		}

		private JsonElement Section(string name) { return Prop(seed, name); }

		private static JsonElement Prop(JsonElement e, string key) {
			JsonElement v;
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) ? v : default(JsonElement);
		}

		private static IEnumerable<JsonElement> Items(JsonElement e, string key) {
			JsonElement v = Prop(e, key);
			return v.ValueKind == JsonValueKind.Array ? v.EnumerateArray() : new List<JsonElement>();
		}

		private static string Str(JsonElement e, string key, string def) {
			JsonElement v = Prop(e, key);
			return v.ValueKind == JsonValueKind.String ? v.GetString() : def;
		}

		private static bool Bool(JsonElement e, string key, bool def) {
			JsonElement v = Prop(e, key);
			return v.ValueKind == JsonValueKind.True || (v.ValueKind != JsonValueKind.False && def);
		}

		private static long Num(JsonElement e, string key, long def) {
			JsonElement v = Prop(e, key);
			return v.ValueKind == JsonValueKind.Number ? v.GetInt64() : def;
		}
	}
}
