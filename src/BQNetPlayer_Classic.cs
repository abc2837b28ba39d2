/*
 * Drives one seat's view at a card-style table whose hands hold up to four bones. It binds server
 * user and seat data to UI widgets, animates dealt bones into face-down or face-up slots, orders
 * the local player's bones into two pairs scored by units-digit sums, and runs the per-turn
 * betting timer and status balloon. SetInfo or UpdateInfo binds a user, SC_StandBy calls Reset
 * each round, and TakeBone or HaveTakenThreeBones/HaveTakenLastBone fill ownBones and grahpicbones
 * together by index. SC_OpenCards then replaces ownBones with the revealed bones before OpenCard
 * animates them. Betting start stores a timer coroutine in bettingCrtn and schedules a delayed
 * alarm, and every betting outcome ends in PlayerBettingEnd, which cancels both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQNetPlayer_Classic : BQGamePlayer
{
    /// <summary>
    /// Shown while no user is bound to the seat; EmptyPlayer turns it on, and SetInfo and Reset
    /// turn it off.
    /// </summary>
    public RectTransform emptyPlayer;

    /// <summary>
    /// SetInfo shows openCardGroup for the local user and closeCardGroup for everyone else;
    /// OpenCard and the SetState_ methods switch between them later.
    /// </summary>
    public RectTransform closeCardGroup;
    public RectTransform openCardGroup;

    /// <summary>
    /// Slot i is always drawn from ownBones[i] and moved to closeArranges[i] or openArranges[i].
    /// TakeBone picks the slot by ownBones.Count, so the four entries cap a hand at four bones.
    /// </summary>
    public BQBones[] grahpicbones = new BQBones[4];

    /// <summary>
    /// Target anchors for face-down and face-up slots; slot 3 also carries its own rotation, which
    /// SeatChange applies and SaveObjectTransformInfo records.
    /// </summary>
    public RectTransform[] closeArranges = new RectTransform[4];
    public RectTransform[] openArranges = new RectTransform[4];

    /// <summary>
    /// Show the units digit of the sums of pair (0,1) and pair (2,3). Only RefreshOpenCard enables
    /// them; the reset paths disable them.
    /// </summary>
    public Image firstPipCount;
    public Image secondPipCount;

    /// <summary>
    /// Fill drains from 1 to 0 over the betting duration in PlayerBettingCrtn.
    /// </summary>
    public Image timeLimitGauge;
    /// <summary>
    /// Dim overlay for a folded or non-playing seat; SC_StandBy and Blind hide it again.
    /// </summary>
    public Image dim_die;
    public BQHiddenBoneMask hiddenBoneMask;

    public RectTransform inPlay;

    public Image portraitImg;

    public GameObject bettingState;
    public Text bettingStateTxt;

    public RectTransform dealerMarkPos;

    public BQPotStacker potStacker;

    public BQMadeEffect specialEffect;

    public BQChatBalloon chatBalloon;

    public Image profileLine;

    public BQStatusBalloon statusballoon;

    /// <summary>
    /// Index into enableBonecomb. RecursiveArrange advances it, and Reset sets it back to 0.
    /// </summary>
    protected int curSelectBonecomb = 0;

    [HideInInspector]
    public UserInfo netPlayerInfo;
    /// <summary>
    /// Kept so that PlayerBettingEnd, SC_PlayerDie and OpenCard can stop the running timer
    /// coroutine.
    /// </summary>
    protected Coroutine bettingCrtn = null;

    /// <summary>
    /// These three and totalRoundPot are zeroed together by Awake, Reset and InitToPlay.
    /// roundRaiseGold is set at betting start, and curRaisePot by UpdatePot.
    /// </summary>
    protected long myRaiseGold;
    protected long roundRaiseGold;
    protected long curRaisePot;

    public long curraisepot { get { return curRaisePot; } }


    [HideInInspector]
    public sUserSeat seatInfo;
    public List<BQBoneDeck.Bone> ownBones = new List<BQBoneDeck.Bone>();
    /// <summary>
    /// Candidate bone orders built by MakeEnableComb; each array has as many bones as ownBones had
    /// when it was built.
    /// </summary>
    protected List<BQBoneDeck.Bone[]> enableBonecomb = new List<BQBoneDeck.Bone[]>();

    public int curMyseatnum;
    /// <summary>
    /// Cleared by DealThreeBoneStart.
    /// </summary>
    protected Dictionary<int, BQBoneDeck.Bone> serverBonesArray = new Dictionary<int, BQBoneDeck.Bone>();


    public RectTransform rt_gift;
    public RectTransform rt_lv;

    public BQEmptySeatMgr emptySeatmgr;

    /// <summary>
    /// Cached in Awake because SpinPortrait rotates the portrait every frame.
    /// </summary>
    private RectTransform portraitRect = null;

    protected long totalRoundPot = 0;
    public long totalroundpot { get { return totalRoundPot; } }

    /// <summary>
    /// Puts the seat into a blank state before any server data arrives; InitToPlay repeats the same
    /// steps later.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        portraitRect = portraitImg.gameObject.GetComponent<RectTransform>();

        netPlayerInfo = null;

        foreach (BQBones bone in grahpicbones)
        {
            bone.gameObject.SetActive(false);
            // Reparents each bone widget to the seat root so it is no longer under an arrange
            // anchor.
            bone.transform.SetParent(rectTrans);
        }

        ownBones.Clear();
        closeCardGroup.gameObject.SetActive(true);
        potStacker.Reset();
        potStacker.gameObject.SetActive(false);
        dim_die.gameObject.SetActive(false);

        timeLimitGauge.gameObject.SetActive(false);
        firstPipCount.enabled = false;
        secondPipCount.enabled = false;

        totalRoundPot = 0;
        curRaisePot = 0;
        myRaiseGold = 0;
        roundRaiseGold = 0;
        if (specialEffect != null)
        {
            specialEffect.gameObject.SetActive(false);
        }

        nick_txt.text = string.Empty;
        chip_txt.text = string.Empty;
        statusballoon.Active(false);

        inPlay.gameObject.SetActive(false);
        if (rt_gift != null)
        {
            rt_gift.gameObject.SetActive(false);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public void EmptyPlayer()
    {
        // If a user is still bound and the room is not in "STAND_BY", the seat is treated as a
        // mid-hand fold. SC_PlayerDie runs and the widgets and netPlayerInfo stay as they are;
        // otherwise the seat is fully cleared.
        if (netPlayerInfo != null)
        {
            if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
            {
                if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status != "STAND_BY")
                {
                    this.SC_PlayerDie();
                    return;
                }
            }
        }

        ClearOwnBones();

        netPlayerInfo = null;

        emptyPlayer.gameObject.SetActive(true);

        inPlay.gameObject.SetActive(false);

        openCardGroup.gameObject.SetActive(false);
        closeCardGroup.gameObject.SetActive(false);

        bettingState.SetActive(false);

        dim_die.gameObject.SetActive(false);

        portraitImg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

        nick_txt.text = string.Empty;
        chip_txt.text = string.Empty;

        firstPipCount.enabled = false;
        secondPipCount.enabled = false;

        if (rt_gift != null)
        {
            rt_gift.gameObject.SetActive(false);
        }
        statusballoon.Active(false);
        // Marks the empty seat as folded so that TakeBone ignores deals to it.
        bFold = true;
    }

    public virtual void ClearOwnBones()
    {
        ownBones.Clear();
    }
    public override void UpdateInfo(UserInfo player)
    {
        base.UpdateInfo(player);
        // netPlayerInfo is set before the null check. A null player therefore reaches EmptyPlayer
        // with netPlayerInfo already null, which takes the full-clear path and never the
        // SC_PlayerDie branch.
        netPlayerInfo = player;

        if (player == null)
        {
            EmptyPlayer();
            return;
        }


        UpdatePlayerGold(player.chip);

        nick_txt.text = player.nickname;
        lv_txt.text = "Lv." + player.level.ToString();

        BQUtil.AdjustLimitText(nick_txt);

        // Anyone who is not a player counts as folded, so TakeBone skips them.
        bFold = !player.isPlayer;

        profileLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

        if (rt_gift != null)
        {
            rt_gift.gameObject.SetActive(true);
        }
    }

    public override void SetInfo(UserInfo player)
    {
        base.SetInfo(player);

        if (player != null)
        {
            // Rebuilds the seat only for a first bind or a different user_id; a repeated call for
            // the same user leaves the bones and portrait untouched.
            if (netPlayerInfo == null || netPlayerInfo.user_id != player.user_id)
            {
                ClearOwnBones();

                emptyPlayer.gameObject.SetActive(false);

                inPlay.gameObject.SetActive(true);

                openCardGroup.gameObject.SetActive(player.IsItMe);
                closeCardGroup.gameObject.SetActive(!player.IsItMe);

                nick_txt.text = player.nickname;
                lv_txt.text = "Lv." + player.level.ToString();

                BQUtil.AdjustLimitText(nick_txt);

                bFold = !player.isPlayer;

                BQSingleton<BQDataManager>.Instance.SetPortraitImage(player, portraitImg);

                profileLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

                if (rt_gift != null)
                {
                    rt_gift.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            EmptyPlayer();
        }

        netPlayerInfo = player;
    }

    public override void SetSeatInfo(sUserSeat seatinfo)
    {
        base.SetSeatInfo(seatinfo);

        seatInfo = seatinfo;

        UpdatePlayerGold(seatinfo.chip);

        // Only turns the dim overlay on; SC_StandBy and Blind are what hide it.
        if (!seatInfo.isPlaying)
        {
            dim_die.gameObject.SetActive(true);
        }
    }

    public virtual long GetRemainBuyinChip()
    {
        return seatInfo.chip;
    }
    public override void TakePrize(long prize)
    {
        base.TakePrize(prize);
        if (netPlayerInfo != null)
        {
            // SC_OpenCards locks gold updates once results show. Unlocking here lets the
            // prize-adjusted seatInfo.chip reach the display.
            bLockUpdateGold = false;
            UpdatePlayerGold(seatInfo.chip);
        }
    }

    public virtual void SC_StandBy(int dealerId)
    {
        foreach (BQBones bone in grahpicbones)
        {
            // Pulls every bone widget off its arrange anchor back to the seat root before Reset
            // clears the hand.
            bone.AttachTo(rectTrans);
            bone.gameObject.SetActive(false);
        }

        Reset();

        dim_die.gameObject.SetActive(false);
        bLockUpdateGold = false;
    }

    public override void Blind(long gold)
    {
        base.Blind(gold);

        dim_die.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deals one bone into the slot given by ownBones.Count. Hidden or null bones go face down into
    /// the face-down slot. The local user's first three bones go face up, and the fourth goes face
    /// down into the open slot. Other users' bones go face down into the open slot. The flag passed
    /// as ownBones.Count == 3 marks the fourth bone.
    /// </summary>
    public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
    {
        if (bFold)
        {
            return;
        }

        // Four is the slot count of grahpicbones, so further deals are dropped.
        if (ownBones.Count == 4)
        {
            return;
        }

        grahpicbones[ownBones.Count].gameObject.SetActive(true);
        if (bHidden || (bone == null))
        {
            grahpicbones[ownBones.Count].SetBone(-1, -1);
            grahpicbones[ownBones.Count].StartCoroutine(
                grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, closeArranges[ownBones.Count], ownBones.Count == 3, netPlayerInfo.IsItMe));
        }
        else if (netPlayerInfo != null && netPlayerInfo.IsItMe == true)
        {
            if (ownBones.Count == 3)
            {
                // The local user's fourth bone is dealt with pips -1,-1, so it stays face down
                // even though its value is known.
                grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(-1, -1, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, false));
            }
            else
            {
                grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(bone.uppip, bone.downpip,BQGameMode.active.dealStart,  openArranges[ownBones.Count], true, true));
            }
        }
        else
        {
            grahpicbones[ownBones.Count].SetBone(-1, -1);
            grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, openArranges[ownBones.Count], ownBones.Count == 3, false));
        }
        // Added after the animation starts, so ownBones.Count indexes the slot in use during this
        // call. Null bones are stored too.
        ownBones.Add(bone);
    }

    public virtual void DealThreeBoneStart()
    {
        serverBonesArray.Clear();
    }

    public virtual void DealThreeBoneFinish()
    {
        if (netPlayerInfo == null)
        {
            return;
        }

        // Only the first three slots spread, because this runs after the three-bone deal; inactive
        // slots, such as on a seat that skipped the deal, are left alone.
        for (int i = 0; i < 3; ++i)
        {
            if (grahpicbones[i].gameObject.activeInHierarchy == true)
            {
                grahpicbones[i].StartCoroutine(grahpicbones[i].SpreadCloseCard());
            }
        }

        // Only the local user's bones are known here, so only they get reordered into the best
        // pair first.
        if (netPlayerInfo != null && netPlayerInfo.IsItMe == true)
        {
            ArrangeToLeftTopOrder();
        }
    }

    /// <summary>
    /// Rebuilds the three-bone state without animation. Null placeholders keep ownBones.Count at 3,
    /// so the next deal lands in slot 3.
    /// </summary>
    public virtual void HaveTakenThreeBones()
    {
        ownBones.Clear();

        for (int i = 0; i < 3; ++i)
        {
            grahpicbones[i].gameObject.SetActive(true);
            grahpicbones[i].SetBone(-1, -1);
            grahpicbones[i].AttachTo(closeArranges[i]);

            ownBones.Add(null);
        }
    }

    /// <summary>
    /// Expects three bones already held, so the placeholder lands as ownBones[3] to match slot 3.
    /// </summary>
    public virtual void HaveTakenLastBone()
    {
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
        BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card", false);
        ArrangeToLeftTopOrder();
    }
    /// <summary>
    /// Moves the pair with the highest units-digit sum to the front and keeps the rest in their
    /// original order. For example, with units pip counts 7,5,3,4 the pair sums are 2,0,1,8,9,7;
    /// the best pair (5,4) at indices 1 and 3 wins, giving 5,4,7,3. If every sum is 0, the defaults
    /// 0 and 1 keep the order unchanged.
    /// </summary>
    public void ArrangeToLeftTopOrder()
    {
        if (ownBones == null || ownBones.Count == 0)
        {
            return;
        }

        int maxpipsum = 0;
        int maxIndexA = 0;
        int maxIndexB = 1;
        int pipsum = 0;

        for (int i = 0; i < ownBones.Count - 1; ++i)
        {
            for (int j = i + 1; j < ownBones.Count; ++j)
            {
                pipsum = (ownBones[i].unitsPipCount + ownBones[j].unitsPipCount) % 10;

                // The strict comparison means the earliest pair in loop order wins a tie.
                if (maxpipsum < pipsum)
                {
                    maxIndexA = i;
                    maxIndexB = j;
                    maxpipsum = pipsum;
                }
            }
        }

        // A snapshot is needed because ownBones is cleared before it is refilled.
        BQBoneDeck.Bone[] bonesArray = ownBones.ToArray();

        ownBones.Clear();

        ownBones.Add(bonesArray[maxIndexA]);
        ownBones.Add(bonesArray[maxIndexB]);

        for (int a = 0; a < bonesArray.Length; ++a)
        {
            if (a != maxIndexA && a != maxIndexB)
            {
                ownBones.Add(bonesArray[a]);
            }
        }

        RefreshOpenCard();
    }

    /// <summary>
    /// Pushes ownBones into the widgets by index and shows pair totals. For the order 5,4,7,3 the
    /// first total is (5+4)%10 = 9, and the second is (7+3)%10 = 0, shown only when four bones are
    /// held.
    /// </summary>
    public void RefreshOpenCard()
    {
        for (int i = 0; i < ownBones.Count; ++i)
        {
            grahpicbones[i].SetBone(ownBones[i].uppip, ownBones[i].downpip);
        }

        if (ownBones.Count > 2)
        {
            int oneTwoBoneSum = (ownBones[0].unitsPipCount + ownBones[1].unitsPipCount) % 10;
            firstPipCount.enabled = true;
            firstPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(oneTwoBoneSum);

            if (ownBones.Count == 4)
            {
                int threeFourBoneSum = (ownBones[2].unitsPipCount + ownBones[3].unitsPipCount) % 10;
                secondPipCount.enabled = true;
                secondPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(threeFourBoneSum);
            }
        }
    }

    public virtual void ChangeOpenBoneArray()
    {

    }

    /// <summary>
    /// Steps to the next stored arrangement and copies it into ownBones without redrawing;
    /// RefreshOpenCard is what pushes ownBones to the widgets. The list is built lazily on first
    /// use.
    /// </summary>
    public void RecursiveArrange()
    {
        if (enableBonecomb.Count == 0)
        {
            this.MakeEnableComb();
        }

        if (enableBonecomb.Count == 0)
        {
            return;
        }

        // Incremented before use. Starting from 0 with three combinations, the calls show 1, 2, 0,
        // 1 and so on; with a single combination the index wraps straight back to 0.
        ++curSelectBonecomb;

        if (curSelectBonecomb >= enableBonecomb.Count)
        {
            curSelectBonecomb = 0;
        }
        // A list built for a different hand size is stale, because only MakeEnableComb and Reset
        // clear it, so the call leaves ownBones unchanged.
        if (enableBonecomb[curSelectBonecomb].Length != ownBones.Count)
        {
            return;
        }

        int bonecount = ownBones.Count;
        ownBones.Clear();

        for (int b = 0; b < bonecount; ++b)
        {
            ownBones.Add(enableBonecomb[curSelectBonecomb][b]);
        }
    }


    /// <summary>
    /// Tries every pair (i,j) as the front pair, with the remaining bones after it in original
    /// order. With three bones all three orders are kept. With fewer than three, nothing is added.
    /// </summary>
    public void MakeEnableComb()
    {
        List<BQBoneDeck.Bone> tmpBone = new List<BQBoneDeck.Bone>();

        enableBonecomb.Clear();

        for (int i = 0; i < ownBones.Count - 1; ++i)
        {
            for (int j = i + 1; j < ownBones.Count; ++j)
            {
                tmpBone.Clear();
                tmpBone.Add(ownBones[i]);
                tmpBone.Add(ownBones[j]);

                for (int k = 0; k < ownBones.Count; ++k)
                {
                    if (k != i && k != j)
                    {
                        tmpBone.Add(ownBones[k]);
                    }
                }

                // With four bones, each split appears twice, once with each pair in front. The
                // test keeps the orientation whose front pair's units sum is not lower, so equal
                // sums keep both. For example, for units 7,5,3,4, front (5,4)=9 beats back (7,3)=0
                // and is kept, while front (7,3) is rejected.
                if ((ownBones.Count == 4 &&
                    (tmpBone[0].unitsPipCount + tmpBone[1].unitsPipCount) % 10 >= (tmpBone[2].unitsPipCount + tmpBone[3].unitsPipCount) % 10) ||
                    (ownBones.Count == 3)
                    )
                {
                    BQBoneDeck.Bone[] comb = new BQBoneDeck.Bone[ownBones.Count];
                    for (int h = 0; h < comb.Length; ++h)
                    {
                        comb[h] = tmpBone[h];
                    }

                    enableBonecomb.Add(comb);
                }
            }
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

    public override void SC_PlayerBettingStart(long prev_raise)
    {
        base.SC_PlayerBettingStart(prev_raise);
        roundRaiseGold = prev_raise;

        // Uses the room's raise_dur when room info exists and falls back to 8 seconds otherwise.
        float duration = (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null) ? BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur : 8;
        bettingCrtn = StartCoroutine(PlayerBettingCrtn(duration, prev_raise));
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

    /// <summary>
    /// Drains the gauge over dur seconds and plays the alarm 3 seconds before the end when dur
    /// exceeds 3. With dur 8, the alarm fires at 5 s and the fill at 2 s is 0.75. Running out only
    /// hides the gauge; it does not end the turn.
    /// </summary>
    IEnumerator PlayerBettingCrtn(float dur, long prev_gold)
    {
        float elapse = 0;

        timeLimitGauge.fillAmount = 1.0f;
        timeLimitGauge.gameObject.SetActive(true);

        // Not stored in bettingCrtn, so StopCrtn in PlayerBettingEnd leaves the spin running; the
        // StopAllCoroutines calls in Reset and InitToPlay do stop it.
        StartCoroutine(this.SpinPortrait());

        if ((dur - 3) > 0) 
        {
            Invoke("PlayTimeLimitAlarm", dur - 3);
        }
        
        while (elapse < dur)
        {
            // The fill is computed before elapse grows, so the first frame shows a full gauge.
            timeLimitGauge.fillAmount = 1.0f - elapse / dur;
            elapse += Time.deltaTime;
            yield return null;
		}

        timeLimitGauge.gameObject.SetActive(false);
    }

	/// <summary>
	/// Flips the portrait in two halves at 400 degrees per second, each taking about 0.22 s. It
	/// turns y from 0 to 89 while darkening, jumps to -90, then turns back toward 0 while
	/// brightening, and finally snaps to 0 and white.
	/// </summary>
	IEnumerator SpinPortrait()
	{
        Color newcol = Color.white;
		Vector3 newrot = Vector3.zero;
		float speed = 400;

		while (newrot.y < 89.0f)
		{
			newrot.y += Time.deltaTime * speed;

			// Scaling a Color also scales its alpha, so alpha is forced back to 1. At y = 44.5 the
			// RGB values are 0.5.
			newcol = Color.white * (1.0f - (newrot.y / 89.0f));
			newcol.a = 1.0f;

			portraitImg.color = newcol;
			portraitRect.localEulerAngles = newrot;
			yield return null;
		}

		newrot.y = -90.0f;
		portraitRect.localEulerAngles = newrot;

		while (newrot.y < -1.0f)
		{
			newrot.y += Time.deltaTime * speed;

			// The factor equals 1 + y/90: it is 0 at -90, 0.5 at -45, and close to 1 near 0.
			newcol = Color.white * (1.0f - (newrot.y / -90.0f));
			newcol.a = 1.0f;

			portraitImg.color = newcol;
			portraitRect.localEulerAngles = newrot;
			yield return null;
		}

		newrot.y = 0.0f;
		portraitRect.localEulerAngles = newrot;

        portraitImg.color = Color.white;

		yield return null;
	}

    void PlayTimeLimitAlarm()
    {
        BQSingleton<BQSoundManager>.Instance.PlaySfx("alarm_3sec", false);
    }

    public override void PlayerBettingEnd()
    {
        base.PlayerBettingEnd();

        timeLimitGauge.gameObject.SetActive(false);

        CancelInvoke("PlayTimeLimitAlarm");

        // Unity cannot start a coroutine on an inactive GameObject, so the status balloon update
        // is skipped for a hidden seat.
        if (gameObject.activeInHierarchy == true)
        {
            StartCoroutine(ShowBettingStateCrtn());
        }

        BQUtil.StopCrtn(this, bettingCrtn);
    }

    IEnumerator ShowBettingStateCrtn()
    {
        string stateStr = string.Empty;

        // The coroutine runs up to its first yield inside StartCoroutine, so lastBettingType is
        // read when PlayerBettingEnd is called. This is why each SC_ handler sets the label first.
        statusballoon.UpdateBettingStatus(lastBettingType);

        yield return null;
    }

    public override void SC_PlayerRaise(long gold, bool bBet = false)
    {
        base.SC_PlayerRaise(gold, bBet);

        // The label must be set before PlayerBettingEnd, which shows it in the status balloon.
        if (bBet == true)
        {
            lastBettingType = "BET";

        }
        else
        {
            lastBettingType = "RAISE";

        }

        PlayerBettingEnd();
    }

    public override void SC_PlayerAllIn()
    {
        base.SC_PlayerAllIn();

        lastBettingType = "ALLIN";

        PlayerBettingEnd();
    }


    public override void SC_PlayerCall(long gold)
    {
        base.SC_PlayerCall(gold);

        lastBettingType = "CALL";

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
        timeLimitGauge.gameObject.SetActive(false);

        dim_die.gameObject.SetActive(true);

        // Fades every visible bone with a staggered delay: slots 0 to 3 start at 0, 0.1, 0.2 and
        // 0.3 seconds.
        for (int i = 0; i < this.grahpicbones.Length; ++i)
        {
            if (this.grahpicbones[i].gameObject.activeInHierarchy == true)
            {
                this.grahpicbones[i].StartCoroutine(this.grahpicbones[i].FadeoutCrtn(i * 0.1f));
            }
        }

        lastBettingType = "FOLD";
        PlayerBettingEnd();
    }
    public void RefreshGold_Pot()
    {
        if (netPlayerInfo == null)
        {
            return;
        }
    }

    public override void PlayerRaiseTurnOver()
    {
        base.PlayerRaiseTurnOver();

        // Clears the label only for seats still in the hand, so folded seats keep "FOLD".
        if (!bFold)
        {
            lastBettingType = "";
        }
    }

    public override void PlayerGatherChipOver()
    {
        base.PlayerGatherChipOver();

        // The round's chips have been gathered, so the seat's pot display and value are cleared.
        curRaisePot = 0;
        potStacker.gameObject.SetActive(false);
     
    }

    public override void OpenCard()
    {
        base.OpenCard();

        openCardGroup.gameObject.SetActive(true);

        // Redraws from ownBones first, so the face-up values are in place before the bones move
        // from face-down to face-up anchors.
        RefreshOpenCard();

        for (int i = 0; i < this.ownBones.Count; ++i)
        {
            if (this.grahpicbones[i].gameObject.activeInHierarchy == true)
            {
                this.grahpicbones[i].StartCoroutine(this.grahpicbones[i].DealingCrtn(closeArranges[i], openArranges[i], true, false));
            }
        }

        timeLimitGauge.gameObject.SetActive(false);

        CancelInvoke("PlayTimeLimitAlarm");
        BQUtil.StopCrtn(this, bettingCrtn);
    }

    public override void SC_OpenCards(List<int[]> opens, int[] score)
    {
        // Returns before the base call, so an empty reveal changes nothing on this seat.
        if(opens == null || opens.Count == 0)
        {
            BQUtil.DebugLog("== SC_OpenCards  opens invalid ==" + opens);
            return;
        }
        base.SC_OpenCards(opens, score);

        ownBones.Clear();

        BQBoneDeck.Bone bone;

        for (int i = 0; i < opens.Count; ++i)
        {
            // Each entry is read as element 1, then element 0, the same order SetState_OpenCards
            // uses.
            bone = BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]);
            ownBones.Add(bone);
        }

        // ownBones must be rebuilt before this call, because OpenCard redraws from it.
        OpenCard();
        ResultEffect(score);
        statusballoon.Active(false);
        // Holds the chip display at its current value until TakePrize unlocks it.
        this.bLockUpdateGold = true;
    }

    public virtual void InitToPlay()
    {
        // Stops every coroutine first, so no animation still running can write to widgets after
        // they are cleared.
        this.StopAllCoroutines();
        // If a user is bound mid-hand, this takes EmptyPlayer's SC_PlayerDie branch and
        // netPlayerInfo stays set; the steps below still blank the widgets.
        EmptyPlayer();

        foreach (BQBones bone in grahpicbones)
        {
            bone.gameObject.SetActive(false);
            bone.transform.SetParent(rectTrans);
        }

        ClearOwnBones();
        closeCardGroup.gameObject.SetActive(true);
        potStacker.Reset();
        potStacker.gameObject.SetActive(false);
        dim_die.gameObject.SetActive(false);

        timeLimitGauge.gameObject.SetActive(false);
        firstPipCount.enabled = false;
        secondPipCount.enabled = false;

        totalRoundPot = 0;
        curRaisePot = 0;
        myRaiseGold = 0;
        roundRaiseGold = 0;
        if (specialEffect != null)
        {
            specialEffect.gameObject.SetActive(false);
        }

        nick_txt.text = string.Empty;
        chip_txt.text = string.Empty;
        statusballoon.Active(false);
    }


    /// <summary>
    /// Per-hand reset for a bound user. An empty seat goes to EmptyPlayer instead.
    /// </summary>
    public virtual void Reset()
    {
        this.StopAllCoroutines();

        if (netPlayerInfo != null)
        {
            emptyPlayer.gameObject.SetActive(false);

            inPlay.gameObject.SetActive(true);

            ClearOwnBones();
            openCardGroup.gameObject.SetActive(false);
            closeCardGroup.gameObject.SetActive(true);

            potStacker.gameObject.SetActive(false);
            if (specialEffect != null)
            {
                specialEffect.gameObject.SetActive(false);
            }

            bettingState.SetActive(false);

            totalRoundPot = 0;
            curRaisePot = 0;
            myRaiseGold = 0;
            roundRaiseGold = 0;

            firstPipCount.enabled = false;
            secondPipCount.enabled = false;

            bFold = false;

            // Clearing the combinations makes the next RecursiveArrange rebuild them from the new
            // hand.
            enableBonecomb.Clear();
            curSelectBonecomb = 0;
        }
        else
        {
            EmptyPlayer();
        }
        timeLimitGauge.gameObject.SetActive(false);

        winnerEffect.SetActive(false);
        statusballoon.Active(false);
    }

    bool CanRaise()
    {
        return remainRaise > 0 ? true : false;
    }
    public virtual void UpdateGold_Pot(long gold, long pot)
    {
        // 다른 사람의 정보 값 update 
        UpdatePlayerGold(gold);
        UpdatePot(pot);
    }

    /// <summary>
    /// Pots of zero or less are ignored, so the stacker keeps its previous value until
    /// PlayerGatherChipOver hides it.
    /// </summary>
    public virtual void UpdatePot(long pot)
    {
        if (pot > 0)
        {
            potStacker.gameObject.SetActive(true);
            potStacker.StartCoroutine(potStacker.SetPotCrtn(pot, false));
            curRaisePot = pot;
        }
    }

    /// <summary>
    /// A seat counts as alive only if it has a user, its seat is playing, and the current room's
    /// user_seats still lists that user_id. It needs curGameRoomInfo to be non-null.
    /// </summary>
    public override bool IsAlive()
    {
        if (netPlayerInfo == null)
        {
            return false;
        }

        if (seatInfo.isPlaying == false)
        {
            return false;
        }

        bool bAlive = false;
        List<sUserSeat> seats = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;

        foreach (sUserSeat seat in seats)
        {
            if (seat.userId == netPlayerInfo.user_id)
            {
                bAlive = true;
                break;
            }
        }

        if (!bAlive)
        {
            return false;
        }

        return true;
    }

    public void SetState_FirstBet(long pot)
    {
        closeCardGroup.gameObject.SetActive(true);
        openCardGroup.gameObject.SetActive(false);

        // Stops one short of the last slot, so only three bones are set face down and slot 3 is
        // left as it was.
        for(int i=0; i<closeArranges.Length-1; ++i)
        {
            grahpicbones[i].SetBone(-1, -1);
            grahpicbones[i].AttachTo(closeArranges[i]);
        }
    }

    public void SetState_LastBet(long pot)
    {

        closeCardGroup.gameObject.SetActive(true);
        openCardGroup.gameObject.SetActive(false);

        for (int i = 0; i < closeArranges.Length; ++i)
        {
            grahpicbones[i].SetBone(-1, -1);
            grahpicbones[i].AttachTo(closeArranges[i]);
        }
    }

    /// <summary>
    /// opens must hold at least as many entries as openArranges, which is four.
    /// </summary>
    public void SetState_OpenCards(List<int[]> opens, long pot)
    {

        closeCardGroup.gameObject.SetActive(false);
        openCardGroup.gameObject.SetActive(true);

        for (int i = 0; i < openArranges.Length; ++i)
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
        if (netPlayerInfo != null)
        {
            // The profile request is sent before either popup opens, for the local user and for
            // others alike.
            UIBaseScene.active.SendToServer_ReqProfileByUserId(netPlayerInfo.user_id);
            if (netPlayerInfo.IsItMe == true)
            {
                UIMyInfoScalePop.active.ActivePop();
            }
            else
            {
                UIOtherUserInfoPop.active.ActivePop();
            }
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

        if (specialEffect == null)
        {
            return;
        }

        eChance s_chance = eChance.NONE;

        // Both score entries equal to 9 select DOUBLE before score[0] is checked. Otherwise
        // score[0] is matched to an eRule value, and anything unmatched leaves NONE, which shows
        // no effect.
        if (score[0] == 9 && score[1] == 9)
        {
            s_chance = eChance.DOUBLE;
        }
        else
        {
            switch (score[0])
            {
                case (int)eRule.HIGH_CARDS:
                    s_chance = eChance.HIGH_CARDS;
                    break;
                case (int)eRule.LOW_CARDS:
                    s_chance = eChance.LOW_CARDS;
                    break;

                case (int)eRule.TWINS:
                    s_chance = eChance.TWINS;
                    break;

                case (int)eRule.SIXDEVIL:
                    s_chance = eChance.SIXDEVIL;
                    break;
            }
        }

        if (s_chance == eChance.NONE)
        {
            return;
        }

        specialEffect.Active(s_chance);
    }

    public override bool SameUser(int id)
    {
        // The base call's return value is not used; the result depends only on netPlayerInfo's
        // user_id.
        base.SameUser(id);
        if (netPlayerInfo != null)
        {
            if (netPlayerInfo.user_id == id)
                return true;
        }

        return false;
    }

    public void ShowChatBalloon(string strMsg)
    {
        chatBalloon.Show(strMsg);
    }

    public virtual void BeginArrangeBones()
    {
        // BeginArrangeBones marks the submit status as not done, SC_ConfirmHandsOrder marks it
        // done, and HaveConfirmArrange reads it back.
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
        // The invite panel opens only for a local user who is seated rather than spectating.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator == false)
        {
            UIHudView.active.uiInvitePlayerPan.Show();
        }
    }

    public virtual void OnSitdown()
    {
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator == true)
        {
            BQGameMode.active.SendToServer_SitDown(this);
        }
    }

    public void OnGiftBtn()
    {
        // Gifting needs a bound user, an active game mode, and a local user who is not spectating;
        // otherwise a localized error popup is shown.
        if (netPlayerInfo != null && BQGameMode.active != null && BQGameMode.active.IsOwnerSpectator() == false)
        {
            UITableItemSelectPop.active.ActivePop();
            UITableItemSelectPop.active.SetInfo(seatInfo.seatIndex);
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("Error.CannotGift"), null, true);
        }
    }


    /// <summary>
    /// Applies a layout recorded by SaveObjectTransformInfo, field for field. gift_lp is used only
    /// when rt_gift exists, and only the face-down anchors are moved.
    /// </summary>
    public void SeatChange(sPlayerObjectsPosInfo transinfo)
    {
        rectTrans.position = transinfo.root_wp;
        if (rt_gift != null)
        {
            rt_gift.localPosition = transinfo.gift_lp;
        }
        rt_lv.localPosition = transinfo.lv_lp;
        dealerMarkPos.anchoredPosition = transinfo.dealermark_ancpos;

        chatBalloon.SeatChange(transinfo);

        statusballoon.SeatChange(transinfo);

        potStacker.SeatChange(transinfo);


        closeArranges[0].localPosition = transinfo.close1_lp;
        closeArranges[1].localPosition = transinfo.close2_lp;
        closeArranges[2].localPosition = transinfo.close3_lp;
        closeArranges[3].localPosition = transinfo.close4_lp;
        closeArranges[3].localRotation = transinfo.close4_lr;
    }

    /// <summary>
    /// Mirrors SeatChange. When rt_gift is missing, save.gift_lp keeps whatever value it already
    /// had.
    /// </summary>
    public void SaveObjectTransformInfo(ref sPlayerObjectsPosInfo save)
    {
        save.root_wp = rectTrans.position;
        if (rt_gift != null)
        {
            save.gift_lp = rt_gift.localPosition;
        }
        save.lv_lp = rt_lv.localPosition;
        save.dealermark_ancpos = dealerMarkPos.anchoredPosition;

        chatBalloon.SaveObjectTransformInfo(ref save);

        statusballoon.SaveObjectTransformInfo(ref save);

        potStacker.SaveObjectTransformInfo(ref save);

        save.close1_lp = closeArranges[0].localPosition;
        save.close2_lp = closeArranges[1].localPosition;
        save.close3_lp = closeArranges[2].localPosition;
        save.close4_lp = closeArranges[3].localPosition;
        save.close4_lr = closeArranges[3].localRotation;
    }

    public virtual void NotifyOwnerSit(bool bdown)
    {
        if (emptySeatmgr != null)
        {
            emptySeatmgr.ChangeState(bdown);
        }
    }
    public virtual void NotifyPlayerSit(int id, bool bdown)
    {
        if (netPlayerInfo != null )
        {
            if (netPlayerInfo.user_id == id)
            {
                // The seat dims whenever the room is not in "STAND_BY", meaning a player who sits
                // down mid-hand appears out of it until the next round.
                dim_die.gameObject.SetActive(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status != "STAND_BY");
            }
        }
    }
}
