// Stand-in for the SmartFox 2X client library: the requests a client sends; the server stand-in reads their properties.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests
{
	public interface IRequest {
	}

	// An empty zone name means the zone of the ConfigData used to connect.
	public class LoginRequest : IRequest {
		public LoginRequest(string userName, string password = null, string zoneName = null, ISFSObject parameters = null) {
			UserName = userName ?? "";
			Password = password ?? "";
			ZoneName = zoneName;
			Params = parameters ?? new SFSObject();
		}

		public string UserName { get; private set; }
		public string Password { get; private set; }
		public string ZoneName { get; internal set; }
		public ISFSObject Params { get; private set; }
	}

	// Room null: a zone-level command.
	public class ExtensionRequest : IRequest {
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) {
			Command = extCmd;
			Params = parameters ?? new SFSObject();
			Room = room;
		}

		public string Command { get; private set; }
		public ISFSObject Params { get; private set; }
		public Room Room { get; private set; }
	}

	// Target is a room id (int), name (string) or Room. RoomIdToLeave null leaves the last joined room, a negative id none.
	public class JoinRoomRequest : IRequest {
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpectator = false) {
			Target = id;
			Password = pass;
			RoomIdToLeave = roomIdToLeave;
			AsSpectator = asSpectator;
		}

		public object Target { get; private set; }
		public string Password { get; private set; }
		public int? RoomIdToLeave { get; private set; }
		public bool AsSpectator { get; private set; }
	}

	// Room null: the last joined room.
	public class LeaveRoomRequest : IRequest {
		public LeaveRoomRequest(Room theRoom = null) {
			Room = theRoom;
		}

		public Room Room { get; private set; }
	}

	// Room null: the last joined room. Everyone in the room gets it, the sender too.
	public class PublicMessageRequest : IRequest {
		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null) {
			Message = message;
			Params = parameters;
			Room = targetRoom;
		}

		public string Message { get; private set; }
		public ISFSObject Params { get; private set; }
		public Room Room { get; private set; }
	}

	public class RoomSettings {
		public RoomSettings(string name) {
			Name = name;
			MaxUsers = 10;
			MaxSpectators = 0;
			Variables = new List<RoomVariable>();
		}

		public string Name { get; set; }
		public string Password { get; set; }
		public bool IsGame { get; set; }
		public int MaxUsers { get; set; }
		public int MaxSpectators { get; set; }
		public List<RoomVariable> Variables { get; set; }
	}

	// The server adds the room to everyone's room list (ROOM_ADD) and, with autoJoin, joins the sender to it.
	public class CreateRoomRequest : IRequest {
		public CreateRoomRequest(RoomSettings settings, bool autoJoin = false, Room roomToLeave = null) {
			Settings = settings;
			AutoJoin = autoJoin;
			RoomToLeave = roomToLeave;
		}

		public RoomSettings Settings { get; private set; }
		public bool AutoJoin { get; private set; }
		public Room RoomToLeave { get; private set; }
	}
}
