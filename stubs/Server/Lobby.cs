// Stand-in for the game server's lobby part: profiles and play records, the welcome and daily bonuses given at login,
// the time bonus, the wheel of bonus, linking a guest account to Facebook, and the notices sent at login.
// Rewards, terms, the wheel's prizes and where it stops come from the seed's "lobby" section.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Server
{
	// What the lobby keeps for one account.
	public class LobbyState {
		public long TimeBonusAt;            // the server-clock second from which the time bonus may be claimed
		public int WeeklyIdx;               // the last daily bonus day given, 1..days in the seed
		public long DailyDay = -2;          // the server-clock day it was given on
		public int WheelLevel = 1;
		public int WheelLevelSpins;         // spins at this wheel level
		public int WheelSpins;              // spins on WheelDay
		public long WheelDay = -1;
		public int WheelStops;              // spins ever, to walk the seed's stops
		public int VipLevel;
		public SFSObject PlayRecord;
	}

	public partial class GameServer {
		private readonly Dictionary<string, LobbyState> lobby = new Dictionary<string, LobbyState>();

		// The server's clock is the simulated time of the player that hosts it, in whole seconds.
		public static long Now { get { return (long)UnityEngine.Time.realtimeSinceStartup; } }
		private static long Today { get { return Now / 86400; } }
		private JsonElement LobbySeed { get { return Section("lobby"); } }

		partial void AddLobbyHandlers() {
			// A player by the session's user id, shown as the friends part shows players (its SendProfile).
			handlers["profile_by_user_id"] = (s, data, room) => SendProfile(s, "profile_by_user_id",
				sessions.Where(x => x.Account != null && x.UserId == data.GetInt("user_id")).Select(x => x.Account).FirstOrDefault());
			handlers["claim_time_bonus"] = OnClaimTimeBonus;
			handlers["wheel_info"] = (s, data, room) => SendToUser(s, "wheel_info", WheelInfo(WheelState(s.Account)));
			handlers["spin_wheel"] = OnSpinWheel;
			handlers["guest_to_facebook"] = OnGuestToFacebook;
		}

		// The lobby state of an account, made on first use: the first time bonus after one full term.
		public LobbyState Lobby(Account acc) {
			LobbyState st;
			if (!lobby.TryGetValue(acc.Name, out st)) {
				st = new LobbyState();
				st.TimeBonusAt = Now + Num(LobbySeed, "time_bonus_term", 3600);
				st.VipLevel = (int)Num(LobbySeed, "vip_level", 0);
				JsonElement record = Prop(LobbySeed, "play_record");
				st.PlayRecord = record.ValueKind == JsonValueKind.Object ? SfsJson.ToSFSObject(record, null) : new SFSObject();
				lobby[acc.Name] = st;
			}
			return st;
		}

		// At login: the welcome bonus when the welcome reply says so; the daily bonus once a server day, to Facebook
		// accounts (or everyone on judgement day), its day counting on while logins are on consecutive days; then the
		// event info and the seed's notices.
		partial void OnLobbyLogin(Session s, ISFSObject welcome) {
			Account acc = s.Account;
			LobbyState st = Lobby(acc);
			if (welcome.GetBool("has_welcomebonus")) Give(acc, Prop(LobbySeed, "welcome_bonus"));
			JsonElement[] days = Items(LobbySeed, "daily_bonus").ToArray();
			if (days.Length > 0 && st.DailyDay != Today && (acc.Type == "facebook" || welcome.GetBool("is_judgementday"))) {
				st.WeeklyIdx = st.DailyDay == Today - 1 ? st.WeeklyIdx % days.Length + 1 : 1;
				st.DailyDay = Today;
				Give(acc, days[st.WeeklyIdx - 1]);
			}
			SendToUser(s, "event_info", EventInfo(st));
			foreach (JsonElement n in Items(LobbySeed, "notices")) {
				SFSObject notice = new SFSObject();
				notice.PutUtfString("text", n.GetString());
				SendToUser(s, "notice", notice);
			}
		}

		// Adds a reward {type: chip|diamond|ticket, count} to the account's user variables.
		public void Give(Account acc, JsonElement reward) {
			Give(acc, Str(reward, "type", "chip"), Num(reward, "count", 0));
		}

		public void Give(Account acc, string type, long count) {
			if (count == 0) return;
			SFSObject changed = new SFSObject();
			if (type == "chip") {
				SFSObject chip = new SFSObject();
				chip.PutLong("value", acc.Vars.GetSFSObject("chip").GetLong("value") + count);
				changed.PutSFSObject("chip", chip);
			} else {
				changed.PutInt(type, acc.Vars.GetInt(type) + (int)count);
			}
			SetUserVars(acc, changed);
		}

		private SFSObject EventInfo(LobbyState st) {
			SFSObject info = new SFSObject();
			info.PutLong("time_bonus_term_max", Num(LobbySeed, "time_bonus_term", 3600));
			info.PutLong("time_bonus_resets_in", Math.Max(0, st.TimeBonusAt - Now));
			info.PutLong("weekly_bonus_resets_in", (Today + 1) * 86400 - Now);
			info.PutInt("last_weekly_bonus_idx", st.WeeklyIdx);
			return info;
		}

		//--------------------------------------------------------------------------------------------------
		// Profiles: an account under FriendInfo's keys (the friends part adds the links), kept with its play record.

		public SFSObject Profile(Account acc) {
			LobbyState st = Lobby(acc);
			SFSObject p = new SFSObject();
			p.PutUtfString("account", acc.Name);
			p.PutUtfString("type_account", acc.Type);
			p.PutUtfString("nick", acc.Vars.GetUtfString("nick"));
			foreach (string key in new string[] { "level", "exp", "exp_max", "diamond" }) p.PutInt(key, acc.Vars.GetInt(key));
			p.PutLong("chip", acc.Vars.GetSFSObject("chip").GetLong("value"));
			p.PutInt("vip_level", st.VipLevel);
			return p;
		}

		//--------------------------------------------------------------------------------------------------
		// Time bonus: the seed's reward once every term.

		private void OnClaimTimeBonus(Session s, ISFSObject data, ServerRoom room) {
			LobbyState st = Lobby(s.Account);
			if (Now < st.TimeBonusAt) {
				SendError(s, "claim_time_bonus", "The time bonus is not ready yet");
				return;
			}
			long reward = Num(LobbySeed, "time_bonus_reward", 0);
			Give(s.Account, "chip", reward);
			st.TimeBonusAt = Now + Num(LobbySeed, "time_bonus_term", 3600);
			SFSObject reply = EventInfo(st);
			reply.PutLong("reward", reward);
			SendToUser(s, "claim_time_bonus", reply);
		}

		//--------------------------------------------------------------------------------------------------
		// Wheel of bonus: a spin costs the level's tickets and wins its base chips times the prize of the piece where the
		// wheel stops (the seed's stops, in turn); each level needs "wheel_spins_per_level" spins to go up.

		private LobbyState WheelState(Account acc) {
			LobbyState st = Lobby(acc);
			if (st.WheelDay != Today) {
				st.WheelDay = Today;
				st.WheelSpins = 0;
			}
			return st;
		}

		private SFSObject WheelInfo(LobbyState st) {
			SFSObject info = new SFSObject();
			info.PutInt("wheel_level", st.WheelLevel);
			info.PutInt("wheel_today_spin_count", st.WheelSpins);
			info.PutInt("wheel_today_spin_max", (int)Num(LobbySeed, "wheel_spin_max", 0));
			info.PutLong("daily_wheel_resets_in", (Today + 1) * 86400 - Now);
			return info;
		}

		private void OnSpinWheel(Session s, ISFSObject data, ServerRoom room) {
			LobbyState st = WheelState(s.Account);
			JsonElement[] levels = Items(LobbySeed, "wheel_levels").ToArray();
			JsonElement[] prizes = Items(LobbySeed, "wheel_prizes").ToArray();
			JsonElement[] stops = Items(LobbySeed, "wheel_stops").ToArray();
			if (levels.Length == 0 || prizes.Length == 0 || stops.Length == 0) {
				SendError(s, "spin_wheel", "The wheel is closed");
				return;
			}
			JsonElement level = levels[Math.Min(st.WheelLevel, levels.Length) - 1];
			int cost = (int)Num(level, "ticket", 1);
			if (st.WheelSpins >= Num(LobbySeed, "wheel_spin_max", 0)) {
				SendError(s, "spin_wheel", "Error.NotEnoughSpin");
				return;
			}
			if (s.Account.Vars.GetInt("ticket") < cost) {
				SendError(s, "spin_wheel", "Error.NotEnoughTicket");
				return;
			}
			int piece = Math.Clamp(stops[st.WheelStops++ % stops.Length].GetInt32(), 1, prizes.Length);
			long win = Num(level, "base_chip", 0) * prizes[piece - 1].GetInt64();
			st.WheelSpins++;
			bool levelUp = ++st.WheelLevelSpins >= Num(LobbySeed, "wheel_spins_per_level", 0) && st.WheelLevel < levels.Length;
			if (levelUp) {
				st.WheelLevel++;
				st.WheelLevelSpins = 0;
			}
			Give(s.Account, "ticket", -cost);
			Give(s.Account, "chip", win);
			SFSObject reply = WheelInfo(st);
			reply.PutLong("win_amount", win);
			reply.PutInt("wheel_num", piece);
			reply.PutBool("level_up", levelUp);
			SendToUser(s, "spin_wheel", reply);
		}

		//--------------------------------------------------------------------------------------------------
		// A guest account becomes a Facebook one, keeping its name, unless that Facebook user has an account already.

		private void OnGuestToFacebook(Session s, ISFSObject data, ServerRoom room) {
			Account acc = s.Account;
			string token = data.GetUtfString("fb_token");
			string fbId = string.IsNullOrEmpty(token) ? null : Str(Prop(Section("facebook_users"), token), "id", token.StartsWith("token-") ? token.Substring(6) : token);
			string error = acc.Type != "guest" ? "This account is already linked to Facebook"
				: fbId == null ? "fb_token is missing"
				: accounts.Values.Any(a => a.Type == "facebook" && (a.FbToken == token || a.Name == fbId)) ? "This Facebook account has a game account already"
				: null;
			if (error != null) {
				SendError(s, "guest_to_facebook", error);
				return;
			}
			acc.Type = "facebook";
			acc.FbToken = token;
			SFSObject changed = new SFSObject();
			changed.PutUtfString("type_account", "facebook");
			SetUserVars(acc, changed);
			SFSObject reply = new SFSObject();
			reply.PutUtfString("account", acc.Name);
			reply.PutUtfString("type_account", acc.Type);
			SendToUser(s, "guest_to_facebook", reply);
		}
	}
}
