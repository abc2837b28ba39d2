/*
 * Drives one seat's display in the classic tutorial table. It keeps the seat's player info and the
 * up to four bones it holds in ownBones, and mirrors them onto four BQBones graphics that move
 * between closed and open arrangement slots. Game-mode calls walk through dealing (TakeBone,
 * DealThreeBone*, HaveTaken*), betting (SC_PlayerBettingStart, then an SC_Player* action that ends
 * in PlayerBettingEnd) and showdown (SC_OpenCards or OpenHands, then OpenCard and
 * RefreshOpenCard). A null tutPlayerInfo marks a vacant seat, and EmptyPlayer, Reset and
 * InitToPlay check it to choose between clearing the seat and folding the player. Pair values are
 * the sum of two units pip counts mod 10, and the best pair is moved to the front.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class BQTutoPlayer_Classic : BQGamePlayer 
{
	/// <summary>
	/// Shown only while the seat is vacant; inPlay is its opposite and is shown while a player sits
	/// here.
	/// </summary>
	public RectTransform emptyPlayer;
	public RectTransform closeCardGroup;
	public RectTransform openCardGroup;

	/// <summary>
	/// Index i of this array draws ownBones[i] and sits in closeArranges[i] or openArranges[i], so
	/// the four arrays must stay the same length.
	/// </summary>
	public BQBones[] grahpicbones = new BQBones[4];
	public RectTransform[] closeArranges = new RectTransform[4];
	public RectTransform[] openArranges = new RectTransform[4];

	public Image firstPipCount;
	public Image secondPipCount;
	public Image timeLimitGauge;
	public Image dim_die;
	public BQHiddenBoneMask hiddenBoneMask;

	public RectTransform inPlay;
	public Image portraitImg;
	public RectTransform dealerMarkPos;
	public BQPotStacker potStacker;
	public BQMadeEffect specialEffect;
	public BQChatBalloon chatBalloon;
	public Image profileLine;
	public BQStatusBalloon statusballoon;

	/// <summary>
	/// Entries can be null placeholders for bones whose faces are not yet known, as added by
	/// HaveTakenThreeBones and HaveTakenLastBone.
	/// </summary>
	public List<BQBoneDeck.Bone> ownBones = new List<BQBoneDeck.Bone>();
	/// <summary>
	/// Candidate bone orders built once by RecursiveArrange, and curSelectBonecomb is the one
	/// currently applied; Reset clears both so the next hand builds a new list.
	/// </summary>
	protected List<BQBoneDeck.Bone[]> enableBonecomb = new List<BQBoneDeck.Bone[]>();
	protected int curSelectBonecomb = 0;

	protected Dictionary<int, BQBoneDeck.Bone> serverBonesArray = new Dictionary<int, BQBoneDeck.Bone>();

	[HideInInspector]
	public TutoUserInfo tutPlayerInfo;
	/// <summary>
	/// Kept so that PlayerBettingEnd and SC_PlayerDie can stop the turn timer early.
	/// </summary>
	protected Coroutine bettingCrtn = null;
	protected long myRaiseGold = 0;
	protected long roundRaiseGold = 0;
	protected long curRaisePot = 0;
	public long curraisepot{get{return curRaisePot;}}
	[HideInInspector]
	public sUserSeat seatInfo;
	[HideInInspector]
	public long userPot = 0;

	// Profile Info
	public FriendInfo profileinfo;  // 프로필 팝업에 표시될 간략한 정보
	public PlayRecordInfo recordinfo; // count 에 대한 정보
	RectTransform portraitRect = null;

	protected long totalRoundPot = 0;
	public long totalroundpot{get{return totalRoundPot;}}
	public override void Awake()
	{
		base.Awake();
		// Cached before InitToPlay because SpinPortrait rotates this rect every frame.
		portraitRect = portraitImg.gameObject.GetComponent<RectTransform>();

		InitToPlay();
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// With a player still seated this only folds them through SC_PlayerDie; the seat is drawn as
	/// vacant only once tutPlayerInfo is null.
	/// </summary>
	public void EmptyPlayer()
	{
		if (tutPlayerInfo != null) {
			SC_PlayerDie();
			return;
		}
		ClearOwnBones();
		
		tutPlayerInfo = null;
		emptyPlayer.gameObject.SetActive(true);
		inPlay.gameObject.SetActive(false);
		openCardGroup.gameObject.SetActive(false);
		closeCardGroup.gameObject.SetActive(false);
		dim_die.gameObject.SetActive(false);
		portraitImg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
		nick_txt.text = string.Empty;
		chip_txt.text = string.Empty;
		firstPipCount.enabled = false;
		secondPipCount.enabled = false;
		statusballoon.Active(false);
		// Marking the vacant seat as folded makes TakeBone ignore any bone dealt to it.
		bFold = true;
	}

	protected void ClearOwnBones()
	{
		ownBones.Clear();
	}

	public override void SetInfo(TutoUserInfo player)
	{
		base.SetInfo(player);

		// Assigned before the branch so that, for a null player, EmptyPlayer sees the seat as
		// vacant and clears it instead of folding.
		tutPlayerInfo = player;
		if(player != null) 
		{
			ClearOwnBones();
			//***-----------------------------------
			// 해당 위치에 유저가 존재
			//------------------------------------
			emptyPlayer.gameObject.SetActive(false);
			inPlay.gameObject.SetActive(true);
			openCardGroup.gameObject.SetActive(false);
			closeCardGroup.gameObject.SetActive(true);

			nick_txt.text = player.nick;
			lv_txt.text = "Lv." + player.lv.ToString();

			BQUtil.AdjustLimitText(nick_txt);
			// Clearing the fold flag lets TakeBone accept bones for this player again.
			bFold = false;
			
			profileLine.sprite =  BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

			portraitImg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

			UpdatePlayerGold(tutPlayerInfo.chip);
		}
		else {
			//***-----------------------------------
			// 해당 위치에 유저가 없는
			//------------------------------------
			EmptyPlayer();
		}
	}

	public override void SetSeatInfo(sUserSeat seatinfo)
	{
		base.SetSeatInfo(seatinfo);

		seatInfo = seatinfo;
	}

	public virtual long GetRemainBuyinChip()
	{
		// Needs an occupied seat, since it reads straight from tutPlayerInfo.
		return tutPlayerInfo.chip;
	}

	public override void TakePrize(long prize)
	{
		base.TakePrize(prize);

		if(tutPlayerInfo != null) {
			// Clears the gold lock that SC_OpenCards and OpenHands set, so the chip count can show
			// the prize.
			bLockUpdateGold = false;
			UpdatePlayerGold(tutPlayerInfo.chip);
		}
	}

	public virtual void SC_StandBy(int dealerId)
	{
		// Every graphic is pulled back onto this seat's own rect and hidden before Reset starts a
		// new hand.
		foreach(BQBones bone in grahpicbones)
		{
			bone.AttachTo(rectTrans);
			bone.gameObject.SetActive(false);
		}
		Reset();
		
		dim_die.gameObject.SetActive (false);

		bLockUpdateGold = false;
	}

	public override void Blind(long gold)
	{
		base.Blind(gold);
		// The blind counts toward this round's total and is taken from the local chip count at
		// once.
		totalRoundPot += gold;

		potStacker.gameObject.SetActive(true);
		potStacker.SetPot(gold);

		tutPlayerInfo.chip-= gold;
		UpdatePlayerGold(tutPlayerInfo.chip);
	}

	public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
	{
		// The bone count so far is the slot for the next bone; a fifth bone or any bone for a
		// folded seat is dropped.
		if (bFold || ownBones.Count == 4)
			return;

		grahpicbones[ownBones.Count].gameObject.SetActive(true);

		// A hidden or null bone is drawn face down in the closed slot; the last argument tells the
		// graphic whether this seat is the local player.
		if (bHidden || bone == null) // 비공개 패 일 때 
		{
			grahpicbones[ownBones.Count].SetBone(-1, -1);
			grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, closeArranges[ownBones.Count], ownBones.Count == 3, tutPlayerInfo.IsItMe));
		}
		else // 공개 패일 때
		{
			if(tutPlayerInfo != null && tutPlayerInfo.IsItMe)
			{
				// For the local player the fourth bone (slot 3) still goes out face down, while
				// the first three show their pips.
				if (ownBones.Count == 3)
					grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(-1, -1, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, false));
				else
					grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(bone.uppip, bone.downpip, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, true));
			}
			else
			{
				// Other players' open bones are drawn face down as well, only moved to the open
				// slots.
				grahpicbones[ownBones.Count].SetBone(-1, -1);
				grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, openArranges[ownBones.Count], ownBones.Count == 3, false));
			}
		}

		// Added only after the animation starts, so ownBones.Count above still names this bone's
		// slot; for example, with two bones held the new one uses slot 2.
		ownBones.Add(bone);
	}

	public virtual void DealThreeBoneStart()
	{
		serverBonesArray.Clear();
	}

	public virtual void DealThreeBoneFinish()
	{
		if(tutPlayerInfo == null) {
			return;
		}
		
		for (int i = 0; i < 3; i++)
		{
			// Only graphics that are already visible are spread, so seats dealt fewer bones skip
			// the missing ones.
			if(grahpicbones[i].gameObject.activeInHierarchy) grahpicbones[i].StartCoroutine(grahpicbones[i].SpreadCloseCard());
		}
		if (tutPlayerInfo != null && tutPlayerInfo.IsItMe) ArrangeToLeftTopOrder();
	}

	public virtual void HaveTakenThreeBones()
	{
		// Rebuilds a seat that already holds three unknown bones: three null placeholders face
		// down in the closed slots.
		ownBones.Clear();
		for (int i = 0; i < 3; i++)
		{
			grahpicbones[i].gameObject.SetActive(true);
			grahpicbones[i].SetBone(-1, -1);
			grahpicbones[i].AttachTo(closeArranges[i]);
			ownBones.Add(null);
		}
	}

	public virtual void HaveTakenLastBone()
	{
		// Adds the fourth unknown bone in slot 3, so it assumes HaveTakenThreeBones has run first.
		grahpicbones[3].gameObject.SetActive(true);
		grahpicbones[3].SetBone(-1, -1);
		grahpicbones[3].AttachTo(closeArranges[3]);
		ownBones.Add(null);
	}

	public virtual void DealLastBoneStart()
	{

	}

	public virtual void DealLastBoneFinish()
	{

	}

	public override void HiddenMaskOpened()
	{
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card");

		// Once the hidden mask is lifted, the hand is re-sorted so the best pair sits first.
		ArrangeToLeftTopOrder();
	}

	/// <summary>
	/// 본인 카드 좌상정렬
	/// 1. 본인 카드의 합 중에 끗 수가 가장 높은 아이를 찾는다
	/// 2. 그 카드를 좌상으로 옮긴다
	/// </summary>
	public void ArrangeToLeftTopOrder()
	{
		if (ownBones == null || ownBones.Count == 0)
			return;

		// Every pair i<j is tried, and a pair replaces the current best only when its value is
		// strictly higher, so ties keep the earlier pair. For units 3, 8 and 6 the pairs give 1, 9
		// and 4, so bones 0 and 2 win and the order becomes 0, 2, 1. If every pair is worth 0, the
		// defaults 0 and 1 stay and the order does not change.
		int TopPipSum = 0;
		int TopIndex1 = 0;
		int TopIndex2 = 1;
		int curPipSum = 0;
		for (int i = 0; i < ownBones.Count - 1; i++)
		{
			for (int j = i + 1; j < ownBones.Count; j++)
			{
				curPipSum = (ownBones[i].unitsPipCount + ownBones[j].unitsPipCount) % 10;
				if (TopPipSum < curPipSum)
				{
					TopIndex1 = i;
					TopIndex2 = j;
					TopPipSum = curPipSum;
				}
			}
		}

		// A snapshot is taken so the list can be rebuilt as the best pair followed by the other
		// bones in their old order.
		BQBoneDeck.Bone[] topBones = ownBones.ToArray();
		ownBones.Clear();
		ownBones.Add(topBones[TopIndex1]);
		ownBones.Add(topBones[TopIndex2]);
		for (int i = 0; i < topBones.Length; i++)
		{
			if (i != TopIndex1 && i != TopIndex2)
				ownBones.Add(topBones[i]);
		}

		RefreshOpenCard();
	}

	public void RefreshOpenCard()
	{
		for (int i = 0; i < ownBones.Count; i++)
		{
			// Each graphic takes the face of the bone at the same index, so this must follow any
			// change to ownBones' order.
			grahpicbones[i].SetBone(ownBones[i].uppip, ownBones[i].downpip);
		}

		// With two bones or fewer no pip total is shown; with three or more the first pair is
		// shown, and with four the second pair too. For units 7 and 5 the sprite shown is for 2.
		if (ownBones.Count > 2)
		{
			int pipcount = (ownBones[0].unitsPipCount + ownBones[1].unitsPipCount) % 10;
			firstPipCount.enabled = true;
			firstPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(pipcount);

			if (ownBones.Count == 4)
			{
				int pipcount2 = (ownBones[2].unitsPipCount + ownBones[3].unitsPipCount) % 10;
				secondPipCount.enabled = true;
				secondPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(pipcount2);
			}
		}
	}

	public virtual void ChangeOpenBoneArray()
	{

	}

	public void RecursiveArrange()
	{
		// On the first call this lists every order that leads with a pair i<j and then the other
		// bones in index order. With four bones it keeps only orders whose front pair is worth at
		// least as much as the back pair, and with three it keeps all three. Later calls reuse the
		// list until Reset clears it.
		List<BQBoneDeck.Bone> comboBone = new List<BQBoneDeck.Bone>();

		if (enableBonecomb.Count == 0)
		{
			for (int i = 0; i < ownBones.Count - 1; i++)
			{
				for (int j = i + 1; j < ownBones.Count; j++)
				{
					comboBone.Clear();
					comboBone.Add(ownBones[i]);
					comboBone.Add(ownBones[j]);

					for (int k = 0; k < ownBones.Count; k++)
					{
						if (k != i && k != j)
							comboBone.Add(ownBones[k]);
					}


					if ((ownBones.Count == 4 && ((comboBone[0].unitsPipCount + comboBone[1].unitsPipCount) % 10 >= (comboBone[2].unitsPipCount + comboBone[3].unitsPipCount) % 10)) || ownBones.Count == 3)
					{
						BQBoneDeck.Bone[] CombArray = new BQBoneDeck.Bone[ownBones.Count];
						for (int x = 0; x < CombArray.Length; x++) CombArray[x] = comboBone[x];
						enableBonecomb.Add(CombArray);
					}
				}
			}
		}


		// An empty list here means fewer than two bones were held, so there is nothing to cycle.
		if (enableBonecomb.Count == 0) return;
		
		// The index moves forward before use, so the first call applies entry 1 (or wraps to 0
		// when only one exists), and each later call moves one step and wraps.
		curSelectBonecomb++;
		if (curSelectBonecomb >= enableBonecomb.Count)
		{
			curSelectBonecomb = 0;
		}

		// Guards against a hand that changed size after the list was built.
		if (enableBonecomb[curSelectBonecomb].Length != ownBones.Count)
		{
			return;
		}

		int boneCnt = ownBones.Count;
		// Only ownBones is reordered here; the graphics change when RefreshOpenCard runs.
		ownBones.Clear();
		for (int i = 0; i < boneCnt; i++)
		{
			ownBones.Add(enableBonecomb[curSelectBonecomb][i]);
		}
	}

	public void SortFourBones()
	{
	}

	public override void TakeHideBone()
	{
		base.TakeHideBone();
	}

	public virtual void OnClickOpenCard()
	{

	}

	public virtual void TakeResult()
	{

	}

	#region Betting
	public override void SC_PlayerBettingStart(long prev_raise)
	{
		base.SC_PlayerBettingStart(prev_raise);

		roundRaiseGold = prev_raise;
		// Turn length comes from the room's raise_dur, or 8 seconds when no room info is loaded.
		float dur = BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null ? BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur : 8;

		bettingCrtn = StartCoroutine(PlayerBettingCrtn(dur, prev_raise));
	}

	public virtual void OtherPlayerBettingEnd(int betterid, int nextplayerid, string strBetType, long raiseGold)
	{
		
	}
	
	public virtual void OtherPlayerBettingStart(int betterid, long raiseGold)
	{
		
	}

	public virtual bool ManageBettingReservation(BQGlobal.eReserveBetType reserve, long raiseGold)
	{
		return false;
	}

	IEnumerator PlayerBettingCrtn(float dur, long prev_gold)
	{
		float elapse = 0;
		// The gauge drains from 1 to 0 over dur; with dur 8 it shows 0.5 after 4 seconds.
		timeLimitGauge.fillAmount = 1;
		timeLimitGauge.gameObject.SetActive(true);

		StartCoroutine(SpinPortrait());

		// The warning sound is set for 3 seconds before the end, and only when the turn lasts more
		// than 3 seconds; for 8 seconds it plays at 5.
		if (dur - 3 > 0)
		{
			Invoke("PlayTimeLimitAlarm", dur - 3);
		}

		while(elapse < dur) 
		{
			timeLimitGauge.fillAmount = 1-(elapse/dur);
			elapse += Time.deltaTime;
			yield return null;
		}

		timeLimitGauge.gameObject.SetActive(false);
	}

	/// <summary>
	/// 포트레이트 3d 회전
	/// </summary>
	IEnumerator SpinPortrait()
	{
		Color newcol = Color.white;
		Vector3 newrot = Vector3.zero;
		float speed = 400;
		while (newrot.y < 89)
		{
			newrot.y += Time.deltaTime * speed;
			newcol = Color.white * (1 - (newrot.y / 89));
			newcol.a = 1;
			portraitImg.color = newcol;
			portraitRect.localEulerAngles = newrot;
			yield return null;
		}

		newrot.y = -90;
		portraitRect.localEulerAngles = newrot;
		while (newrot.y < -1)
		{
			newrot.y += Time.deltaTime * speed;
			newcol = Color.white * (1 - (newrot.y / -90));
			newcol.a = 1;
			portraitImg.color = newcol;
			portraitRect.localEulerAngles = newrot;
			yield return null;
		}

		newrot.y = 0;
		portraitRect.localEulerAngles = newrot;
		portraitImg.color = Color.white;

		yield return null;
	}

	void PlayTimeLimitAlarm()
	{
		BQSingleton<BQSoundManager>.Instance.PlaySfx("alarm_3sec");
	}


	public override void PlayerBettingEnd()
	{
		base.PlayerBettingEnd();

		timeLimitGauge.gameObject.SetActive(false);
		// The pending warning is cancelled so it cannot sound after the turn has ended.
		CancelInvoke("PlayTimeLimitAlarm");
		StartCoroutine(ShowBettingStateCrtn());

		// Stopping the timer coroutine does not stop SpinPortrait, which was started on its own.
		BQUtil.StopCrtn(this, bettingCrtn);
	}

	IEnumerator ShowBettingStateCrtn()
	{
		string stateStr = string.Empty;

		// Shows whatever lastBettingType the calling action set just before PlayerBettingEnd.
		statusballoon.UpdateBettingStatus(lastBettingType);

		yield return null;
	}

	public override void SC_PlayerRaise(long gold, bool bBet = false)
	{
		base.SC_PlayerRaise(gold, bBet);

		// Each action sets lastBettingType before calling PlayerBettingEnd, because that call
		// shows the label at once.
		if (bBet)
			lastBettingType = "BET";
		else
			lastBettingType = "RAISE";

		potStacker.gameObject.SetActive(true);
		potStacker.SetPot(gold);

		PlayerBettingEnd();
	}

	public override void SC_PlayerAllIn()
	{
		base.SC_PlayerAllIn();
		lastBettingType = "ALLIN";

		potStacker.gameObject.SetActive(true);
		// An all-in stakes the whole remaining chip count.
		potStacker.SetPot(tutPlayerInfo.chip);

		PlayerBettingEnd();
	}

	public override void SC_PlayerCall(long gold)
	{
		base.SC_PlayerCall(gold);
		lastBettingType = "CALL";

		potStacker.gameObject.SetActive(true);
		potStacker.SetPot(gold);

		PlayerBettingEnd();
	}

	public override void SC_PlayerCheck()
	{
		base.SC_PlayerCheck();
		lastBettingType = "CHECK";

		PlayerBettingEnd();
	}

	public override void SC_PlayerDie()
	{
		base.SC_PlayerDie();
		BQUtil.StopCrtn(this, bettingCrtn);
		// Other players' open cards are hidden on fold, while the local player keeps seeing their
		// own.
		if(tutPlayerInfo != null && !tutPlayerInfo.IsItMe) 
			openCardGroup.gameObject.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		dim_die.gameObject.SetActive(true);
		for (int i = 0; i < grahpicbones.Length; i++)
		{
			if (grahpicbones[i].gameObject.activeInHierarchy)
			{
				// Visible graphics fade one after another, each starting 0.1 seconds after the one
				// before it by index.
				grahpicbones[i].StartCoroutine(grahpicbones[i].FadeoutCrtn(i * 0.1f));
			}
		}

		lastBettingType = "FOLD";
		PlayerBettingEnd();
	}

	public void RefreshGold_Pot()
	{
		if(tutPlayerInfo == null) return;

	}

	public override void PlayerRaiseTurnOver()
	{
		base.PlayerRaiseTurnOver();

		// 턴 종료 시에도 베팅 상태가 폴드인 유저는 표시 유지
		if(!bFold) 
		{
			// Folded players keep their FOLD label after the turn; everyone else's label is
			// cleared.
			lastBettingType = string.Empty;
		}
	}

	/// <summary>
	/// 해당 플레이어의 베팅 팟이 모두 걷기이 됨
	/// </summary>
	public override void PlayerGatherChipOver()
	{
		base.PlayerGatherChipOver();
		// The bet in front of this seat has been collected, so the stacker is hidden and its
		// amount zeroed.
		curRaisePot = 0;
		potStacker.gameObject.SetActive(false);
	}
	#endregion

	public override void OpenCard()
	{
		base.OpenCard();

		openCardGroup.gameObject.SetActive(true);
		RefreshOpenCard();

		for (int i = 0; i < ownBones.Count; i++)
		{
			// Every held bone animates from its closed slot to its open slot after its face has
			// been written.
			grahpicbones[i].StartCoroutine(grahpicbones[i].DealingCrtn(closeArranges[i], openArranges[i], true, false));
			
		}
	}

	// 게임 종료 시 패 공개
	public override void SC_OpenCards(List<int[]> opens, int[] score)
	{
		base.SC_OpenCards(opens, score);
		ownBones.Clear();
		
		for (int i = 0; i < opens.Count; i++)
		{
			// Each open entry is passed to GetBone as element 1, then element 0.
			ownBones.Add(BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]));
		}

		OpenCard();

		ResultEffect(score);
		statusballoon.Active(false);
		// Sets the gold lock once the hand is shown; TakePrize clears it again.
		bLockUpdateGold = true;
	}

	public void OpenHands(BQTutoMode_Classic.sTutorialplayerbone[] opens, int[] score)
	{
		ownBones.Clear();
		for (int i = 0; i < opens.Length; i++)
		{
			ownBones.Add(BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i].uppip, opens[i].downpip));
		}

		OpenCard();
		// A null score shows the hand without a result effect.
		if (score != null)
		{
			ResultEffect(score);
		}
		statusballoon.Active(false);
		bLockUpdateGold = true;
	}

	public virtual void InitToPlay() // 게임 진입 시 초기화
	{
		// Coroutines stop and tutPlayerInfo is nulled before the seat is emptied, so that
		// EmptyPlayer clears the seat rather than only folding it.
		StopAllCoroutines();

		tutPlayerInfo = null;
		EmptyPlayer();
		// All four graphics are hidden and returned to this seat's rect, and every pot counter is
		// zeroed.
		foreach (BQBones bone in grahpicbones)
		{
			bone.gameObject.SetActive(false);
			bone.transform.SetParent(rectTrans);
		}
		ownBones.Clear();
		closeCardGroup.gameObject.SetActive(true);
		potStacker.gameObject.SetActive(false);
		dim_die.gameObject.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		firstPipCount.enabled = false;
		secondPipCount.enabled = false;
		totalRoundPot = 0;
		curRaisePot = 0;
		
		myRaiseGold = 0;
		roundRaiseGold = 0;

		if(specialEffect != null) specialEffect.gameObject.SetActive(false);

		// UI 초기화
		nick_txt.text = string.Empty;
		chip_txt.text = string.Empty;
		statusballoon.Active(false);
	}

	public virtual void Reset()
	{
		// Only coroutines started on this component stop; those running on the bone graphics or
		// the pot stacker carry on.
		StopAllCoroutines();

		// An occupied seat is cleared for a new hand and unfolded; a vacant one goes through
		// EmptyPlayer.
		if(tutPlayerInfo != null) 
		{
			emptyPlayer.gameObject.SetActive(false);
			inPlay.gameObject.SetActive(true);
			ClearOwnBones();
			openCardGroup.gameObject.SetActive(false);
			closeCardGroup.gameObject.SetActive(true);

			potStacker.gameObject.SetActive(false);
			if(specialEffect != null) specialEffect.gameObject.SetActive(false);
			totalRoundPot = 0;
			curRaisePot = 0;
			
			myRaiseGold = 0;
			roundRaiseGold = 0;
			firstPipCount.enabled = false;
			secondPipCount.enabled = false;
			bFold = false;

			//***------------------------------------------
			// Arrange 관련 목록 초기화
			//------------------------------------------
			enableBonecomb.Clear();
			curSelectBonecomb = 0;
		}
		else {
			EmptyPlayer();
		}
		timeLimitGauge.gameObject.SetActive(false);
		winnerEffect.SetActive(false);
		statusballoon.Active(false);
	}

	bool CanRaise()
	{
		return remainRaise > 0;
	}

	// 본인 컨트롤 패널 베팅 콜 칩 갱신
	public virtual void UpdateGold_Pot(long gold, long pot)
	{
		UpdatePlayerGold(gold);
		UpdatePot(pot);
	}

	// 베팅 팟 갱신
	public virtual void UpdatePot(long pot)
	{
		// A zero or negative pot leaves the stacker and curRaisePot unchanged.
		if(pot > 0) 
		{
			potStacker.gameObject.SetActive(true);
			potStacker.StartCoroutine(potStacker.SetPotCrtn(pot));
			curRaisePot = pot;
		}
	}

	public override bool IsAlive()
	{
		return tutPlayerInfo != null;
	}

	public void SetState_FirstBet(long pot)
	{
		closeCardGroup.gameObject.SetActive(true);
		openCardGroup.gameObject.SetActive(false);
		// Runs to Length - 1, so it restores only the first three closed, face-down bones.
		for (int i = 0; i < closeArranges.Length - 1; i++)
		{
			grahpicbones[i].SetBone(-1, -1);
			grahpicbones[i].AttachTo(closeArranges[i]);
		}
	}

	public void SetState_LastBet(long pot)
	{
		closeCardGroup.gameObject.SetActive(true);
		openCardGroup.gameObject.SetActive(false);
		for (int i = 0; i < closeArranges.Length; i++)
		{
			grahpicbones[i].SetBone(-1, -1);
			grahpicbones[i].AttachTo(closeArranges[i]);
		}
	}

	public void SetState_OpenCards(List<int[]> opens, long pot)
	{
		closeCardGroup.gameObject.SetActive(false);
		openCardGroup.gameObject.SetActive(true);
		// Needs at least as many opens entries as open slots; faces are read as element 1, then
		// element 0, as in SC_OpenCards.
		for (int i = 0; i < openArranges.Length; i++)
		{
			grahpicbones[i].SetBone(opens[i][1], opens[i][0]);
			grahpicbones[i].AttachTo(openArranges[i]);
		}
	}

	public Vector3 GetDealerMarkPos()
	{
		return dealerMarkPos.position;
	}

	public void OnBtn()
	{
		if (tutPlayerInfo != null)
		{
			UIOtherUserInfoPop.active.ActivePop();
			UIOtherUserInfoPop.active.SetInfo(profileinfo, recordinfo);
		}
	}

	public Vector3 GetHighlightPos()
	{
		return potStacker.rt.position;
	}

	public bool HasPot()
	{
		return potStacker.gameObject.activeInHierarchy;
	}

	public override void ResultEffect(int[] score)
	{
		base.ResultEffect(score);
		if(specialEffect == null) return;
		eChance effectType = eChance.NONE;
		// Two 9s give the DOUBLE effect. Otherwise score[0] alone is matched against the eRule
		// values, and any other value shows nothing; score[1] is read only when score[0] is 9.
		if (score[0] == 9
			&& score[1] == 9)
		{
			effectType = eChance.DOUBLE;
		}
		else
		{
			switch (score[0])
			{
				case (int)eRule.HIGH_CARDS:
					effectType = eChance.HIGH_CARDS;
					break;
				case (int)eRule.LOW_CARDS:
					effectType = eChance.LOW_CARDS;
					break;
				case (int)eRule.TWINS:
					effectType = eChance.TWINS;
					break;
				case (int)eRule.SIXDEVIL:
					effectType = eChance.SIXDEVIL;
					break;
			}
		}

		if(effectType == eChance.NONE) return;
		specialEffect.Active(effectType);
	}

	public void ShowChatBalloon(string strMsg)
	{
		chatBalloon.Show(strMsg);
	}

	public virtual void BeginArrangeBones()
	{
		statusballoon.UpdateSubmitStatus(false);
	}

	public virtual void SC_ConfirmHandsOrder()
	{
		statusballoon.UpdateSubmitStatus(true);
	}

	public virtual bool HaveConfirmArrange()
	{
		return statusballoon.HaveDone();
	}

	public virtual void OnInviteFriend()
	{
		// Spectators cannot open the invite panel.
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator == false) UIHudView.active.uiInvitePlayerPan.Show();
	}

	public virtual void OnSitdown()
	{
	}

	public void OnGiftBtn()
	{
	}
}
