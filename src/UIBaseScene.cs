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
			// Shop, mail box and missions
			// Friends
			// Rooms
			// Table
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

	//--------------------------------------------------------------------------------------------------
	// Shop, mail box and mission replies

	//--------------------------------------------------------------------------------------------------
	// Friend replies

	//--------------------------------------------------------------------------------------------------
	// Room replies

	//--------------------------------------------------------------------------------------------------
	// Table replies
}
