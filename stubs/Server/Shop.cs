// Stand-in for the game server's shop, mail box and missions: the catalogue, and each account's shop alerts, mail and
// mission progress, from the seed's "shop" section and from what requests create; purchases, claims and rewards change
// the account's user variables.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer {
		// A mail box entry: its box ("message", "gift" or "item") and the keys the client reads (BoxContentInfo's names).
		private class ShopDepo {
			public long Id;
			public string Box;
			public DateTime Created;
			public SFSObject Info;
		}

		private class ShopMission {
			public long Uuid;
			public int QuestId;
			public long Achv;
			public bool Rewarded;
		}

		private static readonly Dictionary<string, string> shopAlertKeys = new Dictionary<string, string> {
			{ "chip", "has_chip_shop_alert" }, { "diamond", "has_dia_shop_alert" }, { "ticket", "has_ticket_shop_alert" } };

		private readonly Dictionary<string, List<ShopDepo>> shopMail = new Dictionary<string, List<ShopDepo>>();
		private readonly Dictionary<string, List<ShopMission>> shopMissions = new Dictionary<string, List<ShopMission>>();
		private readonly Dictionary<string, SFSObject> shopAlerts = new Dictionary<string, SFSObject>();
		private readonly Dictionary<string, string> shopPayloads = new Dictionary<string, string>();	// payload -> "account product"
		private long nextDepoId = 1;
		private long nextQuestUuid = 1;

		partial void AddShopHandlers() {
			AfterLogin += SendShopList;
			handlers["shop_alert_checked"] = OnShopAlertChecked;
			handlers["buy_shop"] = OnBuyShop;
			handlers["google_payload"] = OnGooglePayload;
			handlers["google_purchase"] = OnGooglePurchase;
			handlers["depo_list"] = OnDepoList;
			handlers["claim_depo"] = OnClaimDepo;
			handlers["claim_all_depo"] = OnClaimAllDepo;
			handlers["set_read_check"] = OnSetReadCheck;
			handlers["mission_list"] = OnMissionList;
			handlers["mission_reward"] = OnMissionReward;
		}

		//--------------------------------------------------------------------------------------------------
		// Shop

		// Pushed after the welcome: the products on sale at the account's level, and its shop alerts.
		private void SendShopList(Session s) {
			int level = s.Account.Vars.GetInt("level");
			SFSObject reply = new SFSObject();
			reply.PutSFSArray("normal_shop_chip_list", ShopProducts("chip_list", level));
			reply.PutSFSArray("normal_shop_ticket_list", ShopProducts("ticket_list", level));
			reply.PutSFSArray("cash_shop_list", ShopProducts("cash_list", level));
			reply.PutSFSObject("shop_alert", ShopAlert(s.Account.Name));
			SendToUser(s, "shop_list", reply);
		}

		private SFSArray ShopProducts(string list, int level) {
			List<JsonElement> items = new List<JsonElement>(Items(Section("shop"), list));
			items = items.FindAll(p => Num(p, "on_sale", 1) != 0 && Num(p, "level_limit", 0) <= level);
			items.Sort((a, b) => Num(a, "show_order", 0).CompareTo(Num(b, "show_order", 0)));
			SFSArray arr = new SFSArray();
			foreach (JsonElement p in items) arr.AddSFSObject(SfsJson.ToSFSObject(p, null));
			return arr;
		}

		private JsonElement ShopProduct(string list, string id) {
			foreach (JsonElement p in Items(Section("shop"), list)) {
				JsonElement v = Prop(p, "id");
				if (v.ValueKind != JsonValueKind.Undefined && v.ToString() == id) return p;
			}
			return default(JsonElement);
		}

		private SFSObject ShopAlert(string account) {
			SFSObject alert;
			if (!shopAlerts.TryGetValue(account, out alert)) {
				alert = shopAlerts[account] = new SFSObject();
				foreach (string key in shopAlertKeys.Values) alert.PutBool(key, Bool(Prop(Section("shop"), "alert"), key, false));
			}
			return alert;
		}

		private void OnShopAlertChecked(Session s, ISFSObject data, ServerRoom room) {
			string key;
			if (s.Account == null || !shopAlertKeys.TryGetValue(data.GetUtfString("shop") ?? "", out key)) {
				SendError(s, "shop_alert_checked", "no such shop: " + data.GetUtfString("shop"));
				return;
			}
			ShopAlert(s.Account.Name).PutBool(key, false);
			SFSObject reply = new SFSObject();
			reply.PutUtfString("shop", data.GetUtfString("shop"));
			reply.PutSFSObject("shop_alert", ShopAlert(s.Account.Name));
			SendToUser(s, "shop_alert_checked", reply);
		}

		// Chips or tickets for diamonds: the price goes, the amount and its bonus come, and a record goes to the item box.
		private void OnBuyShop(Session s, ISFSObject data, ServerRoom room) {
			string id = data.GetInt("id").ToString();
			string type = ShopProduct("chip_list", id).ValueKind != JsonValueKind.Undefined ? "chip" : "ticket";
			JsonElement p = ShopProduct(type + "_list", id);
			if (s.Account == null || p.ValueKind == JsonValueKind.Undefined) {
				SendError(s, "buy_shop", "no such product: " + id);
				return;
			}
			if (s.Account.Vars.GetInt("diamond") < Num(p, "product_price", 0)) {
				SendError(s, "buy_shop", "not enough diamonds");
				return;
			}
			SFSObject changed = new SFSObject();
			ShopAdd(s.Account, changed, "diamond", -Num(p, "product_price", 0));
			ShopBought(s, "buy_shop", id, type, Num(p, "product_amount", 0) + Num(p, "product_bonus", 0), changed);
		}

		private void ShopBought(Session s, string cmd, string id, string type, long count, SFSObject changed) {
			ShopAdd(s.Account, changed, type, count);
			SetUserVars(s.Account, changed);
			SFSObject item = new SFSObject();
			item.PutUtfString("title", id);
			item.PutUtfString("title_type", "custom");
			item.PutUtfString("content_type", type);
			item.PutLong("content_count", count);
			AddDepo(s.Account.Name, "item", item);
			SFSObject reply = new SFSObject();
			reply.PutUtfString("id", id);
			SendToUser(s, cmd, reply);
		}

		// A cash product: the store is paid with the payload handed out here, and the paid purchase comes back with it.
		private void OnGooglePayload(Session s, ISFSObject data, ServerRoom room) {
			string id = data.GetUtfString("id");
			if (s.Account == null || ShopProduct("cash_list", id).ValueKind == JsonValueKind.Undefined) {
				SendError(s, "google_payload", "no such product: " + id);
				return;
			}
			string payload = "payload-" + (shopPayloads.Count + 1) + "-" + s.Account.Name;
			shopPayloads[payload] = s.Account.Name + " " + id;
			SFSObject reply = new SFSObject();
			reply.PutUtfString("id", id);
			reply.PutUtfString("payload", payload);
			SendToUser(s, "google_payload", reply);
		}

		// Diamonds for a diamond product; chips for the bankruptcy offer (product_type 2). As the real server checks the
		// order with the store, only an order that the store paid is credited.
		private void OnGooglePurchase(Session s, ISFSObject data, ServerRoom room) {
			string id = data.GetUtfString("id"), payload = data.GetUtfString("payload") ?? "", owner;
			if (s.Account == null || !shopPayloads.TryGetValue(payload, out owner) || owner != s.Account.Name + " " + id
				|| !Stores.Store.Paid(data.GetUtfString("order_id"))) {
				SendError(s, "google_purchase", "unknown purchase: " + payload);
				return;
			}
			shopPayloads[payload] = "";
			JsonElement p = ShopProduct("cash_list", id);
			ShopBought(s, "google_purchase", id, Num(p, "product_type", 1) == 2 ? "chip" : "diamond",
				Num(p, "product_amount", 0) + Num(p, "product_bonus", 0), new SFSObject());
		}

		// Adds count to the account's chip, diamond, ticket or exp in changed (a user variables update being built).
		private void ShopAdd(Account acc, SFSObject changed, string type, long count) {
			if (count == 0) return;
			if (type == "chip") {
				SFSObject chip = new SFSObject();
				chip.PutLong("value", (changed.GetSFSObject("chip") ?? acc.Vars.GetSFSObject("chip")).GetLong("value") + count);
				changed.PutSFSObject("chip", chip);
			} else if (type == "diamond" || type == "ticket" || type == "exp") {
				changed.PutInt(type, (changed.ContainsKey(type) ? changed : acc.Vars).GetInt(type) + (int)count);
			}
		}

		//--------------------------------------------------------------------------------------------------
		// Mail box

		// Puts an entry in the account's box "message", "gift" or "item"; info has BoxContentInfo's keys (sender_id,
		// sender_name, title, title_type, body, content_type, content_count, created_ago). Other parts call this for
		// mail or gifts sent by another account. Returns its depo_id.
		public long AddDepo(string account, string box, ISFSObject info) {
			ShopDepo d = new ShopDepo();
			d.Id = nextDepoId++;
			d.Box = box;
			d.Created = DateTime.UtcNow.AddSeconds(-info.GetLong("created_ago"));
			d.Info = SfsJson.ToSFSObject(SfsJson.ToJson(info), info);
			d.Info.PutLong("depo_id", d.Id);
			ShopBox(account).Add(d);
			return d.Id;
		}

		// A message from one account to another (a friend's mail).
		public long DeliverMail(Account to, Account from, string title, string body) {
			SFSObject info = new SFSObject();
			info.PutUtfString("sender_name", from.Vars.GetUtfString("nick"));
			info.PutUtfString("title", title);
			info.PutUtfString("title_type", "custom");
			info.PutUtfString("body", body);
			return AddDepo(to.Name, "message", info);
		}

		// Each account's box starts with the seed's mail.
		private List<ShopDepo> ShopBox(string account) {
			List<ShopDepo> box;
			if (!shopMail.TryGetValue(account, out box)) {
				box = shopMail[account] = new List<ShopDepo>();
				foreach (JsonElement m in Items(Section("shop"), "mail")) AddDepo(account, Str(m, "box", "gift"), SfsJson.ToSFSObject(m, null));
			}
			return box;
		}

		private void OnDepoList(Session s, ISFSObject data, ServerRoom room) {
			if (s.Account == null) return;
			SFSObject reply = new SFSObject();
			foreach (string box in new string[] { "message", "gift", "item" }) {
				SFSArray arr = new SFSArray();
				List<ShopDepo> list = ShopBox(s.Account.Name).FindAll(d => d.Box == box);
				list.Sort((a, b) => b.Created.CompareTo(a.Created));
				foreach (ShopDepo d in list) {
					d.Info.PutLong("created_ago", (long)(DateTime.UtcNow - d.Created).TotalSeconds);
					arr.AddSFSObject(d.Info);
				}
				reply.PutSFSArray(box + "_list", arr);
			}
			SendToUser(s, "depo_list", reply);
		}

		private ShopDepo ShopFindDepo(Session s, string cmd, long id) {
			ShopDepo d = s.Account != null ? ShopBox(s.Account.Name).Find(x => x.Id == id) : null;
			if (d == null) SendError(s, cmd, "no such depo: " + id);
			return d;
		}

		// A gift is claimed into the balances, a message or an item record is deleted.
		private void OnClaimDepo(Session s, ISFSObject data, ServerRoom room) {
			ShopDepo d = ShopFindDepo(s, "claim_depo", data.GetLong("depo_id"));
			if (d == null) return;
			ShopClaim(s, new List<ShopDepo> { d });
			SFSObject reply = new SFSObject();
			reply.PutLong("depo_id", d.Id);
			SendToUser(s, "claim_depo", reply);
		}

		private void OnClaimAllDepo(Session s, ISFSObject data, ServerRoom room) {
			if (s.Account == null) return;
			List<ShopDepo> gifts = ShopBox(s.Account.Name).FindAll(d => d.Box == "gift");
			ShopClaim(s, gifts);
			SFSObject reply = new SFSObject();
			reply.PutInt("count", gifts.Count);
			SendToUser(s, "claim_all_depo", reply);
		}

		private void ShopClaim(Session s, List<ShopDepo> depos) {
			SFSObject changed = new SFSObject();
			foreach (ShopDepo d in depos) {
				if (d.Box == "gift") ShopAdd(s.Account, changed, d.Info.GetUtfString("content_type"), d.Info.GetLong("content_count"));
				ShopBox(s.Account.Name).Remove(d);
			}
			if (changed.Size() > 0) SetUserVars(s.Account, changed);
		}

		private void OnSetReadCheck(Session s, ISFSObject data, ServerRoom room) {
			ShopDepo d = ShopFindDepo(s, "set_read_check", data.GetLong("depo_id"));
			if (d == null) return;
			d.Info.PutBool("read_check", true);
			SFSObject reply = new SFSObject();
			reply.PutLong("depo_id", d.Id);
			SendToUser(s, "set_read_check", reply);
		}

		//--------------------------------------------------------------------------------------------------
		// Missions: the seed's "missions" give each quest's category, goal, rewards (chip, ticket, dia, exp), the
		// quest that follows it ("next") and the progress an account starts with ("achv_count"). An account starts
		// with every quest that follows none.

		private JsonElement MissionDef(int questId) {
			foreach (JsonElement m in Items(Section("shop"), "missions")) {
				if (Num(m, "quest_id", 0) == questId) return m;
			}
			return default(JsonElement);
		}

		private ShopMission NewMission(int questId) {
			ShopMission m = new ShopMission();
			m.Uuid = nextQuestUuid++;
			m.QuestId = questId;
			m.Achv = Num(MissionDef(questId), "achv_count", 0);
			return m;
		}

		private List<ShopMission> ShopMissionsOf(string account) {
			List<ShopMission> list;
			if (!shopMissions.TryGetValue(account, out list)) {
				list = shopMissions[account] = new List<ShopMission>();
				HashSet<long> follows = new HashSet<long>();
				foreach (JsonElement m in Items(Section("shop"), "missions")) follows.Add(Num(m, "next", 0));
				foreach (JsonElement m in Items(Section("shop"), "missions")) {
					if (!follows.Contains(Num(m, "quest_id", 0))) list.Add(NewMission((int)Num(m, "quest_id", 0)));
				}
			}
			return list;
		}

		// What another part's request achieved towards a quest of the account (a game played, a wheel spun...); a quest
		// that it completes is told to the account's clients (mission_completed {quest_id}).
		public void AddMissionProgress(string account, int questId, long count) {
			long goal = Num(MissionDef(questId), "goal", 1);
			foreach (ShopMission m in ShopMissionsOf(account)) {
				if (m.QuestId != questId || m.Rewarded || m.Achv >= goal) continue;
				m.Achv += count;
				if (m.Achv < goal) continue;
				SFSObject done = new SFSObject();
				done.PutInt("quest_id", questId);
				foreach (Session s in sessions.FindAll(x => x.Account != null && x.Account.Name == account)) SendToUser(s, "mission_completed", done);
			}
		}

		private SFSObject MissionToSfs(ShopMission m) {
			SFSObject o = new SFSObject();
			o.PutLong("quest_uuid", m.Uuid);
			o.PutInt("quest_id", m.QuestId);
			o.PutLong("achv_count", m.Achv);
			o.PutBool("is_rewarded", m.Rewarded);
			o.PutBool("is_completed", m.Achv >= Num(MissionDef(m.QuestId), "goal", 1));
			return o;
		}

		private void OnMissionList(Session s, ISFSObject data, ServerRoom room) {
			if (s.Account == null) return;
			SFSObject reply = new SFSObject();
			foreach (string category in new string[] { "play", "money", "social", "other" }) reply.PutSFSArray(category, new SFSArray());
			foreach (ShopMission m in ShopMissionsOf(s.Account.Name)) {
				ISFSArray arr = reply.GetSFSArray(Str(MissionDef(m.QuestId), "category", "other"));
				if (arr != null) arr.AddSFSObject(MissionToSfs(m));
			}
			SendToUser(s, "mission_list", reply);
		}

		// A completed quest's rewards reach the balances; it is then done, or the quest that follows takes its place.
		private void OnMissionReward(Session s, ISFSObject data, ServerRoom room) {
			List<ShopMission> list = s.Account != null ? ShopMissionsOf(s.Account.Name) : new List<ShopMission>();
			ShopMission m = list.Find(x => x.Uuid == data.GetLong("quest_uuid"));
			JsonElement def = MissionDef(m != null ? m.QuestId : 0);
			if (m == null || m.Rewarded || m.Achv < Num(def, "goal", 1)) {
				SendError(s, "mission_reward", "no reward for quest " + data.GetLong("quest_uuid"));
				return;
			}
			SFSObject changed = new SFSObject();
			ShopAdd(s.Account, changed, "chip", Num(def, "chip", 0));
			ShopAdd(s.Account, changed, "ticket", Num(def, "ticket", 0));
			ShopAdd(s.Account, changed, "diamond", Num(def, "dia", 0));
			ShopAdd(s.Account, changed, "exp", Num(def, "exp", 0));
			if (changed.Size() > 0) SetUserVars(s.Account, changed);

			SFSObject reply = new SFSObject();
			reply.PutUtfString("category", data.GetUtfString("category"));
			reply.PutInt("quest_id", m.QuestId);
			int next = (int)Num(def, "next", 0);
			if (next > 0) {
				ShopMission nm = NewMission(next);
				list[list.IndexOf(m)] = nm;
				reply.PutSFSObject("next_mission", MissionToSfs(nm));
			} else {
				m.Rewarded = true;
			}
			SendToUser(s, "mission_reward", reply);
		}
	}
}
