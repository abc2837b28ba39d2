/*
 * Base game mode that tracks the pot and the standing raise, and offers empty virtual hooks for
 * round flow, betting, seating and server commands that derived modes override. Start fades the
 * game canvas in over 1.5 seconds. Betting hooks add to _totalPot through UpdateTotalPot and
 * replace _curRaiseGold. RaiseTurnOver zeroes the raise and InitGame zeroes the pot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BQGameMode : MonoBehaviour {
	#region Singleton
	/// <summary>
	/// Shared instance reference. The base Awake leaves it null; BQGameMode_Classic assigns itself
	/// in its Awake.
	/// </summary>
	public static BQGameMode active = null;
	#endregion

	/// <summary>
	/// Running pot total. Only UpdateTotalPot adds to it, and only InitGame resets it to 0.
	/// </summary>
	protected long _totalPot = 0;
	public long totalpot
	{
		get
		{
			return _totalPot;
		}
	}

	/// <summary>
	/// Raise standing in the current betting phase. Raise handlers replace it and RaiseTurnOver
	/// zeroes it.
	/// </summary>
	protected long _curRaiseGold = 0;
	public long curraisegold
	{
		get
		{
			return _curRaiseGold;
		}
	}

	[HideInInspector]
	public bool bReserveSitup;
	[HideInInspector]
	public bool bReserveSitdown;

	public UserInfo roundDealer {
		get;
		set;
	}

	/// <summary>
	/// Amount each seated player pays as a blind at the start of a classic round.
	/// </summary>
	public long roomBlindGold = 100000;


	public CanvasGroup canvasGroup;
	public RectTransform dealStart;

	#region Singleton
	public virtual void Awake()
	{
		
	}
	#endregion

	

	public virtual void Start()
	{
		StartCoroutine(FadeinGame(1.5f));
	}

	/// <summary>
	/// Linear fade where alpha is elapsed/dur each frame, e.g. 0.5 at 0.75 s of 1.5 s. The final
	/// assignment sets exactly 1, because the last frame inside the loop stays below it.
	/// </summary>
	private IEnumerator FadeinGame(float dur)
	{
		float elapse = 0.0f;
		canvasGroup.alpha = 0.0f;
		while(elapse < dur)
		{
			canvasGroup.alpha = elapse / dur;
			elapse += Time.deltaTime;
			yield return null;
		}
		canvasGroup.alpha = 1.0f;
	}

	public virtual void InitGame(int curRaise, List<SinglePlayerInfo> players)
	{
		_totalPot = 0;
	}

	public virtual void InitGame(List<UserInfo> netplayers)
	{
		_totalPot = 0;
	}

	public virtual void StartRound(int dealerId, List<BQBoneDeck.Bone> ownerCards)
	{
		
	}

	public virtual void StartRaise(int turn)
	{
		
	}

	public virtual void PlayerOut(SinglePlayerInfo outplayer)
	{
		
	}
	public virtual void NetPlayerOut(UserInfo outplayer)
	{
		
	}

	public virtual void PlayerEnter(SinglePlayerInfo enterplayer)
	{

	}

	public virtual void NetPlayerEnter(UserInfo enterplayer)
	{

	}

	public virtual void PlayerBettingStart(SinglePlayerInfo target, bool bLast=false)
	{
		
	}

	public virtual void NetPlayerBettingStart(UserInfo target, bool bLast = false)
	{

	}

	

	/// <summary>
	/// RAISE pays the standing raise plus the new amount and makes gold the new standing raise.
	/// CALL pays the standing raise, and any other type leaves the pot alone. Example: with
	/// standing 0, RAISE 500 adds 500; RAISE 1000 then adds 1500, and a CALL after that adds 1000.
	/// </summary>
	public virtual void PlayerBettingEnd(SinglePlayerInfo target, string bt, long gold)
	{
		if (bt == "RAISE")
		{
			UpdateTotalPot(_curRaiseGold + gold);
			_curRaiseGold = gold;
		}
		else if (bt == "CALL")
		{
			UpdateTotalPot(_curRaiseGold);
		}
	}

	public virtual void SendPlayerBettingEnd(UserInfo target, string bt, long gold)
	{

	}

	public virtual void SendConfirmHand(int[] handOrder)
	{

	}

	public virtual void UpdateTotalPot(long add)
	{
		_totalPot += add;
	}

	public virtual void RaiseTurnOver()
	{
		_curRaiseGold = 0;
	}

	public virtual void GatherChipFinish()
	{

	}

	public virtual void OpenHands()
	{
		
	}

	/// <summary>
	/// Unlike the RAISE branch of PlayerBettingEnd, this adds only the old standing raise before
	/// replacing it: standing 500 with new 1000 adds 500.
	/// </summary>
	public virtual void PlayerRaise(SinglePlayerInfo raiselayer, long newraisegold)
	{
		UpdateTotalPot(_curRaiseGold);
		_curRaiseGold = newraisegold;
	}

	public virtual void NetPlayerRaise(UserInfo raiselayer, long newraisegold)
	{
		UpdateTotalPot(_curRaiseGold);
		_curRaiseGold = newraisegold;
	}

	public virtual void PlayerCall(long gold)
	{
		UpdateTotalPot(gold);
	}

	public virtual void PlayerCheck()
	{
		
	}

	public virtual void PlayerDie()
	{

	}



	public virtual BQGamePlayer_Classic GetCurBettingClientPlayer()
	{
		return null;
	}

	void Update()
	{
	}



	#region 네트워크 이벤트
	public virtual void NetworkRoomCreated()
	{

	}

	
	/// <summary>
	/// 최대 참여 인원수 반환. ( 관전자 제외 )
	/// </summary>
	public virtual int GetMaxPlayer() { return BQGlobal.MaxPlayer;  }

	/// <summary>
	/// 방 참여 시 서버로부터 전달받은 현재 방 상태 반영
	/// </summary>
	public virtual void ApplyRoomVariableAtJoinTime() { }
	#endregion

	#region 서버 명령 : 클라이언트에서 서버의 명령에 응답하는 함수, 일부는 서버에서도 호출됨
	public virtual void OnServerCmd_RoomVarUpdate(List<string> changedKeys) { }
	public virtual void OnServerCmd_MyHand(List<int[]> handList) { }
	public virtual void OnServerCmd_LastHand(int[] lastCard) { }
	public virtual void OnServerCmd_NoticeBettingTurn(List<string> optionList, int nBettingSeat, long nRaiseMax) { }
	public virtual void OnServerCmd_NoticeBettingAction(int nBetterId, int nSeatNum, string strBetType, long nRaiseAmount, bool bAllIn) { }
	public virtual void OnServerCmd_NoticeBetDeadline(long betting_ends_in) { }
	public virtual void OnServerCmd_OpenHands(Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult) { }
	public virtual BQGamePlayer GetPlayerSeat(int seatidx) { return null; }
	public virtual void ShowChatBalloon(int userid, string strMsg) { }


	public virtual void OnServerCmd_SitDown(int userid) { }
	public virtual void OnServerCmd_SitUp(int userid) { }
	public virtual void SendToServer_SitDown(BQNetPlayer_Classic netpc) { }

	public virtual void OnServerCmd_UseTableItem(Xl_table_Item.Data data, int nSenderSeat, int nTargetSeat) { }
	public virtual void OnServerCmd_TipDealer(int nSeat) { }


	public virtual bool IsOwnerSpectator()
	{
		return false;
	}

	public virtual void OnNextSeq()
	{

	}
	#endregion


	/// <summary>
	/// Serializable, so arrays of it, such as the classic mode's testPlayers, can be edited in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class SinglePlayerInfo
	{
		public string nick;
		public int id;
		public int seatidx;
		public long chip;
		public bool bOwner;
	}
}
