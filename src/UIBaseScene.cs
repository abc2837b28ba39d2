using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// The per-scene hub: the current scene, its popups and message pops, and every request to the server.
/// </summary>
public class UIBaseScene : MonoBehaviour
{
	public static UIBaseScene active;

	public bool bUseBgm = false;

	public UIOneBtnMessagePop uiOneBtnMessagePop;
	public UITwoBtnMessagePop uiTwoBtnMessagePop;
	public UIMessagePop uiMessagePop;
	public UISendMessagePop uiSendMessagePop;
	public UIOptionPop uiOptionPop;
	public UIWaitingPop uiWaitingPop;

	protected List<UIBasePop> listPopup = new List<UIBasePop>();


	//--------------------------------------------------------------------------------------------------
	public virtual void Awake()
	{
		active = this;

		// The first scene with a hub loads options, sounds, data and the managers, once for the whole run.
		if (BQSingleton<BQDataManager>.Instance.configData == null)
		{
			BQSingleton<BQAppManager>.Instance.Init();
		}

		// The kept connection now reports to this scene: the listeners of the scene before it are dropped.
		SmartFox sfs = BQSingleton<BQNetManager>.Instance.smartFox;
		if (sfs != null)
		{
			sfs.RemoveAllEventListeners();
			sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
			sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
			sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
			sfs.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, OnRoomJoinError);
			sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnTableRoomVarUpdate);
			sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnTablePublicMessage);
		}
	}

	/// <summary>
	/// Popups wake with the scene, which sets their static active, and are hidden until they are opened.
	/// </summary>
	public virtual void Start()
	{
		foreach (UIBasePop pop in GetComponentsInChildren<UIBasePop>())
		{
			if (!listPopup.Contains(pop))
				pop.gameObject.SetActive(false);
		}
		uiWaitingPop.ClearPop();
	}

	public virtual void Update()
	{
	}


	//--------------------------------------------------------------------------------------------------
	public virtual void SignUp(string strNick, string strToken)
	{
	}

	public virtual void Login(string strAddr, int nPort, string strId, string strToken)
	{
	}

	public virtual void Login(ISFSObject dt)
	{
	}

	public virtual void OnUserVarUpdate(BaseEvent evt)
	{
	}

	/// <summary>
	/// The replies and pushes of the game server, each handed to what waits for it.
	/// </summary>
	public virtual void OnExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		ISFSObject param = (SFSObject)evt.Params["params"];
		if (param == null)
			return;

		switch (cmd)
		{
			// Lobby
			case "event_info": ReadEventInfo(param); break;
			case "claim_time_bonus": OnClaimTimeBonus(param); break;
			case "profile_by_user_id": OnProfile(param); break;
			case "wheel_info":
			case "spin_wheel": OnWheel(cmd, param); break;
			case "guest_to_facebook": OnGuestToFacebook(param); break;
			case "level_up":
			case "friend_requested":
			case "mission_completed": OnAlarm(cmd, param); break;
			case "notice": BQSingleton<BQDataManager>.Instance.noticeList.Add(param.GetUtfString("text")); break;
			// Shop, mail box and missions
			case "shop_list":
			case "shop_alert_checked":
			case "google_payload":
			case "depo_list":
			case "claim_depo":
			case "claim_all_depo":
			case "set_read_check":
			case "mission_list":
			case "mission_reward":		OnShopBoxMission(cmd, param); break;
			// Friends
			case "profile_by_friend_id":
			case "profile_by_account":	OnProfile(param); break;
			case "friend_list":
			case "friend_request":
			case "friend_answer":
			case "unfriend":
			case "send_friend_ticket":
			case "like_user":
			case "block_user":
			case "unblock_user":
			case "report_friend_invite":
			case "claim_invite_reward":
			case "room_invitation":		OnFriendReply(cmd, param); break;
			// Rooms
			case "quick_join_room":
				OnQuickJoinRoom(param);
				break;
			// Table
			case "sit_down":
			case "sit_up":
			case "my_hand":
			case "betting_turn":
			case "bet_deadline":
			case "betting_action":
			case "last_hand":
			case "open_hands":
			case "use_table_item":
			case "tip_dealer":
			case "emoticon":			OnTableCommand(cmd, param); break;
			// Tutorial
			case "finish_tutorial": OnFinishTutorialReply(param); break;
		}
	}


	//--------------------------------------------------------------------------------------------------
	public void ActivePopup(UIBasePop pop)
	{
		listPopup.Remove(pop);
		listPopup.Add(pop);

		if (pop.popupEffectType == POPUP_EFFECT_TYPE.PET_MOVE)
			pop.MoveBottomToCenter();
		else
			pop.ScaleUp();
	}

	public void ClearPopup(UIBasePop pop)
	{
		listPopup.Remove(pop);

		if (pop.popupEffectType == POPUP_EFFECT_TYPE.PET_MOVE)
			pop.MoveCenterToBottom();
		else
			pop.ScaleDown();
	}

	public void ActiveOneBtnMessagePop(string strMsg, System.Action okCallback = null, bool bOkClear = true)
	{
		uiOneBtnMessagePop.ActivePop();
		uiOneBtnMessagePop.SetInfo(strMsg, okCallback, bOkClear);
	}

	public void ActiveTwoBtnMessagePop(string strMsg, System.Action okCallback, bool bOkClear = true)
	{
		uiTwoBtnMessagePop.ActivePop();
		uiTwoBtnMessagePop.SetInfo(strMsg, okCallback, bOkClear);
	}

	public void ActiveMessagePop(string strMsg)
	{
		uiMessagePop.ActivePop();
		uiMessagePop.SetInfo(strMsg);
	}

	public void ActiveSendMessagePop(FriendInfo friendInfo)
	{
		uiSendMessagePop.ActivePop();
		uiSendMessagePop.SetInfo(friendInfo);
	}


	public void ActiveOptionPop()
	{
		uiOptionPop.ActivePop();
		uiOptionPop.SetInfo();
	}

	/// <summary>
	/// The web view is native, laid over the screen with margins in screen pixels; it is drawn by the device, not by the scene.
	/// </summary>
	public void OpenWebView(string strUrl, int nScreenWidth, int nScreenHeight, int nLeft, int nTop, int nRight, int nBottom)
	{
		AndroidJavaObject activity = BQPlugin.GetCurActivity();
		if (activity != null)
		{
			activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
				bqmain.CallStatic("openWebView", activity, strUrl, nScreenWidth, nScreenHeight, nLeft, nTop, nRight, nBottom);
			}));
		}
	}

	public void CloseWebView()
	{
		AndroidJavaObject activity = BQPlugin.GetCurActivity();
		if (activity != null)
		{
			activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidJavaClass bqmain = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
				bqmain.CallStatic("closeWebView", activity);
			}));
		}
	}


	//--------------------------------------------------------------------------------------------------
	// Requests to the game server: an extension command with its parameters on the kept connection.
	protected void SendExtension(string strCmd, ISFSObject param)
	{
		SmartFox sfs = BQSingleton<BQNetManager>.Instance.smartFox;
		if (sfs != null)
			sfs.Send(new ExtensionRequest(strCmd, param));
	}

	public void SendToServer_PublicMessage(string strMsg)
	{
		SmartFox sfs = BQSingleton<BQNetManager>.Instance.smartFox;
		if (sfs != null)
			sfs.Send(new PublicMessageRequest(strMsg));
	}

	public void SendToServer_Betting(string strBetType, long nGold)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("bet_type", strBetType);
		param.PutLong("amount", nGold);
		SendExtension("betting", param);
	}

	public void SendToServer_ConfirmHand(int[] arrHandOrder)
	{
		ISFSObject param = new SFSObject();
		param.PutIntArray("hand_order", arrHandOrder);
		SendExtension("confirm_hand", param);
	}

	public void SendToServer_SitDown(int nSeatNum)
	{
		ISFSObject param = new SFSObject();
		param.PutInt("seat_num", nSeatNum);
		SendExtension("sit_down", param);
	}

	public void SendToServer_ReqQuickJoinRoom()
	{
		ISFSObject param = new SFSObject();
		param.PutInt("room_type", BQOption.nRoomType);
		param.PutUtfString("speed", BQOption.strRoomSpeed);
		param.PutInt("max_player", BQOption.nRoomMaxPlayer);
		SendExtension("quick_join_room", param);
	}

	public void SendToServer_ReqFinishTutorial()
	{
		SendExtension("finish_tutorial", new SFSObject());
	}

	public void SendToServer_ReqProfileByUserId(int nUserId)
	{
		ISFSObject param = new SFSObject();
		param.PutInt("user_id", nUserId);
		SendExtension("profile_by_user_id", param);
	}

	public void SendToServer_ReqProfileByFriendId(long nFriendId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("friend_id", nFriendId);
		SendExtension("profile_by_friend_id", param);
	}

	public void SendToServer_ReqProfileByAccount(string strAccount)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("account", strAccount);
		SendExtension("profile_by_account", param);
	}

	public void SendToServer_ReqFriendList()
	{
		SendExtension("friend_list", new SFSObject());
	}

	public void SendToServer_ReqFriendAns(bool bAccept, string strUuid)
	{
		ISFSObject param = new SFSObject();
		param.PutBool("accept", bAccept);
		param.PutUtfString("uuid", strUuid);
		SendExtension("friend_answer", param);
	}

	public void SendToServer_ReqFriendReq(string strAccount)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("account", strAccount);
		SendExtension("friend_request", param);
	}

	public void SendToServer_ReqUnfriend(string strUuid)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("uuid", strUuid);
		SendExtension("unfriend", param);
	}

	public void SendToServer_ReqLikeUserByFriendId(long nFriendId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("friend_id", nFriendId);
		SendExtension("like_user", param);
	}

	public void SendToServer_ReqBlock(long nFriendId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("friend_id", nFriendId);
		SendExtension("block_user", param);
	}

	public void SendToServer_ReqUnblock(long nFriendId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("friend_id", nFriendId);
		SendExtension("unblock_user", param);
	}

	public void SendToServer_ReqSendMailByFriendId(long nFriendId, string strTitle, string strBody)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("friend_id", nFriendId);
		param.PutUtfString("title", strTitle);
		param.PutUtfString("body", strBody);
		SendExtension("send_mail", param);
	}

	public void SendToServer_ReqSendFriendTicket(string strUuid)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("uuid", strUuid);
		SendExtension("send_friend_ticket", param);
	}

	public void SendToServer_ReqDepoList()
	{
		SendExtension("depo_list", new SFSObject());
	}

	public void SendToServer_ReqClaimDepo(long nDepoId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("depo_id", nDepoId);
		SendExtension("claim_depo", param);
	}

	public void SendToServer_ReqClaimAllDepo()
	{
		SendExtension("claim_all_depo", new SFSObject());
	}

	public void SendToServer_ReqSetReadCheck(long nDepoId)
	{
		ISFSObject param = new SFSObject();
		param.PutLong("depo_id", nDepoId);
		SendExtension("set_read_check", param);
	}

	public void SendToServer_ReqMissionList()
	{
		SendExtension("mission_list", new SFSObject());
	}

	public void SendToServer_ReqMissionReward(string strCategory, long nQuestUuid)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("category", strCategory);
		param.PutLong("quest_uuid", nQuestUuid);
		SendExtension("mission_reward", param);
	}

	public void SendToServer_ReqBuyShop(int nId)
	{
		ISFSObject param = new SFSObject();
		param.PutInt("id", nId);
		SendExtension("buy_shop", param);
	}

	public void SendToServer_ReqShopAlertChecked(string strShop)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("shop", strShop);
		SendExtension("shop_alert_checked", param);
	}

	public void SendToServer_ReqGooglePayload(string strId)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("id", strId);
		SendExtension("google_payload", param);
	}

	public void SendToServer_ReqGuestToFacebook(string strFbToken)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("fb_token", strFbToken);
		SendExtension("guest_to_facebook", param);
	}

	public void SendToServer_ReqClaimTimeBonus()
	{
		SendExtension("claim_time_bonus", new SFSObject());
	}

	public void SendToServer_ReqWheelInfo()
	{
		SendExtension("wheel_info", new SFSObject());
	}

	public void SendToServer_ReqSpinWheel()
	{
		SendExtension("spin_wheel", new SFSObject());
	}

	public void SendToServer_ReqClaimInviteReward(int nInd)
	{
		ISFSObject param = new SFSObject();
		param.PutInt("ind", nInd);
		SendExtension("claim_invite_reward", param);
	}

	public void SendToServer_ReqReportFriendInvite(int nCount)
	{
		ISFSObject param = new SFSObject();
		param.PutInt("count", nCount);
		SendExtension("report_friend_invite", param);
	}


	//--------------------------------------------------------------------------------------------------
	// Lobby replies

	// A lobby reply carrying error_obj shows its message (a language key or plain text); true if it did.
	bool LobbyError(ISFSObject param)
	{
		if (!param.ContainsKey("error_obj"))
			return false;
		ActiveOneBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue(param.GetSFSObject("error_obj").GetUtfString("message")));
		return true;
	}

	// Pushed at login and sent with each time bonus claim.
	void ReadEventInfo(ISFSObject param)
	{
		EventInfo info = BQSingleton<BQDataManager>.Instance.eventInfo;
		info.time_bonus_term_max = param.GetLong("time_bonus_term_max");
		info.time_bonus_resets_in = param.GetLong("time_bonus_resets_in");
		info.weekly_bonus_resets_in = param.GetLong("weekly_bonus_resets_in");
		info.last_weekly_bonus_idx = param.GetInt("last_weekly_bonus_idx");
	}

	// The reward shows on the button that claimed it and the next countdown starts; a refused claim counts on.
	void OnClaimTimeBonus(ISFSObject param)
	{
		if (LobbyError(param))
		{
			if (UIMainLobbyView.active != null)
				UIMainLobbyView.active.StartTimeBonusRefresh();
			return;
		}
		ReadEventInfo(param);
		if (UIMainLobbyView.active != null)
			UIMainLobbyView.active.TimeBonusResult(param.GetLong("reward"));
		else if (BQTutorialHudView.active != null)
			BQTutorialHudView.active.TimeBonusResult(param.GetLong("reward"));
	}

	// My profile fills my info pop (the lobby's sliding one, else the table's); another player's fills theirs.
	void OnProfile(ISFSObject param)
	{
		if (LobbyError(param))
			return;
		FriendInfo friendInfo = ReadInfo<FriendInfo>(param.GetSFSObject("profile"));
		PlayRecordInfo recordInfo = ReadInfo<PlayRecordInfo>(param.GetSFSObject("play_record"));
		UIMyInfoScalePop myInfoPop = UIMyInfoSlidingPop.active != null ? UIMyInfoSlidingPop.active : UIMyInfoScalePop.active;
		if (friendInfo.account != BQSingleton<BQDataManager>.Instance.myUserInfo.user_account)
		{
			if (UIOtherUserInfoPop.active != null && UIOtherUserInfoPop.active.gameObject.activeInHierarchy)
				UIOtherUserInfoPop.active.SetInfo(friendInfo, recordInfo);
		}
		else if (myInfoPop != null)
			myInfoPop.SetInfo(friendInfo, recordInfo);
	}

	// Both replies carry the wheel's state: wheel_info opens the wheel, spin_wheel turns it to the server's stop.
	void OnWheel(string cmd, ISFSObject param)
	{
		if (LobbyError(param))
		{
			if (cmd == "spin_wheel")
				UIMinigameWheelPop.active.ReadyToWheel();
			return;
		}
		WheelInfo wheel = BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo;
		wheel.wheel_level = param.GetInt("wheel_level");
		wheel.wheel_today_spin_count = param.GetInt("wheel_today_spin_count");
		wheel.wheel_today_spin_max = param.GetInt("wheel_today_spin_max");
		wheel.daily_wheel_resets_in = param.GetLong("daily_wheel_resets_in");
		if (cmd == "wheel_info")
		{
			UIMinigameWheelPop.active.ActivePop();
			UIMinigameWheelPop.active.SetInfo(wheel.wheel_level, wheel.wheel_today_spin_count, wheel.wheel_today_spin_max);
			return;
		}
		UIMinigameWheelPop.active.SpinResult(param.GetLong("win_amount"), param.GetInt("wheel_num"), param.GetBool("level_up"));
		if (param.GetBool("level_up"))
			BQSingleton<BQTapjoyManager>.Instance.RequestWheelLevelupPlacement(wheel.wheel_level);
	}

	// The account is a Facebook one from now on: the next start signs in through Facebook, and the lobby shows
	// what Facebook accounts get.
	void OnGuestToFacebook(ISFSObject param)
	{
		if (LobbyError(param))
			return;
		PlayerPrefs.SetString("bq_acc_type", param.GetUtfString("type_account"));
		BQSingleton<BQDataManager>.Instance.myUserInfo = new UserInfo(BQSingleton<BQNetManager>.Instance.smartFox.MySelf);
		if (UIMainLobbyView.active != null)
		{
			UIMainLobbyView.active.btnGuestToFacebook.gameObject.SetActive(false);
			UIMainLobbyView.active.uiTimeBonusButtonInLeftMenu.gameObject.SetActive(true);
			UIMainLobbyView.active.uiEventBox.goTimeBonusBtn.SetActive(true);
		}
	}

	// Pushes that UIAlarmPop shows in turn; reaching a level also asks for its Tapjoy placement.
	void OnAlarm(string cmd, ISFSObject param)
	{
		AlarmInfo alarm = new AlarmInfo();
		if (cmd == "level_up")
		{
			alarm.alarmType = BQGlobal.eAlarmType.AT_LEVELUP;
			alarm.nReachedLevel = param.GetInt("level");
			BQSingleton<BQTapjoyManager>.Instance.RequestLevelupPlacement(alarm.nReachedLevel);
		}
		else if (cmd == "friend_requested")
		{
			alarm.alarmType = BQGlobal.eAlarmType.AT_REQUEST_FRIEND;
			alarm.friendInfo = ReadInfo<FriendInfo>(param);
		}
		else
		{
			alarm.alarmType = BQGlobal.eAlarmType.AT_MISSION;
			alarm.missionData = BQSingleton<BQDataManager>.Instance.xlMission.GetData(param.GetInt("quest_id"));
			if (alarm.missionData == null)
				return;
		}
		BQSingleton<BQDataManager>.Instance.alarmList.Add(alarm);
	}

	// A connection lost other than by our own Disconnect: the player may restart from the intro or quit.
	void OnConnectionLost(BaseEvent evt)
	{
		if ((string)evt.Params["reason"] != Sfs2X.Util.ClientDisconnectionReason.MANUAL && UIDisconnectWarningPop.active != null)
			UIDisconnectWarningPop.active.ActivePop();
	}

	//--------------------------------------------------------------------------------------------------
	// Shop, mail box and mission replies
	void OnShopBoxMission(string cmd, ISFSObject param)
	{
		if (param.ContainsKey("error_obj"))
			return;

		BQDataManager dm = BQSingleton<BQDataManager>.Instance;
		switch (cmd)
		{
			case "shop_list":
				ReadInfoList(dm.normalShopChipList, param, "normal_shop_chip_list");
				ReadInfoList(dm.normalShopTicketList, param, "normal_shop_ticket_list");
				ReadInfoList(dm.cashShopList, param, "cash_shop_list");
				dm.alertInfo.shop_alert = ReadInfo<ShopAlertInfo>(param.GetSFSObject("shop_alert"));
				break;
			case "shop_alert_checked":
				dm.alertInfo.shop_alert = ReadInfo<ShopAlertInfo>(param.GetSFSObject("shop_alert"));
				break;
			case "google_payload":
				BQSingleton<BQIAPManager>.Instance.Purchase(dm.cashShopList.Find(x => x.id == param.GetUtfString("id")), param.GetUtfString("payload"));
				break;
			case "depo_list":
				ReadInfoList(dm.myMessageList, param, "message_list");
				ReadInfoList(dm.myGiftList, param, "gift_list");
				ReadInfoList(dm.myItemList, param, "item_list");
				if (UIBoxPop.active.gameObject.activeInHierarchy)
					UIBoxPop.active.SetInfo();
				break;
			case "claim_depo":
				long nDepoId = param.GetLong("depo_id");
				dm.myMessageList.RemoveAll(x => x.depo_id == nDepoId);
				dm.myGiftList.RemoveAll(x => x.depo_id == nDepoId);
				dm.myItemList.RemoveAll(x => x.depo_id == nDepoId);
				UIBoxPop.active.DeleteBoxInfo(nDepoId);
				break;
			case "claim_all_depo":
				dm.myGiftList.Clear();
				UIBoxPop.active.AllGiftReceived();
				break;
			case "set_read_check":
				BoxContentInfo bci = dm.myMessageList.Find(x => x.depo_id == param.GetLong("depo_id"));
				if (bci != null)
					bci.read_check = true;
				UIBoxPop.active.uiMessageList.SetReadCheck(param.GetLong("depo_id"));
				break;
			case "mission_list":
				ReadInfoList(dm.missionPlayList, param, "play");
				ReadInfoList(dm.missionMoneyList, param, "money");
				ReadInfoList(dm.missionSocialList, param, "social");
				ReadInfoList(dm.missionOthersList, param, "other");
				dm.SortMissionList();
				if (UIMissionPop.active.gameObject.activeInHierarchy)
					UIMissionPop.active.SetInfo();
				break;
			case "mission_reward":
				OnMissionReward(param);
				break;
		}
	}

	// A rewarded mission is done, or the one that follows takes its place in the list and on its row.
	void OnMissionReward(ISFSObject param)
	{
		BQDataManager dm = BQSingleton<BQDataManager>.Instance;
		List<MissionInfo> list = dm.missionPlayList;
		if (param.GetUtfString("category") == "money")
			list = dm.missionMoneyList;
		else if (param.GetUtfString("category") == "social")
			list = dm.missionSocialList;
		else if (param.GetUtfString("category") == "other")
			list = dm.missionOthersList;

		int nQuestId = param.GetInt("quest_id");
		int idx = list.FindIndex(x => x.quest_id == nQuestId);
		if (param.ContainsKey("next_mission"))
		{
			MissionInfo next = ReadInfo<MissionInfo>(param.GetSFSObject("next_mission"));
			if (idx >= 0)
				list[idx] = next;
			UIMissionPop.active.SetMissionItemToNextMission(nQuestId, next);
		}
		else
		{
			if (idx >= 0)
				list[idx].is_rewarded = true;
			UIMissionPop.active.SetMissionItemToComplete(nQuestId);
		}
	}

	public void SendToServer_ReqGooglePurchase(string strId, string strPayload, string strOrderId)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("id", strId);
		param.PutUtfString("payload", strPayload);
		param.PutUtfString("order_id", strOrderId);
		SendExtension("google_purchase", param);
	}

	// The server's records carry the public fields of the client's classes under the same names; a missing key
	// leaves the field as the class sets it.
	static T ReadInfo<T>(ISFSObject obj) where T : new()
	{
		T info = new T();
		foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
		{
			if (obj == null || !obj.ContainsKey(f.Name))
				continue;
			if (f.FieldType == typeof(int))
				f.SetValue(info, obj.GetInt(f.Name));
			else if (f.FieldType == typeof(long))
				f.SetValue(info, obj.GetLong(f.Name));
			else if (f.FieldType == typeof(bool))
				f.SetValue(info, obj.GetBool(f.Name));
			else if (f.FieldType == typeof(string))
				f.SetValue(info, obj.GetUtfString(f.Name));
		}
		return info;
	}

	static void ReadInfoList<T>(List<T> list, ISFSObject param, string strKey) where T : new()
	{
		list.Clear();
		ISFSArray arr = param.GetSFSArray(strKey);
		for (int i = 0; arr != null && i < arr.Size(); i++)
			list.Add(ReadInfo<T>(arr.GetSFSObject(i)));
	}

	//--------------------------------------------------------------------------------------------------
	// Friend replies

	/// <summary>
	/// A friend list (pushed at login, and the reply to every change of it) fills the four lists, the ticket and
	/// invite counts and, for a Facebook user, who may be invited; the open friends pop shows them again.
	/// </summary>
	void OnFriendReply(string cmd, ISFSObject param)
	{
		if (param.ContainsKey("error_obj"))
			return;

		BQDataManager dm = BQSingleton<BQDataManager>.Instance;
		if (param.ContainsKey("friends"))
		{
			dm.ClearRelatedFriendList();
			ISFSArray friends = param.GetSFSArray("friends");
			for (int i = 0; i < friends.Size(); i++)
			{
				FriendInfo fi = ReadInfo<FriendInfo>(friends.GetSFSObject(i));
				dm.friendList[fi.account] = fi;
			}
			ReadInfoList(dm.friendRequestedList, param, "requested");
			ReadInfoList(dm.friendRecentlyList, param, "recent");
			foreach (string account in param.GetUtfStringArray("requested_accounts"))
				dm.requestedAccountList[account] = account;

			ISFSObject ticket = param.GetSFSObject("daily_ticket");
			dm.dailyTicketInfo.daily_ticket_resets_in = ticket.GetLong("daily_ticket_resets_in");
			dm.dailyTicketInfo.max_daily_ticket_send = ticket.GetInt("max_daily_ticket_send");
			dm.dailyTicketInfo.ticket_left = ticket.GetInt("ticket_left");

			if (dm.myUserInfo != null && dm.myUserInfo.IsFacebookUser())
			{
				dm.invitableFBFriendList.Clear();
				dm.LoadInvitedFBFriends();
				ReadInvitableFBFriends("/me/friends?limit=100");
			}
		}

		if (param.ContainsKey("invite"))
		{
			ISFSObject invite = param.GetSFSObject("invite");
			dm.fbFriendInviteBonusInfo.invite_count_total = invite.GetInt("invite_count_total");
			dm.fbFriendInviteBonusInfo.invite_count_today = invite.GetInt("invite_count_today");
			dm.fbFriendInviteBonusInfo.daily_max_invite = invite.GetInt("daily_max_invite");
			dm.fbFriendInviteBonusInfo.invite_reward_index_history = new List<int>(invite.GetIntArray("invite_reward_index_history") ?? new int[0]);
			if (UIFriendsPop.active != null && UIFriendsPop.active.uiFriendInviteList.gameObject.activeInHierarchy)
			{
				UIFriendsPop.active.uiFriendInviteList.SetInviteStatus();
				UIFriendsPop.active.uiFriendInviteList.UpdateRewardButtonStatus();
			}
			if (UIInviteFBFriendsPop.active != null && UIInviteFBFriendsPop.active.gameObject.activeInHierarchy)
				UIInviteFBFriendsPop.active.UpdateRewardButtonStatus();
		}

		bool bOtherPopOpen = UIOtherUserInfoPop.active != null && UIOtherUserInfoPop.active.gameObject.activeInHierarchy;
		switch (cmd)
		{
			case "friend_request":
				dm.requestedAccountList[param.GetUtfString("account")] = param.GetUtfString("account");
				break;
			case "unfriend":
				if (bOtherPopOpen)
					UIOtherUserInfoPop.active.UpdateFriendStatus(false);
				break;
			case "like_user":
			case "block_user":
			case "unblock_user":
				if (bOtherPopOpen)
					UIOtherUserInfoPop.active.uiOtherPlayerInfoPan.SetInfo(ReadInfo<FriendInfo>(param.GetSFSObject("profile")));
				break;
			case "room_invitation":
				Sfs2X.Entities.Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(param.GetInt("room_id"));
				if (room != null && UIInviteRoomPop.active != null)
					UIInviteRoomPop.active.SetInfo(ReadInfo<FriendInfo>(param.GetSFSObject("friend")), new RoomInfo(room));
				break;
		}

		if ((param.ContainsKey("friends") || cmd == "friend_request") && UIFriendsPop.active != null && UIFriendsPop.active.gameObject.activeInHierarchy)
			UIFriendsPop.active.SetInfo();
	}

	/// <summary>
	/// Facebook friends, page by page, that are not friends here nor invited in the last day (the invite memory);
	/// keyed by name, as the invite lists record them.
	/// </summary>
	void ReadInvitableFBFriends(string strQuery)
	{
		Facebook.Unity.FB.API(strQuery, Facebook.Unity.HttpMethod.GET, (Facebook.Unity.IGraphResult result) =>
		{
			if (!string.IsNullOrEmpty(result.Error))
				return;
			BQDataManager dm = BQSingleton<BQDataManager>.Instance;
			SFSLitJson.JsonData response = SFSLitJson.JsonMapper.ToObject(result.RawResult);
			SFSLitJson.JsonData data = response["data"];
			for (int i = 0; i < data.Count; i++)
			{
				string strId = data[i]["id"].ToString();
				string strName = data[i]["name"].ToString();
				if (!dm.friendList.ContainsKey(strId) && !dm.invitedFBFriends.ContainsKey(strName))
					dm.invitableFBFriendList[strName] = new FBUser(strId, strName);
			}
			if (response.Keys.Contains("paging") && response["paging"].Keys.Contains("next"))
				ReadInvitableFBFriends(response["paging"]["next"].ToString());
		});
	}

	//--------------------------------------------------------------------------------------------------
	// Room replies

	/// <summary>
	/// A game room joined becomes the current one; joined from another scene (a quick join), the
	/// Game scene follows.
	/// </summary>
	public virtual void OnRoomJoin(BaseEvent evt)
	{
		Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)evt.Params["room"];
		if (!room.IsGame)
			return;

		BQSingleton<BQDataManager>.Instance.curGameRoomInfo = new RoomInfo(room);
		BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
		BQSingleton<BQDataManager>.Instance.IsRoomJoinError = false;
		if (!BQSingleton<BQSceneManager>.Instance.IsGameScene())
			BQSingleton<BQSceneManager>.Instance.ChangeScene(LevelNames.lvGame);
	}

	/// <summary>
	/// A room that could not be joined or made: the lobby tells it when it shows again.
	/// </summary>
	public virtual void OnRoomJoinError(BaseEvent evt)
	{
		BQSingleton<BQDataManager>.Instance.IsRoomJoinError = true;
		if (BQSingleton<BQSceneManager>.Instance.IsGameScene())
			BQSingleton<BQSceneManager>.Instance.ChangeScene(LevelNames.lvMain);
	}

	/// <summary>
	/// room_id is the room joined, or -1 when no table of the saved kind had a free seat: then
	/// making one is offered.
	/// </summary>
	void OnQuickJoinRoom(ISFSObject param)
	{
		if (param.GetInt("room_id") < 0)
		{
			UIRoomMakePop.active.ActivePop();
			UIRoomMakePop.active.SetInfo(true);
		}
	}

	//--------------------------------------------------------------------------------------------------
	// Table replies

	// Set once the table has taken the joined room; room variables that change before that are only kept in the room.
	protected bool bTableReady = false;

	/// <summary>
	/// The table takes the room once its game mode has started (its Start saves the seat layout): the seats, then what
	/// the room's variables say. With no connection the offline round starts instead.
	/// </summary>
	protected System.Collections.IEnumerator StartTableCrtn()
	{
		yield return null;
		if (BQGameMode.active == null)
			yield break;
		if (BQSingleton<BQNetManager>.Instance.smartFox == null)
		{
			BQGameMode.active.InitGame(0, null);
			yield break;
		}
		bTableReady = true;
		BQGameMode.active.NetworkRoomCreated();
		// An empty table has no dealer to stand by with: its seats are set out as a change of user_seats.
		List<sUserSeat> seats = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
		if (seats == null || seats.Count == 0)
			BQGameMode.active.OnServerCmd_RoomVarUpdate(new List<string> { "user_seats" });
		else
			BQGameMode.active.ApplyRoomVariableAtJoinTime();
	}

	public void SendToServer_InviteRoom(string strAccount)
	{
		ISFSObject param = new SFSObject();
		param.PutUtfString("account", strAccount);
		SendExtension("invite_room", param);
	}

	void OnTableRoomVarUpdate(BaseEvent evt)
	{
		RoomInfo info = BQSingleton<BQDataManager>.Instance.curGameRoomInfo;
		if (bTableReady && BQGameMode.active != null && info != null && ((Sfs2X.Entities.Room)evt.Params["room"]).Id == info.room_id)
			BQGameMode.active.OnServerCmd_RoomVarUpdate((List<string>)evt.Params["changedVars"]);
	}

	/// <summary>
	/// A table chat line (a whisper is one that starts with "@nick "): into the chat log and the last-message pan as
	/// "nick : text", and in a balloon over the sender's seat.
	/// </summary>
	void OnTablePublicMessage(BaseEvent evt)
	{
		Sfs2X.Entities.User sender = (Sfs2X.Entities.User)evt.Params["sender"];
		string strMsg = (string)evt.Params["message"];
		if (!bTableReady || UIHudView.active == null || sender == null)
			return;
		Sfs2X.Entities.Variables.UserVariable nick = sender.GetVariable("nick");
		UIHudView.active.uiChatBox.uiChatContents.AddChatMsgToLog((nick != null ? nick.GetStringValue() : sender.Name) + " : " + strMsg + "\n", sender.IsItMe);
		BQGameMode.active.ShowChatBalloon(sender.Id, strMsg);
	}

	/// <summary>
	/// What the server tells the table. Tiles come as [down, up]; a seat is its index at the table.
	/// </summary>
	void OnTableCommand(string cmd, ISFSObject param)
	{
		BQGameMode mode = BQGameMode.active;
		if (!bTableReady || mode == null || param.ContainsKey("error_obj"))
			return;

		switch (cmd)
		{
			case "sit_down":		mode.OnServerCmd_SitDown(param.GetInt("user_id")); break;
			case "sit_up":			mode.OnServerCmd_SitUp(param.GetInt("user_id")); break;
			case "my_hand":			mode.OnServerCmd_MyHand(Tiles(param.GetSFSArray("hand"))); break;
			case "bet_deadline":	mode.OnServerCmd_NoticeBetDeadline(param.GetLong("betting_ends_in")); break;
			case "last_hand":		mode.OnServerCmd_LastHand(param.GetIntArray("hand")); break;
			case "tip_dealer":		mode.OnServerCmd_TipDealer(param.GetInt("seat")); break;
			case "betting_turn":
				mode.OnServerCmd_NoticeBettingTurn(new List<string>(param.GetUtfStringArray("options") ?? new string[0]), param.GetInt("seat"), param.GetLong("raise_max"));
				break;
			case "betting_action":
				mode.OnServerCmd_NoticeBettingAction(param.GetInt("user_id"), param.GetInt("seat"), param.GetUtfString("bet_type"), param.GetLong("amount"), param.GetBool("all_in"));
				break;
			case "open_hands":
				// user_hands {"<seat>": {cards, hand_score}}, pot_results [{pot_winner {"<seat>": amount}, prize_total}]
				Dictionary<int, sUserHand> hands = new Dictionary<int, sUserHand>();
				ISFSObject userHands = param.GetSFSObject("user_hands") ?? new SFSObject();
				foreach (string seat in userHands.GetKeys())
				{
					sUserHand hand = new sUserHand();
					hand.cards = Tiles(userHands.GetSFSObject(seat).GetSFSArray("cards"));
					hand.handScore = userHands.GetSFSObject(seat).GetIntArray("hand_score") ?? new int[2];
					hands[int.Parse(seat)] = hand;
				}
				List<sPotResult> pots = new List<sPotResult>();
				ISFSArray potResults = param.GetSFSArray("pot_results") ?? new SFSArray();
				for (int i = 0; i < potResults.Size(); i++)
				{
					sPotResult pot = new sPotResult();
					pot.pot_winner = new Dictionary<int, long>();
					ISFSObject winners = potResults.GetSFSObject(i).GetSFSObject("pot_winner") ?? new SFSObject();
					foreach (string seat in winners.GetKeys())
						pot.pot_winner[int.Parse(seat)] = winners.GetLong(seat);
					pot.prize_total = potResults.GetSFSObject(i).GetLong("prize_total");
					pots.Add(pot);
				}
				mode.OnServerCmd_OpenHands(hands, pots);
				break;
			case "use_table_item":
				foreach (Xl_table_Item.Data item in BQSingleton<BQDataManager>.Instance.xlTableItem.data)
				{
					if (item.item_id == param.GetInt("item_id"))
						mode.OnServerCmd_UseTableItem(item, param.GetInt("sender_seat"), param.GetInt("target_seat"));
				}
				break;
			case "emoticon":
				BQGamePlayer player = mode.GetPlayerSeat(param.GetInt("seat"));
				if (player != null)
					player.ShowEmoticon(param.GetUtfString("emo_string"));
				break;
		}
	}

	static List<int[]> Tiles(ISFSArray arr)
	{
		List<int[]> tiles = new List<int[]>();
		for (int i = 0; arr != null && i < arr.Size(); i++)
			tiles.Add(arr.GetIntArray(i));
		return tiles;
	}

	//--------------------------------------------------------------------------------------------------
	// Tutorial replies
	/// <summary>
	/// finish_tutorial: the tutorial is done on the server; a first finish pays a reward, whose chips come as a
	/// user-variable update, and is shown.
	/// </summary>
	void OnFinishTutorialReply(ISFSObject param)
	{
		if (param.ContainsKey("error_obj"))
			return;

		BQSingleton<BQDataManager>.Instance.is_tutorial_done = param.GetBool("is_tutorial_done");
		long nReward = param.GetLong("reward");
		if (nReward > 0)
			ActiveOneBtnMessagePop(string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial.Reward"), BQUtil.ConvertGoldstring(nReward, true)));
	}
}
