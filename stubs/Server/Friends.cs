// Stand-in for the game server's friends: friend links and requests, blocks, likes, tickets sent today, Facebook
// invite counts and their rewards, mail between accounts and room invitations. What only the real server knows (a
// seeded player's vip_level, last_login_ago, like_count and play_record, the invite rewards, the daily limits)
// comes from the seed: those keys on an "accounts" entry, the rest in "friends".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer {
		// A request from From to To, a friendship once accepted; its uuid names it to both clients.
		private class FriendLink {
			public string Uuid, From, To;
			public bool Accepted;
			public string Other(string name) { return From == name ? To : From; }
		}

		private class InviteCount {
			public int Total, Today;
			public long Day = -1;
			public List<int> Claimed = new List<int>();
		}

		private readonly List<FriendLink> links = new List<FriendLink>();
		private readonly List<string> friendIds = new List<string>();                                // friend_id - 1 -> account
		private readonly HashSet<string> blocks = new HashSet<string>();                             // "blocker>blocked"
		private readonly HashSet<string> likes = new HashSet<string>();                              // "liker>liked"
		private readonly Dictionary<string, long> ticketsSent = new Dictionary<string, long>();       // "from>to" -> server day
		private readonly Dictionary<string, InviteCount> inviteCounts = new Dictionary<string, InviteCount>();
		private readonly Dictionary<string, List<string>> recentlyPlayed = new Dictionary<string, List<string>>();
		private int nextLinkId = 1;

		partial void AddFriendHandlers() {
			foreach (JsonElement l in Items(Section("friends"), "links")) {
				AddLink(Str(l, "from", null), Str(l, "to", null)).Accepted = Bool(l, "accepted", false);
			}
			JsonElement recent = Prop(Section("friends"), "recent");
			if (recent.ValueKind == JsonValueKind.Object) {
				foreach (JsonProperty p in recent.EnumerateObject()) recentlyPlayed[p.Name] = p.Value.EnumerateArray().Select(x => x.GetString()).ToList();
			}
			AfterLogin += s => SendFriendList(s, "friend_list");
			handlers["friend_list"] = (s, d, r) => SendFriendList(s, "friend_list");
			handlers["friend_request"] = OnFriendRequest;
			handlers["friend_answer"] = OnFriendAnswer;
			handlers["unfriend"] = OnUnfriend;
			handlers["like_user"] = (s, d, r) => OnFriendAction(s, "like_user", d, (me, t) => likes.Add(me.Name + ">" + t.Name) ? null : "already liked");
			handlers["block_user"] = (s, d, r) => OnFriendAction(s, "block_user", d, (me, t) => blocks.Add(me.Name + ">" + t.Name) ? null : "already blocked");
			handlers["unblock_user"] = (s, d, r) => OnFriendAction(s, "unblock_user", d, (me, t) => blocks.Remove(me.Name + ">" + t.Name) ? null : "not blocked");
			handlers["profile_by_friend_id"] = (s, d, r) => SendProfile(s, "profile_by_friend_id", ByFriendId(d.GetLong("friend_id")));
			handlers["profile_by_account"] = (s, d, r) => SendProfile(s, "profile_by_account", AccountNamed(d.GetUtfString("account")));
			handlers["send_friend_ticket"] = OnSendFriendTicket;
			handlers["send_mail"] = OnSendMail;
			handlers["report_friend_invite"] = OnReportFriendInvite;
			handlers["claim_invite_reward"] = OnClaimInviteReward;
			handlers["invite_room"] = OnInviteRoom;
		}

		//--------------------------------------------------------------------------------------------------
		// Friend links

		// Pushed at login, the reply to the list and to every change of it: friends, requests to me, recently played
		// (each a profile with its link's uuid), requested_accounts (my own open requests), invite counts, daily_ticket.
		private void SendFriendList(Session s, string cmd) {
			Account me = s.Account;
			if (me == null) return;
			SFSObject reply = new SFSObject();
			reply.PutSFSArray("friends", Profiles(me, links.Where(l => l.Accepted && (l.From == me.Name || l.To == me.Name))));
			reply.PutSFSArray("requested", Profiles(me, links.Where(l => !l.Accepted && l.To == me.Name)));
			SFSArray recent = new SFSArray();
			List<string> played;
			if (recentlyPlayed.TryGetValue(me.Name, out played)) {
				foreach (string name in played) if (accounts.ContainsKey(name)) recent.AddSFSObject(FriendProfile(me, accounts[name]));
			}
			reply.PutSFSArray("recent", recent);
			reply.PutUtfStringArray("requested_accounts", links.Where(l => !l.Accepted && l.From == me.Name).Select(l => l.To).ToArray());
			reply.PutSFSObject("invite", InviteInfo(me));
			int max = (int)Num(Section("friends"), "max_daily_ticket_send", 20);
			SFSObject ticket = new SFSObject();
			ticket.PutLong("daily_ticket_resets_in", (Today + 1) * 86400 - Now);
			ticket.PutInt("max_daily_ticket_send", max);
			ticket.PutInt("ticket_left", max - TicketsSentToday(me.Name));
			reply.PutSFSObject("daily_ticket", ticket);
			SendToUser(s, cmd, reply);
		}

		private SFSArray Profiles(Account me, IEnumerable<FriendLink> list) {
			SFSArray arr = new SFSArray();
			foreach (FriendLink l in list) {
				Account other;
				if (accounts.TryGetValue(l.Other(me.Name), out other)) arr.AddSFSObject(FriendProfile(me, other, l.Uuid));
			}
			return arr;
		}

		// An account as the viewer sees it (all of the client's FriendInfo): the lobby's profile with the links, likes,
		// blocks and tickets kept here, and the seeded player's own vip_level, like_count and last_login_ago.
		public SFSObject FriendProfile(Account viewer, Account t, string uuid = null) {
			JsonElement seeded = SeededAccount(t.Name);
			FriendLink link = Friendship(viewer.Name, t.Name);
			Session on = SessionOf(t.Name);
			ServerRoom table = on != null ? on.Rooms.FirstOrDefault(r => r.IsGame) : null;
			SFSObject p = Profile(t);
			p.PutUtfString("uuid", uuid ?? (link != null ? link.Uuid : ""));
			p.PutLong("friend_id", FriendId(t.Name));
			p.PutInt("vip_level", (int)Num(seeded, "vip_level", p.GetInt("vip_level")));
			p.PutInt("like_count", (int)Num(seeded, "like_count", p.GetInt("like_count")) + likes.Count(x => x.EndsWith(">" + t.Name)));
			p.PutInt("friend_count", links.Count(l => l.Accepted && (l.From == t.Name || l.To == t.Name)));
			p.PutLong("last_login_ago", on != null ? 0 : Num(seeded, "last_login_ago", 0));
			p.PutBool("is_likeable", viewer != t && !likes.Contains(viewer.Name + ">" + t.Name));
			p.PutBool("is_blocked", blocks.Contains(viewer.Name + ">" + t.Name));
			p.PutBool("is_online", on != null);
			p.PutInt("friend_room_id", table != null ? table.Id : -1);
			p.PutBool("is_sendable_ticket", link != null && !SentToday(viewer.Name, t.Name));
			p.PutBool("is_friend", link != null);
			return p;
		}

		// The one asked is pushed friend_requested (my profile, with the request's uuid), an alarm. A request to a player
		// who asked me first makes us friends at once; a player who blocked me is not asked.
		private void OnFriendRequest(Session s, ISFSObject data, ServerRoom room) {
			Account me = s.Account, t = AccountNamed(data.GetUtfString("account"));
			string error = me == null || t == null ? "no such account" : me == t ? "cannot befriend yourself"
				: Friendship(me.Name, t.Name) != null ? "already friends" : blocks.Contains(t.Name + ">" + me.Name) ? "blocked"
				: links.Any(l => l.From == me.Name && l.To == t.Name) ? "already requested" : null;
			if (error != null) {
				SendError(s, "friend_request", error);
				return;
			}
			FriendLink theirs = links.FirstOrDefault(l => l.From == t.Name && l.To == me.Name);
			if (theirs != null) {
				theirs.Accepted = true;
				SendFriendList(s, "friend_list");
				TellOnline(t.Name, x => SendFriendList(x, "friend_list"));
				return;
			}
			FriendLink link = AddLink(me.Name, t.Name);
			SFSObject reply = new SFSObject();
			reply.PutUtfString("account", t.Name);
			SendToUser(s, "friend_request", reply);
			TellOnline(t.Name, x => SendToUser(x, "friend_requested", FriendProfile(t, me, link.Uuid)));
		}

		// Only the one asked answers; both get their lists again.
		private void OnFriendAnswer(Session s, ISFSObject data, ServerRoom room) {
			FriendLink link = links.FirstOrDefault(l => l.Uuid == data.GetUtfString("uuid") && !l.Accepted && s.Account != null && l.To == s.Account.Name);
			if (link == null) {
				SendError(s, "friend_answer", "no such request");
				return;
			}
			if (data.GetBool("accept")) link.Accepted = true;
			else links.Remove(link);
			SendFriendList(s, "friend_answer");
			TellOnline(link.From, x => SendFriendList(x, "friend_list"));
		}

		private void OnUnfriend(Session s, ISFSObject data, ServerRoom room) {
			FriendLink link = links.FirstOrDefault(l => l.Uuid == data.GetUtfString("uuid") && l.Accepted && s.Account != null && (l.From == s.Account.Name || l.To == s.Account.Name));
			if (link == null) {
				SendError(s, "unfriend", "not friends");
				return;
			}
			links.Remove(link);
			SendFriendList(s, "unfriend");
			TellOnline(link.Other(s.Account.Name), x => SendFriendList(x, "friend_list"));
		}

		// Like, block, unblock: on another player by friend_id; the reply is that player's profile as it is now.
		private void OnFriendAction(Session s, string cmd, ISFSObject data, Func<Account, Account, string> act) {
			Account me = s.Account, t = ByFriendId(data.GetLong("friend_id"));
			string error = me == null || t == null ? "no such player" : me == t ? "not on yourself" : act(me, t);
			if (error != null) {
				SendError(s, cmd, error);
				return;
			}
			SFSObject reply = new SFSObject();
			reply.PutSFSObject("profile", FriendProfile(me, t));
			SendToUser(s, cmd, reply);
		}

		private void SendProfile(Session s, string cmd, Account t) {
			if (s.Account == null || t == null) {
				SendError(s, cmd, "no such player");
				return;
			}
			JsonElement record = Prop(SeededAccount(t.Name), "play_record");
			SFSObject reply = new SFSObject();
			reply.PutSFSObject("profile", FriendProfile(s.Account, t));
			reply.PutSFSObject("play_record", record.ValueKind == JsonValueKind.Object ? SfsJson.ToSFSObject(record, null) : Lobby(t).PlayRecord);
			SendToUser(s, cmd, reply);
		}

		//--------------------------------------------------------------------------------------------------
		// Gifts, mail and room invitations between friends

		// A ticket to a friend, once a day each and max_daily_ticket_send a day in all: a gift in the friend's mail box.
		private void OnSendFriendTicket(Session s, ISFSObject data, ServerRoom room) {
			FriendLink link = links.FirstOrDefault(l => l.Uuid == data.GetUtfString("uuid") && l.Accepted && s.Account != null && (l.From == s.Account.Name || l.To == s.Account.Name));
			string to = link != null ? link.Other(s.Account.Name) : null;
			string error = link == null ? "not friends" : SentToday(s.Account.Name, to) ? "already sent today"
				: TicketsSentToday(s.Account.Name) >= Num(Section("friends"), "max_daily_ticket_send", 20) ? "daily limit reached" : null;
			if (error != null) {
				SendError(s, "send_friend_ticket", error);
				return;
			}
			ticketsSent[s.Account.Name + ">" + to] = Today;
			SFSObject gift = Mail(s.Account, "", "system", "");
			gift.PutUtfString("content_type", "ticket");
			gift.PutLong("content_count", 1);
			AddDepo(to, "gift", gift);
			SendFriendList(s, "send_friend_ticket");
		}

		// A message to another player's mail box, unless that player blocked me.
		private void OnSendMail(Session s, ISFSObject data, ServerRoom room) {
			Account me = s.Account, t = ByFriendId(data.GetLong("friend_id"));
			string title = data.GetUtfString("title"), body = data.GetUtfString("body");
			string error = me == null || t == null ? "no such player" : string.IsNullOrEmpty(title) || string.IsNullOrEmpty(body) ? "empty message"
				: blocks.Contains(t.Name + ">" + me.Name) ? "blocked" : null;
			if (error != null) {
				SendError(s, "send_mail", error);
				return;
			}
			SFSObject mail = Mail(me, title, "custom", body);
			mail.PutUtfString("content_type", "message");
			AddDepo(t.Name, "message", mail);
			SFSObject reply = new SFSObject();
			reply.PutLong("friend_id", FriendId(t.Name));
			SendToUser(s, "send_mail", reply);
		}

		// Asks a friend who is online to my table: the friend gets room_invitation {friend, room_id}.
		private void OnInviteRoom(Session s, ISFSObject data, ServerRoom room) {
			Account me = s.Account;
			ServerRoom table = room ?? s.Rooms.FirstOrDefault(r => r.IsGame);
			string to = data.GetUtfString("account");
			string error = me == null || table == null ? "not at a table" : Friendship(me.Name, to ?? "") == null ? "not friends"
				: SessionOf(to) == null ? "not online" : blocks.Contains(to + ">" + me.Name) ? "blocked" : null;
			if (error != null) {
				SendError(s, "invite_room", error);
				return;
			}
			SFSObject push = new SFSObject();
			push.PutSFSObject("friend", FriendProfile(accounts[to], me));
			push.PutInt("room_id", table.Id);
			TellOnline(to, x => SendToUser(x, "room_invitation", push));
			received.Add("  passed on to " + to + ": room_invitation " + SfsJson.ToJson(push));
		}

		//--------------------------------------------------------------------------------------------------
		// Facebook invites

		// The client reports how many friends it invited through Facebook; the counts come back.
		private void OnReportFriendInvite(Session s, ISFSObject data, ServerRoom room) {
			if (s.Account == null || data.GetInt("count") < 0) {
				SendError(s, "report_friend_invite", "bad count");
				return;
			}
			InviteCount c = Invites(s.Account.Name);
			c.Total += data.GetInt("count");
			c.Today += data.GetInt("count");
			SFSObject reply = new SFSObject();
			reply.PutSFSObject("invite", InviteInfo(s.Account));
			SendToUser(s, "report_friend_invite", reply);
		}

		// A reward of the seed's "invite_rewards" (as GameData/facebook_invite): once, when enough friends were invited.
		private void OnClaimInviteReward(Session s, ISFSObject data, ServerRoom room) {
			int ind = data.GetInt("ind");
			JsonElement reward = Items(Section("friends"), "invite_rewards").FirstOrDefault(x => Num(x, "ind", -1) == ind);
			InviteCount c = s.Account != null ? Invites(s.Account.Name) : null;
			string error = c == null || reward.ValueKind != JsonValueKind.Object ? "no such reward" : c.Claimed.Contains(ind) ? "already claimed"
				: c.Total < Num(reward, "invite", 0) ? "not enough invites" : null;
			if (error != null) {
				SendError(s, "claim_invite_reward", error);
				return;
			}
			c.Claimed.Add(ind);
			Give(s.Account, reward);
			SFSObject reply = new SFSObject();
			reply.PutInt("ind", ind);
			reply.PutSFSObject("invite", InviteInfo(s.Account));
			SendToUser(s, "claim_invite_reward", reply);
		}

		private InviteCount Invites(string name) {
			InviteCount c;
			if (!inviteCounts.TryGetValue(name, out c)) inviteCounts[name] = c = new InviteCount();
			if (c.Day != Today) {
				c.Day = Today;
				c.Today = 0;
			}
			return c;
		}

		// The keys of the client's FbFriendInviteBonusInfo.
		private SFSObject InviteInfo(Account acc) {
			InviteCount c = Invites(acc.Name);
			SFSObject o = new SFSObject();
			o.PutInt("invite_count_total", c.Total);
			o.PutInt("invite_count_today", c.Today);
			o.PutInt("daily_max_invite", (int)Num(Section("friends"), "daily_max_invite", 50));
			o.PutIntArray("invite_reward_index_history", c.Claimed.ToArray());
			return o;
		}

		//--------------------------------------------------------------------------------------------------
		// Helpers

		private FriendLink AddLink(string from, string to) {
			FriendLink link = new FriendLink { Uuid = "friend-" + nextLinkId++, From = from, To = to };
			links.Add(link);
			return link;
		}

		private FriendLink Friendship(string a, string b) {
			return links.FirstOrDefault(l => l.Accepted && ((l.From == a && l.To == b) || (l.From == b && l.To == a)));
		}

		private long FriendId(string name) {
			if (!friendIds.Contains(name)) friendIds.Add(name);
			return friendIds.IndexOf(name) + 1;
		}

		private Account ByFriendId(long id) {
			return id >= 1 && id <= friendIds.Count ? AccountNamed(friendIds[(int)id - 1]) : null;
		}

		private Account AccountNamed(string name) {
			Account acc;
			return name != null && accounts.TryGetValue(name, out acc) ? acc : null;
		}

		private Session SessionOf(string name) {
			return sessions.FirstOrDefault(x => x.Account != null && x.Account.Name == name && x.Zone == GameZone);
		}

		private void TellOnline(string name, Action<Session> send) {
			Session s = SessionOf(name);
			if (s != null) send(s);
		}

		private JsonElement SeededAccount(string name) {
			return Items(seed, "accounts").FirstOrDefault(a => Str(a, "account", null) == name);
		}

		private bool SentToday(string from, string to) {
			long day;
			return ticketsSent.TryGetValue(from + ">" + to, out day) && day == Today;
		}

		private int TicketsSentToday(string from) {
			return ticketsSent.Count(x => x.Key.StartsWith(from + ">") && x.Value == Today);
		}

		// A mail box entry from a player (BoxContentInfo's keys, for the shop part's AddDepo).
		private SFSObject Mail(Account from, string title, string titleType, string body) {
			SFSObject m = new SFSObject();
			m.PutLong("sender_id", FriendId(from.Name));
			m.PutUtfString("sender_name", from.Vars.GetUtfString("nick"));
			m.PutUtfString("title", title);
			m.PutUtfString("title_type", titleType);
			m.PutUtfString("body", body);
			return m;
		}
	}
}
