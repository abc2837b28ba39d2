/*
 * Shows one seat at the classic table: the up to four bones dealt to the player, the best pairing
 * by the last digit of pip sums, and the chips bet in the current raise round. Dealing goes
 * through TakeBone, which fills bones and ownBones at the same index, then DealThreeBoneFinish,
 * DealLastBoneFinish and finally OpenCard. SC_PlayerBettingStart starts a timed turn that folds on
 * timeout. CS_ methods send the choice to BQGameMode.active, and SC_ methods apply the result and
 * close the turn through PlayerBettingEnd. InitToPlay resets views and pot counters on Awake and
 * after RoundOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQGamePlayer_Classic : BQGamePlayer
{
	public RectTransform          emptyPlayer;
	/// <summary>
	/// Bone views in deal order; TakeBone picks the slot by ownBones.Count, so slot i shows the
	/// i-th bone dealt.
	/// </summary>
	public BQBones[]              bones = new BQBones[4];

	public RectTransform          closeCardGroup;
	public RectTransform[]        closeArranges = new RectTransform[4];                     // 뒤집혀진 패들의 위치 확장성위해 배열을 선언함.
	public RectTransform          openCardGroup;
	public RectTransform[]        openArranges = new RectTransform[4];                    // 오픈된 패들의 위치 확장성위해 배열을 선언함.

	/// <summary>
	/// Bone data in the order the views show it. CalcPipCount and ChangeOpenBoneArray reorder it,
	/// and RefreshOpenCard redraws bones to match. It can hold null, because TakeBone adds the bone
	/// even for a hidden deal.
	/// </summary>
	public List<BQBoneDeck.Bone>  ownBones = new List<BQBoneDeck.Bone>();

	public RectTransform          personalPot;
	public Text                   personalPotTxt;

	public Text                   firstPipCount;
	public Text                   secondPipCount;

	public Image                  timeLimitGauge;

	public Image                  dim_die;

	public BQChip                 personalPotChip;

	public BQHiddenBoneMask       hiddenBoneMask;

	protected BQGameMode.SinglePlayerInfo singlePlayerInfo;
	protected Coroutine           bettingCrtn = null;

	/// <summary>
	/// Random raise amount picked by CS_Raise.
	/// </summary>
	protected long                myRaiseGold = 0;
	/// <summary>
	/// Amount given at turn start; CS_Call sends it as the call, and CS_Raise adds it to the raise.
	/// </summary>
	protected long                roundRaiseGold = 0;

	/// <summary>
	/// Chips this player put in during the current raise round, shown in personalPot and deducted
	/// in PlayerRaiseTurnOver.
	/// </summary>
	protected long                curRaisePot = 0;
	/// <summary>
	/// Chips put in over the whole round, blind included.
	/// </summary>
	protected long                totalRoundPot = 0;

    public long                   curraisepot { get { return curRaisePot; } }
    public long                   totalroundpot { get { return  totalRoundPot; } }

	public override void Awake()
	{
		base.Awake();
		InitToPlay();
	}

	public override void Start()
	{
		base.Start();
	}

	private void ClearOwnBones()
	{
		ownBones.Clear();
	}

	public override void SetInfo(BQGameMode.SinglePlayerInfo player)
	{
		base.SetInfo(player);
		emptyPlayer.gameObject.SetActive(false);
		ClearOwnBones();
		// The owner sees the open group and other players see the closed one.
		openCardGroup.gameObject.SetActive(player.bOwner);
		closeCardGroup.gameObject.SetActive(!player.bOwner);
		singlePlayerInfo = player;
	}

	public override void Blind(long gold)
	{
		base.Blind(gold);
		singlePlayerInfo.chip -= gold;
		totalRoundPot += gold;
	}

	public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
	{
		base.TakeBone(bone, bHidden);
		// The count is read before the Add at the end, so it is this bone's index, 0 for the
		// first.
		bones[ownBones.Count].gameObject.SetActive(true);
		
		if (!bHidden && bone != null)
		{
			// The fourth bone, index 3, is laid face down even on an open deal; DealLastBoneFinish
			// shows it to the owner later.
			if (ownBones.Count == 3)
				bones[ownBones.Count].SetBone(-1, -1);
			else
				bones[ownBones.Count].SetBone(bone.uppip, bone.downpip);

			// Flies the bone from the deal start to its slot; the last flag marks the fourth bone.
			bones[ownBones.Count].StartCoroutine(bones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, openArranges[ownBones.Count], ownBones.Count == 3));
		}
		else
		{
			bones[ownBones.Count].SetBone(-1, -1);
			bones[ownBones.Count].StartCoroutine(bones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, closeArranges[ownBones.Count], ownBones.Count == 3));
		}

		ownBones.Add(bone);
	}

	public virtual void DealThreeBoneFinish()
	{
		// Only the first three slots are spread, after the third TakeBone.
		for (int i = 0; i < 3;++i)
			bones[i].StartCoroutine(bones[i].SpreadCloseCard());

		// Pip sums are shown only to the owner, whose bone values are known.
		if (singlePlayerInfo != null && singlePlayerInfo.bOwner)
            CalcPipCount();
	}

    public void DealLastBoneFinish()
    {
        if (singlePlayerInfo.bOwner == true && bFold == false)
        {
            hiddenBoneMask.gameObject.SetActive(true);
            // Draws the real fourth bone under the hidden mask, which the owner then drags or
            // clicks away.
            bones[3].SetBone(ownBones[3].uppip, ownBones[3].downpip);
        }
    }

    /// <summary>
    /// Moves the pair with the highest last pip digit to the front and keeps the rest in their old
    /// order. Totals 7, 5, 4 give pair digits 2, 1 and 9, so indices 1 and 2 win and the order
    /// becomes 5, 4, 7. Only a strictly greater digit replaces the pick, so ties keep the first
    /// pair, and if every pair ends in 0 then indices 0 and 1 stay.
    /// </summary>
    public void CalcPipCount()
	{
		int OptimalDigit = 0;
		int willChangeIndex = 0;
		int secondIndex = 1;
		int pairDigit = 0;

		for (int i = 0; i < ownBones.Count - 1;++i)
        {
			for (int j = i + 1; j < ownBones.Count; j++)
            {
				pairDigit = (ownBones[i].totalPipsCount + ownBones[j].totalPipsCount) % 10;
				if (OptimalDigit < pairDigit)
				{
					willChangeIndex = i;
					secondIndex = j;
					OptimalDigit = pairDigit;
				}
			}
        }

		// Copies the list first because it is rebuilt in place.
		BQBoneDeck.Bone[] tempBones = ownBones.ToArray();
		ownBones.Clear();
		ownBones.Add(tempBones[willChangeIndex]);
		ownBones.Add(tempBones[secondIndex]);

		for (int i = 0; i < tempBones.Length; i++)
        {
			if (i != willChangeIndex && i != secondIndex)
				ownBones.Add(tempBones[i]);
        }

        RefreshOpenCard();
	}

    public void RefreshOpenCard()
    {
        //손패 위치 변경하기
        for (int i = 0; i < ownBones.Count; ++i)
        {
            bones[i].SetBone(ownBones[i].uppip, ownBones[i].downpip);
        }

        // Sums appear once three bones are held; the second sum needs four. A last digit of 9 is
        // drawn in red, for example totals 6 and 3.
        if (ownBones.Count > 2)
        {
            int oneTwoBoneSum = (ownBones[0].totalPipsCount + ownBones[1].totalPipsCount) % 10;
            firstPipCount.enabled = true;
            firstPipCount.color = oneTwoBoneSum == 9 ? Color.red : Color.white;
            firstPipCount.text = oneTwoBoneSum.ToString();

            if (ownBones.Count == 4)
            {
                int threeFourBoneSum = (ownBones[2].totalPipsCount + ownBones[3].totalPipsCount) % 10;
                secondPipCount.enabled = true;
                secondPipCount.color = threeFourBoneSum == 9 ? Color.red : Color.white;
                secondPipCount.text = threeFourBoneSum.ToString();
            }
        }
    }

    /// <summary>
    /// Rotates ownBones left by one, so A, B, C, D becomes B, C, D, A. Each click moves the next
    /// bone into the first pair.
    /// </summary>
    public void ChangeOpenBoneArray()
    {
        BQBoneDeck.Bone[] tempBones = ownBones.ToArray();

        ownBones.Clear();
        for (int i = 1; i < tempBones.Length; ++i)
            ownBones.Add(tempBones[i]);

        ownBones.Add(tempBones[0]);

        RefreshOpenCard();
    }

	public void SortFourBones()
	{
		
	}

	public override void TakeHideBone()
	{
		base.TakeHideBone();
	}

	public void OnClickOpenCard()
    {
        ChangeOpenBoneArray();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void SC_PlayerBettingStart(long prev_gold)
	{
		base.SC_PlayerBettingStart(prev_gold);
	    roundRaiseGold = prev_gold;
        // The countdown starts only when ManageBettingReservation returns false; an override
        // returning true skips it.
        if (ManageBettingReservation() == false)
        {
            bettingCrtn = StartCoroutine(PlayerBettingCrtn(10.0f, prev_gold));
        }
	}

	public virtual bool ManageBettingReservation() { return false; }

	/// <summary>
	/// Drains the gauge over dur seconds, then folds through CS_Die. With dur 10 the gauge is half
	/// full at 5 seconds and the alarm plays at 7; a dur of 3 or less plays no alarm.
	/// </summary>
	private IEnumerator PlayerBettingCrtn(float dur, long prev_gold)
	{
		float elapse = 0;
		timeLimitGauge.fillAmount = 1;
		timeLimitGauge.gameObject.SetActive(true);
		if(dur - 3 > 0)
			Invoke("PlayTimeLimitAlarm", dur - 3);
		while (elapse < dur)
		{
			timeLimitGauge.fillAmount = 1 - (elapse / dur);
			elapse += Time.deltaTime;
			yield return null;
		}
        CS_Die();
		timeLimitGauge.gameObject.SetActive(false);
    }

	private void PlayTimeLimitAlarm()
    {
        BQSingleton<BQSoundManager>.Instance.PlaySfx("alarm_3sec");
    }

	public override void PlayerBettingEnd()
    {
        base.PlayerBettingEnd();
		timeLimitGauge.gameObject.SetActive(false);
        // Cancels the pending alarm along with the countdown, so an early choice neither rings nor
        // folds later.
        CancelInvoke("PlayTimeLimitAlarm");
        StopCoroutine(bettingCrtn);
    }
    public override void CS_Die()
    {
        base.CS_Die();
        // A fold is reported with an amount of 0.
        BQGameMode.active.PlayerBettingEnd(singlePlayerInfo, "FOLD", 0);
    }

	public override void SC_PlayerDie()
	{
		base.SC_PlayerDie();
		StopCoroutine(bettingCrtn);
		openCardGroup.gameObject.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		dim_die.gameObject.SetActive(true);
		for (int i = 0; i < bones.Length; ++i)
        {
	        if (bones[i].gameObject.activeInHierarchy == true)
	        {
		        // Each shown bone starts fading 0.1 seconds after the one before it, so slot 3
		        // starts 0.3 seconds after slot 0.
		        bones[i].StartCoroutine(bones[i].FadeoutCrtn(i * 0.1f));
	        }
        }
        lastBettingType = "FOLD";
        PlayerBettingEnd();
    }

    public override void CS_Raise(long roundPotTotal)
    {
        base.CS_Raise(roundPotTotal);
        // With no raise left, nothing is sent and the countdown keeps running.
        if (remainRaise > 0)
        {
            StopCoroutine(bettingCrtn);
			// Random.Range with ints leaves out the upper bound, so this gives 10000 to 999999.
			myRaiseGold = Random.Range(10000, 1000000);

            BQGameMode.active.PlayerBettingEnd(singlePlayerInfo, "RAISE", myRaiseGold + roundRaiseGold);	// 레이즈 버튼누름을 받은 지점에서의 칩양 + 배팅금액
            remainRaise--;
        }

    }
    
    public override void SC_PlayerRaise(long gold, bool bBet = false)
    {
        base.SC_PlayerRaise(gold, bBet);
        UpdateTotalPlayerPot(gold);
        // Only the shown balance drops here; singlePlayerInfo.chip keeps its value until
        // PlayerRaiseTurnOver.
        UpdatePlayerGold(curRaisePot, false);   // 클 수가 없는 상황임
        PlayerBettingEnd();
	}

    public override void CS_Call()
    {
        base.CS_Call();
        StopCoroutine(bettingCrtn);
        BQGameMode.active.PlayerBettingEnd(singlePlayerInfo, "CALL", roundRaiseGold);
    }
    
    public override void SC_PlayerCall(long gold)
    {
        base.SC_PlayerCall(gold);
        UpdateTotalPlayerPot(gold);
        UpdatePlayerGold(curRaisePot, false);
        PlayerBettingEnd();
	}

    public override void CS_Check()
    {
        base.CS_Check();
        StopCoroutine(bettingCrtn);
        BQGameMode.active.PlayerBettingEnd(singlePlayerInfo, "CHECK", 0);
    }
    
    public override void SC_PlayerCheck()
    {
        base.SC_PlayerCheck();
        PlayerBettingEnd();
	}
	
    public override void PlayerRaiseTurnOver()
    {
		base.PlayerRaiseTurnOver();
        // Deducts this round's bets once the raise round closes, also from a player who bet and
        // then folded, since those chips are gathered too.
        singlePlayerInfo.chip -= curRaisePot;
        // A folded player keeps the FOLD label and the pot view.
        if (bFold == false)
        {
            lastBettingType = string.Empty;
			personalPot.gameObject.SetActive(false);
        }
    }

	public override void PlayerGatherChipOver()
	{
		base.PlayerGatherChipOver();
		// Because this zeroes curRaisePot, PlayerRaiseTurnOver has to run first for its deduction
		// to use this round's amount.
		curRaisePot = 0;
	}

	public override void OpenCard()
	{
		base.OpenCard();
		openCardGroup.gameObject.SetActive(true);
		// Sorting first lets each bone fly from its closed slot to its open slot already showing
		// the best pair.
		CalcPipCount();

		for (int i = 0; i < ownBones.Count; ++i)
		{
            bones[i].StartCoroutine(bones[i].DealingCrtn(closeArranges[i], openArranges[i], true));
		}

        if (hiddenBoneMask != null)
            hiddenBoneMask.gameObject.SetActive(false);
	}

	public override void RoundOver()
	{
		base.RoundOver();
		StopAllCoroutines();
		InitToPlay();
	}

	// 플레이어가 게임 시작전에 참여했거나, 라운드를 해서 총 하나의 라운드가 오버되었을 때 해야할 일
	private void InitToPlay()
	{
		StopAllCoroutines();
		foreach (var bt in bones)
		{
			bt.gameObject.SetActive(false);
			// Puts each bone view back under rectTrans so the next deal starts from the same
			// parent.
			bt.transform.SetParent(rectTrans);
		}
		ownBones.Clear();
		closeCardGroup.gameObject.SetActive(true);
		openCardGroup.gameObject.SetActive(false);
		personalPot.gameObject.SetActive(false);
		dim_die.gameObject.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		firstPipCount.enabled = false;
		secondPipCount.enabled = false;
        if (hiddenBoneMask != null)
            hiddenBoneMask.gameObject.SetActive(false);

        totalRoundPot = 0;
		curRaisePot = 0;
		myRaiseGold = 0;
        roundRaiseGold = 0;
	}

	private bool CanRaise()
	{
		return remainRaise > 0;
	}

	/// <summary>
	/// Only redraws chip_txt and leaves singlePlayerInfo.chip unchanged. Subtraction stops at zero:
	/// a chip count of 500 with a value of 800 shows 0. It returns true in every case.
	/// </summary>
	private bool UpdatePlayerGold(long value, bool bplus)
	{
		long newtotal = 0;
		if (singlePlayerInfo != null)
		{
			if (bplus == true)
				newtotal = singlePlayerInfo.chip + value;
			else
			{
				if(value >= singlePlayerInfo.chip)
					newtotal = 0;
				else
					newtotal = singlePlayerInfo.chip - value;
			}
			{
				chip_txt.text = BQUtil.ConvertGoldstring(newtotal);
			}
		}
		return true;
	}

	/// <summary>
	/// Adds to both counters and shows the personal pot only while curRaisePot is above zero, so a
	/// call of 0 keeps it hidden.
	/// </summary>
	private bool UpdateTotalPlayerPot(long value)
	{
		totalRoundPot += value;
		curRaisePot += value;
		if (curRaisePot > 0)
		{
			personalPot.gameObject.SetActive(true);
			personalPotTxt.text = BQUtil.ConvertGoldstring(curRaisePot);
			personalPotChip.SetChip(curRaisePot);
		}
		else
			personalPot.gameObject.SetActive(false);
		return true;
	}

	/// <summary>
	/// Copies the pot chip under rectTrans at the same position and leaves the original in place;
	/// the caller gets the copy's BQChip.
	/// </summary>
	public BQChip ClonePersonalChip()
	{
		GameObject cloned = GameObject.Instantiate(personalPotChip.gameObject);
		RectTransform crt = cloned.GetComponent<RectTransform>();
		crt.SetParent(rectTrans);
		crt.position = personalPotChip.gameObject.GetComponent<RectTransform>().position;

		return cloned.GetComponent<BQChip>();
	}
}
