// Stand-in for the SmartFox 2X client library: events (BaseEvent, SFSEvent names) and the listener delegate.
using System.Collections.Generic;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent {
		public BaseEvent(string type, Dictionary<string, object> args) {
			Type = type;
			Params = args ?? new Dictionary<string, object>();
		}

		public string Type { get; private set; }
		public Dictionary<string, object> Params { get; private set; }

		public override string ToString() { return "[Event: " + Type + "]"; }
	}

	// Params of each event, as SmartFox fills them:
	// CONNECTION success (bool), errorMessage (on failure) | CONNECTION_LOST reason (ClientDisconnectionReason)
	// LOGIN user, zone, data (SFSObject) | LOGIN_ERROR errorMessage, errorCode (int)
	// USER_VARIABLES_UPDATE user, changedVars (List<string>) | ROOM_VARIABLES_UPDATE room, changedVars
	// ROOM_JOIN room | ROOM_JOIN_ERROR errorMessage | ROOM_ADD room | ROOM_REMOVE room | ROOM_CREATION_ERROR errorMessage
	// USER_ENTER_ROOM user, room | USER_EXIT_ROOM user, room | USER_COUNT_CHANGE room, uCount, sCount
	// PUBLIC_MESSAGE room, sender (User), message | EXTENSION_RESPONSE cmd, params (SFSObject), room (Room or null)
	public class SFSEvent : BaseEvent {
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string CONNECTION_RETRY = "connectionRetry";
		public const string CONNECTION_RESUME = "connectionResume";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_ENTER_ROOM = "userEnterRoom";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string USER_COUNT_CHANGE = "userCountChange";
		public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
		public const string PUBLIC_MESSAGE = "publicMessage";
		public const string ROOM_ADD = "roomAdd";
		public const string ROOM_REMOVE = "roomRemove";
		public const string ROOM_CREATION_ERROR = "roomCreationError";

		public SFSEvent(string type, Dictionary<string, object> args) : base(type, args) {
		}
	}
}
