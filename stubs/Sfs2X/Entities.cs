// Stand-in for the SmartFox 2X client library: User and Room as the client knows them from what the server sent.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public class User {
		private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();
		internal SmartFox owner;

		public User(int id, string name) {
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public bool IsItMe { get; internal set; }

		// Player or spectator in the client's last joined room, as in SmartFox.
		public bool IsPlayer { get { return IsPlayerInRoom(owner != null ? owner.LastJoinedRoom : null); } }
		public bool IsSpectator { get { return IsSpectatorInRoom(owner != null ? owner.LastJoinedRoom : null); } }

		public bool IsPlayerInRoom(Room room) { return room != null && room.players.Contains(this); }
		public bool IsSpectatorInRoom(Room room) { return room != null && room.spectators.Contains(this); }
		public bool IsJoinedInRoom(Room room) { return room != null && room.ContainsUser(this); }

		public UserVariable GetVariable(string name) {
			UserVariable v;
			variables.TryGetValue(name, out v);
			return v;
		}

		public List<UserVariable> GetVariables() { return new List<UserVariable>(variables.Values); }
		public bool ContainsVariable(string name) { return variables.ContainsKey(name); }

		internal void SetVariable(UserVariable v) { variables[v.Name] = v; }

		public override string ToString() { return "[User: " + Name + ", Id: " + Id + ", isMe: " + IsItMe + "]"; }
	}

	public class Room {
		private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();
		internal readonly List<User> players = new List<User>();
		internal readonly List<User> spectators = new List<User>();
		internal int userCount;
		internal int spectatorCount;

		public Room(int id, string name) {
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; internal set; }
		public bool IsGame { get; internal set; }
		public bool IsJoined { get; internal set; }
		public int MaxUsers { get; internal set; }
		public int MaxSpectators { get; internal set; }

		// Players (UserCount) and spectators: counted from the lists once joined, else as the server last told.
		public int UserCount { get { return IsJoined ? players.Count : userCount; } }
		public int SpectatorCount { get { return IsJoined ? spectators.Count : spectatorCount; } }

		// Known only for a joined room. UserList holds players and spectators.
		public List<User> UserList {
			get {
				List<User> all = new List<User>(players);
				all.AddRange(spectators);
				return all;
			}
		}
		public List<User> PlayerList { get { return new List<User>(players); } }
		public List<User> SpectatorList { get { return new List<User>(spectators); } }

		public bool ContainsUser(User user) { return players.Contains(user) || spectators.Contains(user); }

		public User GetUserById(int id) {
			foreach (User u in UserList) {
				if (u.Id == id) return u;
			}
			return null;
		}

		public User GetUserByName(string name) {
			foreach (User u in UserList) {
				if (u.Name == name) return u;
			}
			return null;
		}

		public RoomVariable GetVariable(string name) {
			RoomVariable v;
			variables.TryGetValue(name, out v);
			return v;
		}

		public List<RoomVariable> GetVariables() { return new List<RoomVariable>(variables.Values); }
		public bool ContainsVariable(string name) { return variables.ContainsKey(name); }

		internal void SetVariable(RoomVariable v) { variables[v.Name] = v; }

		internal void RemoveUser(User user) {
			players.Remove(user);
			spectators.Remove(user);
		}

		public override string ToString() { return "[Room: " + Name + ", Id: " + Id + "]"; }
	}
}
