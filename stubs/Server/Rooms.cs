// Stand-in for the game server's tables: make_room (a new game room that its maker joins) and quick_join_room (a free
// seat at a table of the asked kind). Joining a room by id (JoinRoomRequest) and the seed's rooms are GameServer's.
// A game room's variables: room_type, blind_amount, buy_in {value}, mode, speed, max_player, game_status, user_seats.
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer {
		// How many may watch a made table (the seed gives each of its rooms its own max_spectators).
		private const int MadeRoomSpectators = 10;

		partial void AddRoomHandlers() {
			handlers["make_room"] = OnMakeRoom;
			handlers["quick_join_room"] = OnQuickJoinRoom;
		}

		// make_room {room_type, blind_amount, buy_in (long), speed, max_player}: a new game room of that kind, mode "original",
		// game_status "STAND_BY", no seat taken; it joins every room list (ROOM_ADD) and its maker joins it as a player
		// (ROOM_JOIN). It goes when its last user leaves. Without a room type or a seat count: ROOM_CREATION_ERROR.
		private void OnMakeRoom(Session s, ISFSObject data, ServerRoom room) {
			int type = data.GetInt("room_type"), seats = data.GetInt("max_player");
			if (s.Account == null || type <= 0 || seats <= 0) {
				s.Client.RoomCreationError("make_room needs a room_type and a max_player");
				return;
			}
			ServerRoom made = AddRoom(null, true, seats, MadeRoomSpectators, null);
			made.RemoveWhenEmpty = true;
			SFSObject buyIn = new SFSObject();
			buyIn.PutLong("value", data.GetLong("buy_in"));
			made.Vars.PutInt("room_type", type);
			made.Vars.PutInt("blind_amount", data.GetInt("blind_amount"));
			made.Vars.PutSFSObject("buy_in", buyIn);
			made.Vars.PutUtfString("mode", "original");
			made.Vars.PutUtfString("speed", data.GetUtfString("speed") ?? "normal");
			made.Vars.PutInt("max_player", seats);
			made.Vars.PutUtfString("game_status", "STAND_BY");
			made.Vars.PutSFSObject("user_seats", new SFSObject());
			foreach (Session o in GameSessions()) o.Client.RoomAdd(made.ToData(false));
			Leave(s, s.LastRoom);
			Enter(s, made, false);
		}

		// quick_join_room {room_type, speed, max_player}: joins the user as a player to the fullest open game room of that
		// type, speed ("any": every speed) and seat count (0: any) that has a free seat. The reply: room_id, the room
		// joined (after its ROOM_JOIN), or -1 when none fits.
		private void OnQuickJoinRoom(Session s, ISFSObject data, ServerRoom room) {
			if (s.Account == null) return;
			string speed = data.GetUtfString("speed");
			int seats = data.GetInt("max_player");
			ServerRoom best = null;
			foreach (ServerRoom r in rooms) {
				if (!r.IsGame || !string.IsNullOrEmpty(r.Password) || r.Everyone.Contains(s)) continue;
				if (r.Vars.GetInt("room_type") != data.GetInt("room_type")) continue;
				if (speed != "any" && r.Vars.GetUtfString("speed") != speed) continue;
				if (seats != 0 && r.Vars.GetInt("max_player") != seats) continue;
				if (r.Players.Count >= r.MaxUsers || r.Players.Count >= r.Vars.GetInt("max_player")) continue;
				if (best == null || r.Players.Count > best.Players.Count) best = r;
			}
			if (best != null) {
				Leave(s, s.LastRoom);
				Enter(s, best, false);
			}
			SFSObject reply = new SFSObject();
			reply.PutInt("room_id", best != null ? best.Id : -1);
			SendToUser(s, "quick_join_room", reply);
		}
	}
}
