// Stand-in for the game server's state: accounts, client sessions and rooms, kept in memory by GameServer.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Server
{
	// An account made by sign_up (or listed in the seed). Vars are its user variables, kept between logins.
	public class Account {
		public string Name;
		public string Type;          // "guest" or "facebook"
		public string DeviceId;
		public string FbToken;
		public bool TutorialDone;
		public int Logins;
		public SFSObject Vars = new SFSObject();
	}

	// One client connection. Logged in once Zone is set; in zone BQServer it carries an Account.
	public class Session : IServerSession {
		private readonly GameServer server;
		public readonly IClientSession Client;
		public readonly int UserId;
		public string Zone;
		public string UserName;
		public ISFSObject LoginParams;
		public Account Account;
		public readonly List<ServerRoom> Rooms = new List<ServerRoom>();

		public Session(GameServer server, IClientSession client, int userId) {
			this.server = server;
			Client = client;
			UserId = userId;
		}

		public bool LoggedIn { get { return Zone != null; } }
		public ServerRoom LastRoom { get { return Rooms.Count > 0 ? Rooms[Rooms.Count - 1] : null; } }

		public void OnRequest(IRequest request) { server.Handle(this, request); }
		public void OnDisconnect() { server.Drop(this); }

		public UserData ToData(bool spectator) {
			UserData d = new UserData();
			d.Id = UserId;
			d.Name = UserName;
			d.Variables = Account != null ? Account.Vars : new SFSObject();
			d.IsSpectator = spectator;
			return d;
		}
	}

	public class ServerRoom {
		public int Id;
		public string Name;
		public string Password;
		public bool IsGame;
		public int MaxUsers;
		public int MaxSpectators;
		public bool RemoveWhenEmpty;    // a room that a client created goes when its last user leaves
		public SFSObject Vars = new SFSObject();
		public readonly List<Session> Players = new List<Session>();
		public readonly List<Session> Spectators = new List<Session>();

		public List<Session> Everyone {
			get {
				List<Session> all = new List<Session>(Players);
				all.AddRange(Spectators);
				return all;
			}
		}

		public RoomData ToData(bool withUsers) {
			RoomData d = new RoomData();
			d.Id = Id;
			d.Name = Name;
			d.IsGame = IsGame;
			d.MaxUsers = MaxUsers;
			d.MaxSpectators = MaxSpectators;
			d.UserCount = Players.Count;
			d.SpectatorCount = Spectators.Count;
			d.Variables = Vars;
			if (withUsers) {
				d.Users = new List<UserData>();
				foreach (Session s in Players) d.Users.Add(s.ToData(false));
				foreach (Session s in Spectators) d.Users.Add(s.ToData(true));
			}
			return d;
		}
	}
}
