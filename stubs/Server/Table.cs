// Stand-in for the game server's table part: the seats and what a seated user sends. It keeps the seats in the room
// variable user_seats ("<seat>" -> {id, pot, is_playing, done_betting, last_bet_amount, done_confirm, chip, bank_chip}):
// a player entering a game room takes the first free seat, sit_down seats a spectator, leaving frees the seat. Bets,
// hand orders, emoticons, tips and table items are checked against that state, recorded and echoed to the room. It does
// not deal or judge: hands, turns, deadlines, winners and pots are handed in (`room <id> cmd|vars ...`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer {
		partial void AddTableHandlers() {
			handlers["sit_down"] = OnSitDown;
			handlers["betting"] = OnBetting;
			handlers["confirm_hand"] = OnConfirmHand;
			handlers["emoticon"] = (s, data, room) => Echo(s, room, "emoticon", data, "emo_string");
			handlers["tip_dealer"] = (s, data, room) => Echo(s, room, "tip_dealer", data, null);
			handlers["use_table_item"] = OnUseTableItem;
		}

		// A game room's table variables, made when missing: nobody seated, standing by, the dealer (boss) and the turn at 0,
		// nothing bet and no pots.
		partial void OnTableEnter(Session s, ServerRoom room, bool asSpectator) {
			if (!room.IsGame || s.Account == null) return;
			SFSObject changed = new SFSObject();
			if (!room.Vars.ContainsKey("user_seats")) changed.PutSFSObject("user_seats", new SFSObject());
			if (!room.Vars.ContainsKey("game_status")) changed.PutUtfString("game_status", "STAND_BY");
			if (!room.Vars.ContainsKey("boss_seat")) changed.PutInt("boss_seat", 0);
			if (!room.Vars.ContainsKey("current_turn_seat")) changed.PutInt("current_turn_seat", 0);
			if (!room.Vars.ContainsKey("current_bet_amount")) changed.PutSFSObject("current_bet_amount", ChipVar(0).GetSFSObject("chip"));
			if (!room.Vars.ContainsKey("betting_pots")) changed.PutSFSObject("betting_pots", new SFSObject());
			if (changed.Size() > 0) SetRoomVars(room, changed);
			if (asSpectator || SeatOf(room, s) >= 0) return;
			for (int i = 0; i < MaxPlayer(room); i++) {
				if (!Seats(room).ContainsKey(i.ToString())) {
					Seat(s, room, i);
					return;
				}
			}
		}

		// A user leaving frees the seat; when it was the dealer's, the first seat still taken deals.
		partial void OnTableLeave(Session s, ServerRoom room) {
			int seat = SeatOf(room, s);
			if (seat < 0) return;
			ISFSObject seats = Seats(room);
			seats.RemoveElement(seat.ToString());
			SFSObject changed = new SFSObject();
			changed.PutSFSObject("user_seats", seats);
			if (room.Vars.GetInt("boss_seat") == seat) {
				foreach (string key in seats.GetKeys()) {
					changed.PutInt("boss_seat", int.Parse(key));
					break;
				}
			}
			SetRoomVars(room, changed);
		}

		// sit_down {seat_num}: a spectator takes a free seat and becomes a player. The room hears of the new player
		// (USER_ENTER_ROOM), gets user_seats, then sit_down {user_id}.
		private void OnSitDown(Session s, ISFSObject data, ServerRoom room) {
			room = TableOf(s, room);
			int seat = data.GetInt("seat_num");
			string error = room == null ? "not at a table" : SeatOf(room, s) >= 0 ? "already seated"
				: seat < 0 || seat >= MaxPlayer(room) ? "no seat " + seat : Seats(room).ContainsKey(seat.ToString()) ? "seat " + seat + " is taken"
				: room.Spectators.Contains(s) && room.Players.Count >= room.MaxUsers ? "the table is full" : null;
			if (error != null) {
				SendError(s, "sit_down", error);
				return;
			}
			if (room.Spectators.Remove(s)) {
				room.Players.Add(s);
				foreach (Session o in room.Everyone) o.Client.UserEnterRoom(room.Id, s.ToData(false));
				CountChanged(room);
			}
			Seat(s, room, seat);
			SFSObject reply = new SFSObject();
			reply.PutInt("user_id", s.UserId);
			SendToRoom(room, "sit_down", reply);
		}

		// betting {bet_type, amount} from the seat whose turn it is: BET and RAISE pay what it takes to call plus the
		// amount, CALL what it takes to call (or all that is left), CHECK nothing and only when nothing is to call, FOLD
		// leaves the hand. The seat and current_bet_amount are updated, then the room gets betting_action
		// {user_id, seat, bet_type, amount, all_in}.
		private void OnBetting(Session s, ISFSObject data, ServerRoom room) {
			room = TableOf(s, room);
			int seat = room != null ? SeatOf(room, s) : -1;
			ISFSObject st = seat >= 0 ? Seats(room).GetSFSObject(seat.ToString()) : null;
			string type = data.GetUtfString("bet_type");
			long amount = data.GetLong("amount");
			long chip = st != null ? st.GetLong("chip") : 0;
			long toCall = st != null ? Math.Max(0, BetAmount(room) - st.GetLong("pot")) : 0;
			long pay = type == "BET" || type == "RAISE" ? toCall + amount : type == "CALL" ? Math.Min(toCall, chip) : 0;
			string error = st == null ? "not seated" : !st.GetBool("is_playing") ? "not in the hand"
				: room.Vars.GetInt("current_turn_seat") != seat ? "not your turn"
				: Array.IndexOf(new string[] { "BET", "RAISE", "CALL", "CHECK", "FOLD" }, type) < 0 ? "unknown bet " + type
				: type == "CHECK" && toCall > 0 ? "cannot check" : amount < 0 || pay > chip ? "not enough chips" : null;
			if (error != null) {
				SendError(s, "betting", error);
				return;
			}
			st.PutLong("chip", chip - pay);
			st.PutLong("pot", st.GetLong("pot") + pay);
			st.PutLong("last_bet_amount", pay);
			st.PutBool("done_betting", true);
			if (type == "FOLD") st.PutBool("is_playing", false);
			SFSObject changed = new SFSObject();
			changed.PutSFSObject("user_seats", Seats(room));
			SFSObject bet = new SFSObject();
			bet.PutLong("value", Math.Max(BetAmount(room), st.GetLong("pot")));
			changed.PutSFSObject("current_bet_amount", bet);
			SetRoomVars(room, changed);

			SFSObject action = new SFSObject();
			action.PutInt("user_id", s.UserId);
			action.PutInt("seat", seat);
			action.PutUtfString("bet_type", type);
			action.PutLong("amount", amount);
			action.PutBool("all_in", pay > 0 && pay == chip);
			SendToRoom(room, "betting_action", action);
		}

		// confirm_hand {hand_order}: while hands are arranged (CONFIRM_HAND), a seat in the hand sends the order of its
		// four dealt tiles (0..3) once; user_seats marks it done_confirm.
		private void OnConfirmHand(Session s, ISFSObject data, ServerRoom room) {
			room = TableOf(s, room);
			int seat = room != null ? SeatOf(room, s) : -1;
			ISFSObject st = seat >= 0 ? Seats(room).GetSFSObject(seat.ToString()) : null;
			int[] order = data.GetIntArray("hand_order") ?? new int[0];
			bool permutation = order.Length == 4;
			for (int i = 0; i < 4 && permutation; i++) permutation = Array.IndexOf(order, i) >= 0;
			string error = st == null ? "not seated" : room.Vars.GetUtfString("game_status") != "CONFIRM_HAND" ? "hands are not being arranged"
				: !st.GetBool("is_playing") ? "not in the hand" : st.GetBool("done_confirm") ? "already confirmed"
				: !permutation ? "a hand order is the four tiles 0..3" : null;
			if (error != null) {
				SendError(s, "confirm_hand", error);
				return;
			}
			st.PutBool("done_confirm", true);
			SFSObject changed = new SFSObject();
			changed.PutSFSObject("user_seats", Seats(room));
			SetRoomVars(room, changed);
		}

		// use_table_item {target_seat, item_id}: an item (GameData/table_Item, the table shared with the client) sent
		// from a seat to a seat, to everyone (-1, priced once a seat) or to the dealer (99). It is paid from the seat's
		// bank_chip and the account's chip; the room gets use_table_item {item_id, sender_seat, target_seat}.
		private void OnUseTableItem(Session s, ISFSObject data, ServerRoom room) {
			room = TableOf(s, room);
			int seat = room != null ? SeatOf(room, s) : -1;
			ISFSObject seats = room != null ? Seats(room) : null;
			int target = data.GetInt("target_seat"), item = data.GetInt("item_id");
			long price = ItemPrice(item) * (target == -1 ? seats.Size() : 1);
			ISFSObject st = seat >= 0 ? seats.GetSFSObject(seat.ToString()) : null;
			string error = st == null ? "not seated" : price <= 0 ? "no item " + item
				: target != -1 && target != 99 && !seats.ContainsKey(target.ToString()) ? "nobody at seat " + target
				: price > st.GetLong("bank_chip") ? "not enough chips" : null;
			if (error != null) {
				SendError(s, "use_table_item", error);
				return;
			}
			st.PutLong("bank_chip", st.GetLong("bank_chip") - price);
			SFSObject changed = new SFSObject();
			changed.PutSFSObject("user_seats", seats);
			SetRoomVars(room, changed);
			SetUserVars(s.Account, ChipVar(Chip(s.Account) - price));

			SFSObject echo = new SFSObject();
			echo.PutInt("item_id", item);
			echo.PutInt("sender_seat", seat);
			echo.PutInt("target_seat", target);
			SendToRoom(room, "use_table_item", echo);
		}

		// emoticon {emo_string} and tip_dealer: from a seated user to the room, with the sender's user_id and seat.
		private void Echo(Session s, ServerRoom room, string cmd, ISFSObject data, string key) {
			room = TableOf(s, room);
			int seat = room != null ? SeatOf(room, s) : -1;
			if (seat < 0) {
				SendError(s, cmd, "not seated");
				return;
			}
			SFSObject echo = new SFSObject();
			echo.PutInt("user_id", s.UserId);
			echo.PutInt("seat", seat);
			if (key != null) echo.PutUtfString(key, data.GetUtfString(key) ?? "");
			SendToRoom(room, cmd, echo);
		}

		//--------------------------------------------------------------------------------------------------
		// Seats

		// The seat takes the room's buy-in (all the account's chips when it has less); the rest stays in the bank. The
		// first seat taken while the dealer's seat is empty deals, and has the first turn.
		private void Seat(Session s, ServerRoom room, int seat) {
			long bank = Chip(s.Account);
			ISFSObject buyIn = room.Vars.GetSFSObject("buy_in");
			long stake = buyIn != null && buyIn.GetLong("value") > 0 ? Math.Min(buyIn.GetLong("value"), bank) : bank;
			SFSObject st = new SFSObject();
			st.PutInt("id", s.UserId);
			st.PutLong("pot", 0);
			st.PutBool("is_playing", false);
			st.PutBool("done_betting", false);
			st.PutLong("last_bet_amount", 0);
			st.PutBool("done_confirm", false);
			st.PutLong("chip", stake);
			st.PutLong("bank_chip", bank - stake);
			ISFSObject seats = Seats(room);
			SFSObject changed = new SFSObject();
			if (!seats.ContainsKey(room.Vars.GetInt("boss_seat").ToString())) {
				changed.PutInt("boss_seat", seat);
				changed.PutInt("current_turn_seat", seat);
			}
			seats.PutSFSObject(seat.ToString(), st);
			changed.PutSFSObject("user_seats", seats);
			SetRoomVars(room, changed);
		}

		// The game room of a request: the room it names, else the user's last room, when it is a game room.
		private static ServerRoom TableOf(Session s, ServerRoom room) {
			room = room ?? s.LastRoom;
			return room != null && room.IsGame ? room : null;
		}

		private static ISFSObject Seats(ServerRoom room) {
			return room.Vars.GetSFSObject("user_seats") ?? new SFSObject();
		}

		private static int SeatOf(ServerRoom room, Session s) {
			ISFSObject seats = Seats(room);
			foreach (string key in seats.GetKeys()) {
				if (seats.GetSFSObject(key).GetInt("id") == s.UserId) return int.Parse(key);
			}
			return -1;
		}

		private static int MaxPlayer(ServerRoom room) {
			return room.Vars.ContainsKey("max_player") ? room.Vars.GetInt("max_player") : room.MaxUsers;
		}

		private static long BetAmount(ServerRoom room) {
			ISFSObject bet = room.Vars.GetSFSObject("current_bet_amount");
			return bet != null ? bet.GetLong("value") : 0;
		}

		private static long Chip(Account acc) {
			ISFSObject chip = acc.Vars.GetSFSObject("chip");
			return chip != null ? chip.GetLong("value") : 0;
		}

		private static SFSObject ChipVar(long value) {
			SFSObject chip = new SFSObject();
			chip.PutLong("value", value);
			SFSObject vars = new SFSObject();
			vars.PutSFSObject("chip", chip);
			return vars;
		}

		// An item's price from the game's table data in the output folder; 0 when there is no such item.
		private static long ItemPrice(int itemId) {
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "GameData", "table_Item.json");
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
				foreach (JsonElement row in doc.RootElement.GetProperty("data").EnumerateArray()) {
					if (row.GetProperty("item_id").GetInt32() == itemId) return row.GetProperty("item_price").GetInt64();
				}
			}
			return 0;
		}
	}
}
