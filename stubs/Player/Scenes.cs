// The scene table of the Unity player: for each scene the scripts load, its root behaviours and the few values a blank can't give.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string First = "Logo";

	/// Fills the engine's scene table; the Player and the tests call it once before loading the first scene.
	public static void Register()
	{
		SceneManager.table["Logo"] = () => Root<UILogoView>();
		SceneManager.table["Intro"] = () =>
		{
			var scene = Root<UIIntroScene>();
			Child<UILoginView>(scene);
			Child<UIUpdateClientWarningPop>(scene);
		};
		SceneManager.table["Main"] = () =>
		{
			var scene = Root<UIMainScene>();
			Child<UIMainLobbyView>(scene);
			// Lobby: the balances over the lobby; the two time bonus buttons told apart by strButtonType, the event menu's
			// one in the event box, their reward texts fading with a CanvasGroup; the wheel's 18 pieces and its top speed (deg/s).
			var lobby = scene.GetComponentInChildren<UIMainLobbyView>();
			UITimeBonusButton TimeBonus(Component parent, string type)
			{
				var button = Child<UITimeBonusButton>(parent);
				button.name = "uiTimeBonusButtonIn" + (type == "left" ? "LeftMenu" : "EventMenu");
				button.strButtonType = type;
				button.txtRewardAmount = Child<UnityEngine.UI.Text>(button);
				button.txtRewardAmount.name = "txtRewardAmount";
				button.txtRewardAmount.gameObject.AddComponent<CanvasGroup>();
				return button;
			}
			Child<UIGoldInfo>(lobby); Child<UIGemInfo>(lobby); Child<UITicketInfo>(lobby);
			lobby.uiEventBox = Child<UIEventBox>(lobby);
			lobby.uiTimeBonusButtonInLeftMenu = TimeBonus(lobby, "left");
			lobby.uiTimeBonusButtonInEventMenu = TimeBonus(lobby.uiEventBox, "event");
			lobby.uiEventBox.goTimeBonusBtn = lobby.uiTimeBonusButtonInEventMenu.gameObject;
			Child<UIWelcomeBonusPop>(scene); Child<UIDailyBonusPop>(scene); Child<UIEventNewsPop>(scene);
			// My profile: its two tabs (Group), the play record hidden until its tab shows it.
			var myInfo = Child<UIMyInfoSlidingPop>(scene);
			Group(myInfo, ("tglPlayerInfo", myInfo.OnPlayerInfoValueChanged), ("tglPlayRecord", myInfo.OnPlayRecordValueChanged));
			myInfo.uiPlayRecordPan = Hidden<UIPlayRecordPan>(myInfo);
			Child<UIThirdPartyPaymentPop>(scene); Child<UIFacebookAlertPop>(scene); Child<UIDisconnectWarningPop>(scene);
			Inside(Child<UIAlarmPop>(scene), "goPortrait", "imgPortrait", "imgPortraitFrame"); Child<UIScrollNotice>(scene);
			var wheelPop = Child<UIMinigameWheelPop>(scene);
			(wheelPop.wheelpieces, wheelPop.wheelspeed) = (new BQWheelPiece[18], 720f);
			// The wheel's effects hidden until a spin shows them, with what they show inside them.
			Inside(wheelPop, "lvup_effect", "lvup_effect_lvimg");
			Inside(wheelPop, "prizeeffect", "prizetxt").SetActive(false);
			Inside(wheelPop, "blankeffect").SetActive(false);
			// Shop, mail box and missions: the tab toggles as the editor wires them, one on at a time (Group, below);
			// each list hidden until its tab shows it; the row prefabs out of sight (the lists' row fields get them).
			var shop = Child<UIShopPop>(scene);
			var box = Child<UIBoxPop>(scene);
			var mission = Child<UIMissionPop>(scene);
			Child<UIBoxMessagePop>(scene);
			Child<UIBankruptcyShopPop>(scene);
			var rows = OutOfSight(scene, "rows");
			Child<UIShopChipListItem>(rows); Child<UIShopDiamondListItem>(rows); Child<UIShopTicketListItem>(rows);
			Child<UIBoxMessageListItem>(rows); Child<UIBoxGiftListItem>(rows); Child<UIBoxItemListItem>(rows);
			Inside(Child<UIMissionListItem>(rows), "goReward", "btnClaim");
			Hidden<UIShopChipList>(shop); Hidden<UIShopDiamondList>(shop); Hidden<UIShopTicketList>(shop);
			Hidden<UIBoxMessageList>(box); Hidden<UIBoxGiftList>(box); Hidden<UIBoxItemList>(box);
			(mission.uiMissionPlayList, mission.uiMissionMoneyList, mission.uiMissionSocialList, mission.uiMissionOthersList) =
				(Hidden<UIMissionList>(mission), Hidden<UIMissionList>(mission), Hidden<UIMissionList>(mission), Hidden<UIMissionList>(mission));
			Group(shop, ("tglChip", shop.OnChipValueChanged), ("tglDiamond", shop.OnDiamondValueChanged), ("tglTicket", shop.OnTicketValueChanged));
			Transform Top(string name, float x)	// a balance at the top, where a claimed gift's icon flies to
			{
				var t = new GameObject(name).transform;
				t.SetParent(box.transform, false);
				t.localPosition = new Vector3(x, 600, 0);
				return t;
			}
			(box.trTopTicket, box.trTopDiamond, box.trTopChip) = (Top("trTopTicket", -200), Top("trTopDiamond", 0), Top("trTopChip", 200));
			Group(box, ("tglMessage", box.OnMessageValueChanged), ("tglGift", box.OnGiftValueChanged), ("tglItem", box.OnItemValueChanged));
			Group(mission, ("tglPlay", mission.OnPlayValueChanged), ("tglMoney", mission.OnMoneyValueChanged),
				("tglSocial", mission.OnSocialValueChanged), ("tglOthers", mission.OnOthersValueChanged));
			// Friends: the tabs of the friends pop, of its friend list and recommendations and of a player's profile as
			// the editor wires them (Group); the tab panels hidden until shown; the row prefabs out of sight; the
			// profile's Facebook alert fading with a CanvasGroup.
			var friends = Child<UIFriendsPop>(scene);
			(friends.uiFriendList, friends.uiFriendRequestedList, friends.uiFriendRecentlyList, friends.uiFriendInviteList) = (Child<UIFriendList>(friends),
				Hidden<UIFriendRequestedList>(friends), Hidden<UIFriendRecommendList>(friends), Hidden<UIFriendInviteList>(friends));
			Group(friends, ("tglFriend", friends.OnFriendListValueChanged), ("tglFriendRequested", friends.OnFriendRequestedValueChanged),
				("tglFriendRecently", friends.OnFriendRecentlyValueChanged), ("tglFriendInvite", friends.OnFriendInviteValueChanged));
			var friendList = friends.uiFriendList;
			Group(friendList, ("tglOnline", friendList.OnOnlineValueChanged), ("tglActive", friendList.OnActiveValueChanged), ("tglAll", friendList.OnAllValueChanged));
			var recommend = friends.uiFriendRecentlyList;
			Group(recommend, ("tglRecently", recommend.OnRecentlyValueChanged), ("tglFacebook", recommend.OnFacebookValueChanged));
			var other = Child<UIOtherUserInfoPop>(scene);
			var profileTabs = Group(other, ("tglPlayerInfo", other.OnPlayerInfoValueChanged), ("tglPlayRecord", other.OnPlayRecordValueChanged));
			other.uiPlayRecordPan = Hidden<UIPlayRecordPan>(other);
			(other.rtFacebookAlert = (RectTransform)Child<CanvasGroup>(other).transform).name = "rtFacebookAlert";
			Child<UIInviteFBFriendsPop>(scene);
			InviteBanner(scene);
			Child<UIFriendListItem>(rows); Child<UIFriendRequestedListItem>(rows); Child<UIFriendRecommendListItem>(rows);
			Child<UIFriendInviteListItem>(rows); Child<UIFriendRewardListItem>(rows);
			// Rooms: the row prefabs out of sight (the popups' row fields get them); the toggles as the editor wires them,
			// each group keeping one on (a ToggleGroup) and the tier toggles reloading the list.
			Child<UIRoomSearchPop>(scene);
			var roomList = Child<UIRoomListPop>(scene);
			var prefabs = OutOfSight(scene, "prefabs");
			Child<UIRoomListItem>(prefabs);
			Child<UIBuyinListItem>(prefabs);
			Group(roomList, ("tglRookie", roomList.OnToggleValueChanged), ("tglExpert", roomList.OnToggleValueChanged), ("tglMaster", roomList.OnToggleValueChanged));
			foreach (UIRoomMakePop pop in new UIRoomMakePop[] { Child<UIRoomMakePop>(scene), Child<UIPlayNowOptionPop>(scene) })
			{
				Group(pop, ("tglNormal", null), ("tglFast", null));
				Group(pop, ("tgl7Players", null), ("tgl5Players", null));
			}
			// Widgets: the network indicator; the profile's tabs as the editor dresses them, a label coloured
			// and an icon full while selected.
			Child<UINetStatus>(scene);
			foreach (var t in profileTabs)
			{
				Child<UnityEngine.UI.Text>(t).name = "Label";
				t.gameObject.AddComponent<ToggleTextColor>(); t.gameObject.AddComponent<ToggleIconAlpha>();
			}
		};
		SceneManager.table["Game"] = () =>
		{
			var scene = Root<UIGameScene>();
			// Table: the game manager (it loads the table's prefab), the HUD with its invite panel hidden until an empty
			// seat opens it and its chat box's tabs (Group) showing one panel each (the quick word rows made in their panel,
			// hidden until its toggle shows it, so they show their words), and the popups the seats open (the
			// profiles' tabs, each play record hidden until its tab shows it; a Facebook alert fading with a CanvasGroup).
			Child<BQGameManager>(scene);
			// The row prefabs out of sight, placed first: the chat box's and the item pop's row fields get them.
			var rows = OutOfSight(scene, "rows");
			Child<UIQuickWordListItem>(rows); Child<UIEmoticonListItem>(rows); Child<UITableItemListItem>(rows); Child<UIWhisperUserListItem>(rows);
			var hud = Child<UIHudView>(scene);
			Child<UIInvitePlayerPan>(hud).gameObject.SetActive(false);
			var chatBox = Child<UIChatBox>(hud);
			var (chat, emoticons) = (Child<UIChatContents>(chatBox), Child<UIEmoticonContents>(chatBox));
			Inside(chat, "goQuickWordPan", "goContents").SetActive(false); Inside(chat, "goChatLogPan", "txtChatLog");
			Inside(emoticons, "goNormalPan", "goNormalContents"); Inside(emoticons, "goSpecialPan", "goSpecialContents");
			Group(chat, ("tglQuickWords", chat.OnToggleQuickWordsChanged), ("tglChatLog", chat.OnToggleChatLogChanged));
			Group(emoticons, ("tglNormal", emoticons.OnToggleNormalChanged), ("tglSpecial", emoticons.OnToggleSpecialChanged));
			Child<UITableItemSelectPop>(scene);
			var myInfo = Child<UIMyInfoScalePop>(scene);
			Group(myInfo, ("tglPlayerInfo", myInfo.OnPlayerInfoValueChanged), ("tglPlayRecord", myInfo.OnPlayRecordValueChanged));
			myInfo.uiPlayRecordPan = Hidden<UIPlayRecordPan>(myInfo);
			Child<UIDisconnectWarningPop>(scene); Inside(Child<UIAlarmPop>(scene), "goPortrait", "imgPortrait", "imgPortraitFrame");
			InviteBanner(scene);
			var profile = Child<UIOtherUserInfoPop>(scene);
			Group(profile, ("tglPlayerInfo", profile.OnPlayerInfoValueChanged), ("tglPlayRecord", profile.OnPlayRecordValueChanged));
			profile.uiPlayRecordPan = Hidden<UIPlayRecordPan>(profile);
			(profile.rtFacebookAlert = (RectTransform)Child<CanvasGroup>(profile).transform).name = "rtFacebookAlert";
			// Widgets: the network indicator.
			Child<UINetStatus>(scene);
		};
		SceneManager.table["Tutorial"] = () =>
		{
			// Tutorial: the manager's sequences in order (the last by the name it compares), hidden until begun;
			// the skip button that the scene loader shares; the two popups hidden until asked for.
			var mgr = Root<BQTutorialMgr>();
			T Part<T>(string name, bool shown) where T : BQTutorialSeq
			{
				var c = Child<T>(mgr);
				c.name = name;
				c.gameObject.SetActive(shown);
				return c;
			}
			GameObject Obj(string name, bool shown)
			{
				var go = new GameObject(name);
				go.transform.SetParent(mgr.transform, false);
				go.SetActive(shown);
				return go;
			}
			var loader = Part<BQTutseq_Sceneloader>("seq_0_loadgame", false);
			mgr.seqs = new BQTutorialSeq[] { loader, Part<BQTutseq_Delay>("seq_1_delay", false),
				Part<BQTutseq_Activeobject>("seq_2_lobby", false), Part<BQTutseq_Activeobject>("seq_3_complete", false) };
			loader.skipbtn = mgr.skipbtn = Obj("skipbtn", true);
			mgr.skippop = Obj("skippop", false);
			mgr.endtutpop = Obj("endtutpop", false);
			// Widgets: the skip button as the editor builds a button: its images tinted together, its label
			// coloured while pressed, a click sound.
			Child<UnityEngine.UI.Text>(mgr.skipbtn.transform).name = "Label";
			mgr.skipbtn.AddComponent<MultiImageButton>(); mgr.skipbtn.AddComponent<ButtonTextColor>(); mgr.skipbtn.AddComponent<ClickSound>();
		};
		SceneManager.table["TutorialGame"] = () =>
		{
			// Tutorial: the scripted table. Its room info; the card-rank popup that two steps share; the chip that the pot
			// stacks copy (with its Image); the seats (0 the owner, 1, 2 and 6 played), their players and bones; the
			// owner's hand-power gauge that a step shares; the steps in order, bWait marking where the script waits.
			var scene = Root<UITutorialScene>();
			Child<BQTutorialHudView>(scene).curGameRoomInfo = new TutorialRoominfo { room_id = 1, buy_in = 100000, speed = "normal" };
			var pop = Child<UICardRankPop>(scene);
			pop.scrollRect = Child<UnityEngine.UI.ScrollRect>(pop);
			var mode = Child<BQTutoMode_Classic>(scene);
			var template = Child<BQChip>(mode);
			template.name = "chip";
			template.gameObject.AddComponent<UnityEngine.UI.Image>();
			template.gameObject.SetActive(false);
			var owner = Child<BQTutoOwnerPlayer_Classic>(mode);
			Child<BQChanceTracker>(owner);
			mode.otherPlayer = new BQTutoPlayer_Classic[7];
			mode.otherPlayer[0] = owner;
			for (int i = 1; i < 7; i++)
				(mode.otherPlayer[i] = Child<BQTutoPlayer_Classic>(mode)).name = "seat_" + i;
			TutoUserInfo Player(int id, string nick, int lv, long chip, int seat)
			{
				return new TutoUserInfo { IsItMe = id == 0, user_id = id, nick = nick, lv = lv, chip = chip, seatNum = seat };
			}
			mode.ownerplayerinfo = Player(0, "", 1, 100000, 0);
			mode.otherplayerinfo = new TutoUserInfo[] { Player(1, "Rudy", 7, 85000, 1), Player(2, "Sinta", 12, 120000, 2), Player(3, "Agus", 4, 64000, 6) };
			BQTutoMode_Classic.sTutorialplayerbone[] Bones(params int[] pips)
			{
				var bones = new BQTutoMode_Classic.sTutorialplayerbone[pips.Length / 2];
				for (int i = 0; i < bones.Length; i++)
					bones[i] = new BQTutoMode_Classic.sTutorialplayerbone { uppip = pips[2 * i], downpip = pips[2 * i + 1] };
				return bones;
			}
			// Owner 8-6 and seat 2 8-6 split the pot; seat 1 7-3, seat 6 6-4.
			mode.ownerplayerbones = Bones(1, 2, 2, 3, 3, 4, 4, 5);
			mode.otherplayer1bones = Bones(1, 1, 0, 5, 2, 5, 3, 3);
			mode.otherplayer2bones = Bones(0, 3, 1, 4, 0, 6, 0, 0);
			mode.otherplayer3bones = Bones(6, 6, 2, 2, 1, 5, 3, 5);
			T Step<T>(string name, bool wait) where T : BQGameTutseq
			{
				var step = Child<T>(mode);
				step.name = name;
				step.bWait = wait;
				step.gameObject.AddComponent<CanvasGroup>();
				step.gameObject.SetActive(false);
				return step;
			}
			var arrange = Step<BQGameTutseq_Hightlight>("seq_5_arrange", true);
			arrange.gameObject.AddComponent<BQRestoreBoneArray>().restorebones = mode.ownerplayerbones;
			var ranks = Step<BQGameTutseq_ScrollUI>("seq_8_cardrank", false);
			ranks.activetarget = new GameObject[] { pop.gameObject };
			ranks.targetscrollui = pop.scrollRect.gameObject;
			mode.seqs = new BQGameTutseq[] { Step<BQGameTutseq_Hightlight>("seq_0_welcome", false),
				Step<BQGameTutseq_Handspower>("seq_1_handspower", true), Step<BQGameTutseq_Input>("seq_2_bet", false),
				Step<BQGameTutseq_Input>("seq_3_check", true), Step<BQGameTutseq_Hightlight>("seq_4_pipscore", false), arrange,
				Step<BQGameTutseq_Hightlight>("seq_6_openhands", true), Step<BQGameTutseq_Hudmenu>("seq_7_hudmenu", true), ranks,
				Step<BQGameTutseq_ClearPop>("seq_9_closepop", false), Step<BQGameTutseq_Endseq>("seq_10_end", false) };
		};
		SceneManager.table["ChipTest"] = () =>
		{
			// Chip test: the gold field and the chip panel (blanks), the seven player positions that OnFly picks from;
			// the chip flier, the one that BQChipFlier.Instance gives.
			Root<DQChipTestUI>().playerPositions = new RectTransform[7];
			_ = BQChipFlier.Instance;
		};
	}

	/// The game-server stand-in, at the sign-up address that BQNetManager's settings name; BQ_SERVER_SEED may name its seed file.
	public static Server.GameServer StartServer(string seed = null)
	{
		var net = (BQNetManager)System.Activator.CreateInstance(typeof(BQNetManager));
		var server = new Server.GameServer(seed ?? System.Environment.GetEnvironmentVariable("BQ_SERVER_SEED"));
		server.Listen(net.strSignupHost, net.nSignupPort);
		return server;
	}

	static T Root<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// Scene objects sit under the scene's hub, as in a canvas, so that it finds its popups.
	static T Child<T>(Component parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// An object named after one of a script's fields, holding objects named after others (a component of each
	/// field's type), as the editor nests what the script shows and hides together; the wiring finds the outer one.
	static GameObject Inside(Component script, string outer, params string[] fields)
	{
		var box = new GameObject(outer);
		box.transform.SetParent(script.transform, false);
		foreach (string field in fields)
		{
			var f = script.GetType().GetField(field);
			var go = new GameObject(field);
			go.transform.SetParent(box.transform, false);
			f.SetValue(script, f.FieldType == typeof(GameObject) ? go : go.AddComponent(f.FieldType));
		}
		return box;
	}

	/// The room-invite banner: what it shows inside its frame, which hangs above the top edge (anchored there, its
	/// bottom on it) until an invitation slides it down.
	static void InviteBanner(Component scene)
	{
		var frame = (RectTransform)Inside(Child<UIInviteRoomPop>(scene), "rtFrame", "imgPortrait", "imgPortraitFrame", "txtLevel",
			"txtTitle", "txtRoomInfo", "txtSecs", "btnAccept", "btnRefuse").transform;
		(frame.anchorMin, frame.anchorMax, frame.pivot) = (new Vector2(0.5f, 1), new Vector2(0.5f, 1), new Vector2(0.5f, 0));
	}

	/// A hidden holder under the scene's hub, where prefabs wait out of sight.
	static Transform OutOfSight(Component scene, string name)
	{
		var holder = new GameObject(name).transform;
		holder.SetParent(scene.transform, false);
		holder.gameObject.SetActive(false);
		return holder;
	}

	static T Hidden<T>(Component parent) where T : Component
	{
		var c = Child<T>(parent);
		c.gameObject.SetActive(false);
		return c;
	}

	/// A group of toggles, one on at a time, each named after the pop's field (the wiring points the field at
	/// it) and calling the pop's listener, as the editor wires them.
	static UnityEngine.UI.Toggle[] Group(Component pop, params (string field, UnityEngine.Events.UnityAction<bool> listener)[] tabs)
	{
		var group = new UnityEngine.UI.Toggle[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
			(group[i] = Child<UnityEngine.UI.Toggle>(pop)).name = tabs[i].field;
		for (int i = 0; i < tabs.Length; i++)
		{
			var t = group[i];
			t.onValueChanged.AddListener(on => { if (on) foreach (var o in group) if (o != t) o.isOn = false; });
			if (tabs[i].listener != null)
				t.onValueChanged.AddListener(tabs[i].listener);
		}
		return group;
	}
}
