// Stand-in for the SmartFox 2X client library: ConfigData, disconnection reasons, and the transport.
// The transport replaces the socket: a registry of in-process servers by host and port, and the two sides of a
// connection.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.Util
{
	public class ConfigData {
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public string Zone;
		public bool Debug;
	}

	public class ClientDisconnectionReason {
		public const string MANUAL = "manual";
		public const string IDLE = "idle";
		public const string KICK = "kick";
		public const string BAN = "ban";
		public const string UNKNOWN = "unknown";
	}

	// What a server registers at an address: it accepts each new connection.
	public interface IServerEndpoint {
		// Returns the server's side of the connection, or null to refuse it.
		IServerSession Accept(IClientSession client);
	}

	// The server's side of one connection: the client hands it each request, and tells it when it disconnects.
	public interface IServerSession {
		void OnRequest(IRequest request);
		void OnDisconnect();
	}

	// The client's side of one connection: what the server pushes. The client copies every SFSObject it gets and
	// queues the matching SFSEvent. Nothing arrives after ConnectionLost or after the client disconnected.
	public interface IClientSession {
		void LoginOk(UserData me, string zone, List<RoomData> roomList);
		void LoginError(string message);
		void UserVariablesUpdate(int userId, ISFSObject changed);
		void RoomAdd(RoomData room);
		void RoomRemove(int roomId);
		void RoomCreationError(string message);
		// room.Users lists the players and spectators (UserData.IsSpectator) already in it, the joiner too.
		void RoomJoin(RoomData room);
		void RoomJoinError(string message);
		void UserEnterRoom(int roomId, UserData user);
		void UserExitRoom(int roomId, int userId);
		void UserCountChange(int roomId, int userCount, int spectatorCount);
		void RoomVariablesUpdate(int roomId, ISFSObject changed);
		void PublicMessage(int roomId, int senderId, string message);
		// roomId is negative for a zone-level response.
		void ExtensionResponse(string cmd, ISFSObject data, int roomId);
		void ConnectionLost(string reason);
	}

	// A user as sent over the connection; Variables holds one entry per user variable.
	public class UserData {
		public int Id;
		public string Name;
		public ISFSObject Variables;
		public bool IsSpectator;
	}

	// A room as sent over the connection; Variables holds one entry per room variable. Users only on a join.
	public class RoomData {
		public int Id;
		public string Name;
		public bool IsGame;
		public int MaxUsers;
		public int MaxSpectators;
		public int UserCount;
		public int SpectatorCount;
		public ISFSObject Variables;
		public List<UserData> Users;
	}

	// Servers by address, process-wide. "localhost" and "127.0.0.1" are the same host.
	public static class ServerRegistry {
		private static readonly Dictionary<string, IServerEndpoint> endpoints = new Dictionary<string, IServerEndpoint>();

		private static string Key(string host, int port) {
			string h = string.IsNullOrEmpty(host) ? "127.0.0.1" : host.Trim().ToLowerInvariant();
			if (h == "localhost") h = "127.0.0.1";
			return h + ":" + port;
		}

		// Throws if another server is listening there already, as a second bind on a port would.
		public static void Register(string host, int port, IServerEndpoint endpoint) {
			lock (endpoints) {
				IServerEndpoint current;
				string key = Key(host, port);
				if (endpoints.TryGetValue(key, out current) && current != endpoint) {
					throw new InvalidOperationException("Address already in use: " + key);
				}
				endpoints[key] = endpoint;
			}
		}

		public static void Unregister(string host, int port) {
			lock (endpoints) {
				endpoints.Remove(Key(host, port));
			}
		}

		public static IServerEndpoint Find(string host, int port) {
			lock (endpoints) {
				IServerEndpoint endpoint;
				endpoints.TryGetValue(Key(host, port), out endpoint);
				return endpoint;
			}
		}
	}
}
