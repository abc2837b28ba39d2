// Stand-in for the SmartFox 2X client library: the SmartFox client, its state and its events.
// It talks in process to the server registered at the ConfigData's address (Sfs2X.Util.ServerRegistry). No threads:
// the server answers inside Send, and its answers are queued as events until ProcessEvents (ThreadSafeMode) or
// dispatched at once.
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox {
		private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		private readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
		internal readonly List<Room> rooms = new List<Room>();
		internal readonly List<Room> joined = new List<Room>();
		internal readonly Dictionary<int, User> users = new Dictionary<int, User>();
		internal Connection connection;

		public SmartFox() {
			ThreadSafeMode = true;
		}

		public bool ThreadSafeMode { get; set; }
		public ConfigData Config { get; private set; }
		public bool IsConnected { get { return connection != null; } }
		public User MySelf { get; internal set; }
		public string CurrentZone { get; internal set; }
		public Room LastJoinedRoom { get; internal set; }
		public List<Room> RoomList { get { return new List<Room>(rooms); } }
		public List<Room> JoinedRooms { get { return new List<Room>(joined); } }

		public Room GetRoomById(int id) {
			foreach (Room r in rooms) {
				if (r.Id == id) return r;
			}
			return null;
		}

		public Room GetRoomByName(string name) {
			foreach (Room r in rooms) {
				if (r.Name == name) return r;
			}
			return null;
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener) {
			List<EventListenerDelegate> list;
			if (!listeners.TryGetValue(eventType, out list)) {
				list = new List<EventListenerDelegate>();
				listeners[eventType] = list;
			}
			list.Add(listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener) {
			List<EventListenerDelegate> list;
			if (listeners.TryGetValue(eventType, out list)) {
				list.Remove(listener);
			}
		}

		public void RemoveAllEventListeners() {
			listeners.Clear();
		}

		// No server at the address: a CONNECTION event with success false, as a refused socket gives.
		public void Connect(ConfigData cfg) {
			if (connection != null) return;
			Config = cfg ?? new ConfigData();
			IServerEndpoint endpoint = ServerRegistry.Find(Config.Host, Config.Port);
			Connection conn = new Connection(this);
			IServerSession session = endpoint != null ? endpoint.Accept(conn) : null;
			if (session == null) {
				conn.closed = true;
				Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", "Connection refused: " + Config.Host + ":" + Config.Port);
				return;
			}
			conn.server = session;
			connection = conn;
			Raise(SFSEvent.CONNECTION, "success", true);
		}

		public void Connect(string host, int port) {
			ConfigData cfg = new ConfigData();
			cfg.Host = host;
			cfg.Port = port;
			Connect(cfg);
		}

		// Fires CONNECTION_LOST with reason MANUAL, if connected.
		public void Disconnect() {
			Connection conn = connection;
			if (conn == null) return;
			conn.closed = true;
			Reset();
			conn.server.OnDisconnect();
			Raise(SFSEvent.CONNECTION_LOST, "reason", ClientDisconnectionReason.MANUAL);
		}

		// Dropped when not connected.
		public void Send(IRequest request) {
			if (connection == null || request == null) return;
			LoginRequest login = request as LoginRequest;
			if (login != null && string.IsNullOrEmpty(login.ZoneName)) {
				login.ZoneName = Config.Zone;
			}
			connection.server.OnRequest(request);
		}

		// Dispatches the events queued before this call; those that its listeners cause wait for the next call.
		public void ProcessEvents() {
			int count = queue.Count;
			for (int i = 0; i < count && queue.Count > 0; i++) {
				Dispatch(queue.Dequeue());
			}
		}

		internal void Reset() {
			connection = null;
			MySelf = null;
			CurrentZone = null;
			LastJoinedRoom = null;
			rooms.Clear();
			joined.Clear();
			users.Clear();
		}

		// Raise(type, key1, value1, key2, value2, ...)
		internal void Raise(string type, params object[] keyValues) {
			Dictionary<string, object> args = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keyValues.Length; i += 2) {
				args[(string)keyValues[i]] = keyValues[i + 1];
			}
			SFSEvent evt = new SFSEvent(type, args);
			if (ThreadSafeMode) {
				queue.Enqueue(evt);
			} else {
				Dispatch(evt);
			}
		}

		private void Dispatch(BaseEvent evt) {
			List<EventListenerDelegate> list;
			if (!listeners.TryGetValue(evt.Type, out list)) return;
			foreach (EventListenerDelegate listener in list.ToArray()) {
				listener(evt);
			}
		}
	}

	// The client's end of one connection: applies what the server pushes to the client's state, then raises the event.
	internal class Connection : IClientSession {
		private readonly SmartFox sfs;
		internal IServerSession server;
		internal bool closed;

		internal Connection(SmartFox sfs) {
			this.sfs = sfs;
		}

		public void LoginOk(UserData me, string zone, List<RoomData> roomList) {
			if (closed) return;
			sfs.CurrentZone = zone;
			sfs.MySelf = null;
			User user = GetUser(me);
			user.IsItMe = true;
			sfs.MySelf = user;
			sfs.rooms.Clear();
			if (roomList != null) {
				foreach (RoomData rd in roomList) {
					UpdateRoom(rd);
				}
			}
			// The data parameter is always an empty SFSObject in this stub, while in SmartFox it
			// carries whatever the server's login handler sent back with the login.
			sfs.Raise(SFSEvent.LOGIN, "user", user, "zone", zone, "data", new SFSObject());
		}

		public void LoginError(string message) {
			if (closed) return;
			// The errorCode is always 0 in this stub, while in SmartFox it is the numeric code the
			// server sends with the failed login.
			sfs.Raise(SFSEvent.LOGIN_ERROR, "errorMessage", message, "errorCode", 0);
		}

		public void UserVariablesUpdate(int userId, ISFSObject changed) {
			if (closed) return;
			User user = FindUser(userId);
			if (user == null) return;
			List<string> names = new List<string>();
			foreach (string key in changed.GetKeys()) {
				user.SetVariable(new UserVariable(key, Copy(changed, key)));
				names.Add(key);
			}
			sfs.Raise(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", names);
		}

		public void RoomAdd(RoomData data) {
			if (closed) return;
			sfs.Raise(SFSEvent.ROOM_ADD, "room", UpdateRoom(data));
		}

		public void RoomRemove(int roomId) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			if (room == null) return;
			sfs.rooms.Remove(room);
			LeftRoom(room);
			sfs.Raise(SFSEvent.ROOM_REMOVE, "room", room);
		}

		public void RoomCreationError(string message) {
			if (closed) return;
			sfs.Raise(SFSEvent.ROOM_CREATION_ERROR, "errorMessage", message);
		}

		public void RoomJoin(RoomData data) {
			if (closed) return;
			Room room = UpdateRoom(data);
			room.players.Clear();
			room.spectators.Clear();
			if (data.Users != null) {
				foreach (UserData ud in data.Users) {
					(ud.IsSpectator ? room.spectators : room.players).Add(GetUser(ud));
				}
			}
			room.IsJoined = true;
			sfs.joined.Remove(room);
			sfs.joined.Add(room);
			sfs.LastJoinedRoom = room;
			sfs.Raise(SFSEvent.ROOM_JOIN, "room", room);
		}

		public void RoomJoinError(string message) {
			if (closed) return;
			sfs.Raise(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", message);
		}

		public void UserEnterRoom(int roomId, UserData data) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			if (room == null) return;
			User user = GetUser(data);
			room.RemoveUser(user);
			(data.IsSpectator ? room.spectators : room.players).Add(user);
			sfs.Raise(SFSEvent.USER_ENTER_ROOM, "user", user, "room", room);
		}

		public void UserExitRoom(int roomId, int userId) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			User user = FindUser(userId);
			if (room == null || user == null) return;
			room.RemoveUser(user);
			if (user.IsItMe) {
				LeftRoom(room);
			}
			sfs.Raise(SFSEvent.USER_EXIT_ROOM, "user", user, "room", room);
		}

		public void UserCountChange(int roomId, int userCount, int spectatorCount) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			if (room == null) return;
			room.userCount = userCount;
			room.spectatorCount = spectatorCount;
			sfs.Raise(SFSEvent.USER_COUNT_CHANGE, "room", room, "uCount", userCount, "sCount", spectatorCount);
		}

		public void RoomVariablesUpdate(int roomId, ISFSObject changed) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			if (room == null) return;
			List<string> names = new List<string>();
			foreach (string key in changed.GetKeys()) {
				room.SetVariable(new RoomVariable(key, Copy(changed, key)));
				names.Add(key);
			}
			sfs.Raise(SFSEvent.ROOM_VARIABLES_UPDATE, "room", room, "changedVars", names);
		}

		public void PublicMessage(int roomId, int senderId, string message) {
			if (closed) return;
			Room room = sfs.GetRoomById(roomId);
			User sender = FindUser(senderId);
			if (room == null) return;
			// No data parameter is raised in this stub, while SmartFox's PUBLIC_MESSAGE event also
			// carries the extra SFSObject that the sender attached to the message.
			sfs.Raise(SFSEvent.PUBLIC_MESSAGE, "room", room, "sender", sender, "message", message);
		}

		public void ExtensionResponse(string cmd, ISFSObject data, int roomId) {
			if (closed) return;
			SFSObject copy = data != null ? ((SFSObject)data).Clone() : new SFSObject();
			sfs.Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", copy, "room", roomId >= 0 ? sfs.GetRoomById(roomId) : null);
		}

		public void ConnectionLost(string reason) {
			if (closed) return;
			closed = true;
			sfs.Reset();
			sfs.Raise(SFSEvent.CONNECTION_LOST, "reason", reason ?? ClientDisconnectionReason.UNKNOWN);
		}

		private static object Copy(ISFSObject from, string key) {
			return SFSValue.Copy(((SFSObject)from).GetValue(key));
		}

		private User FindUser(int id) {
			if (sfs.MySelf != null && sfs.MySelf.Id == id) return sfs.MySelf;
			User user;
			sfs.users.TryGetValue(id, out user);
			return user;
		}

		// The one User object for this id, its variables updated from the data.
		private User GetUser(UserData data) {
			User user = FindUser(data.Id);
			if (user == null) {
				user = new User(data.Id, data.Name);
				user.owner = sfs;
				sfs.users[data.Id] = user;
			}
			if (data.Variables != null) {
				foreach (string key in data.Variables.GetKeys()) {
					user.SetVariable(new UserVariable(key, Copy(data.Variables, key)));
				}
			}
			return user;
		}

		// The one Room object for this id, in the room list, updated from the data.
		private Room UpdateRoom(RoomData data) {
			Room room = sfs.GetRoomById(data.Id);
			if (room == null) {
				room = new Room(data.Id, data.Name);
				sfs.rooms.Add(room);
			}
			room.Name = data.Name;
			room.IsGame = data.IsGame;
			room.MaxUsers = data.MaxUsers;
			room.MaxSpectators = data.MaxSpectators;
			room.userCount = data.UserCount;
			room.spectatorCount = data.SpectatorCount;
			if (data.Variables != null) {
				foreach (string key in data.Variables.GetKeys()) {
					room.SetVariable(new RoomVariable(key, Copy(data.Variables, key)));
				}
			}
			return room;
		}

		private void LeftRoom(Room room) {
			room.IsJoined = false;
			room.players.Clear();
			room.spectators.Clear();
			sfs.joined.Remove(room);
			sfs.LastJoinedRoom = sfs.joined.Count > 0 ? sfs.joined[sfs.joined.Count - 1] : null;
		}
	}
}
