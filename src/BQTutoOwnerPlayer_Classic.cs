/*
 * The local player's seat in the tutorial classic game. It drives the owner's betting controls:
 * the raise slider, the four betting buttons and the reserve-bet manager. It also tracks the
 * player's own bones as they are dealt, revealed and rearranged. Server bones are kept in
 * serverBonesArray, keyed by deal order, and copied into ownBones as each deal finishes; the
 * fourth bone is revealed through a hidden opener or a flip. During arrangement,
 * bLockChangeBoneArray gates reordering: it is set on reset, cleared after the first three bones
 * flip, and set again once an order is sent or the cards are shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BQTutoOwnerPlayer_Classic : BQTutoPlayer_Classic {	
    public BQRaiseSlider raiseSlider;
    public BQBettingBtn raiseBtn, checkBtn, callBtn, dieBtn;
    public BQReserveBettingMgr reserveBettingMgr;
    public GameObject bettingBtnGroup;
    public BQChanceTracker chanceTracker;
    public BQHiddenBoneOpener hiddenOpener;
    public BQMadeEffect madeEffect;
    public GameObject submitArrangeBtn;
    public BQCircleTimeWatch timeWatch;
    /// <summary>
    /// True while the player may not reorder bones; ChangeOpenBoneArray and ArrangeBonesTimeover
    /// check it.
    /// </summary>
    private bool bLockChangeBoneArray;

    #region MonoBehaviour 

    public override void Start()
    {
        base.Start();
        // The slider starts hidden so that the first CS_Raise call opens it rather than committing
        // a raise.
        ShowRaiseSlider(false);
    }

    public void OnEnable()
    {
        // The betting group follows this component's enabled state.
        bettingBtnGroup.SetActive(true);
    }

    public void OnDisable()
    {
        bettingBtnGroup.SetActive(false);
    }
    #endregion

    #region implements Client to Server

	// raise
    public override void CS_Raise(long roundPotTotal)
    {
        // Raising takes two calls: the first opens the slider, and the second, made while the
        // slider is visible, commits its amount.
        if (raiseSlider.gameObject.activeInHierarchy)
        {
            myRaiseGold = raiseSlider.shouldRaiseGold;
            // A zero slider value falls back to the current round raise, or to the room blind if
            // nothing has been raised yet; for example, with slider 0, roundRaiseGold 0 and blind
            // 100, the raise is 100.
            if (myRaiseGold == 0) myRaiseGold = roundRaiseGold > 0L ? roundRaiseGold : BQGameMode.active.roomBlindGold;
            remainRaise--;

            ShowRaiseSlider(false);

            // remove betting btns when bet end.
            BQUtil.StopCrtn(this, bettingCrtn);

            potStacker.gameObject.SetActive(true);
            potStacker.SetPot(myRaiseGold);
        }
        else {
            // With chips at or below the amount already raised this round, the slider is not
            // opened and nothing happens.
            if (tutPlayerInfo.chip <= roundRaiseGold)
            {
                return;
            }
            ShowRaiseSlider(true);
            // The slider range is bounded by the player's chips and the current round raise, with
            // the pot total passed alongside.
            raiseSlider.SetSlider(this, tutPlayerInfo.chip, roundRaiseGold, roundPotTotal);
        }
    }

    public override void CS_Call()
    {
        base.CS_Call();
        // remove betting btns when bet end.
        BQUtil.StopCrtn(this, bettingCrtn);
    }

    public override void CS_Check()
    {
        base.CS_Check();
        // remove betting btns when bet end.
        BQUtil.StopCrtn(this, bettingCrtn);
    }

    public override void CS_Die()
    {
        base.CS_Die();
        // remove betting btns when bet end.
        BQUtil.StopCrtn(this, bettingCrtn);
    }

    public override void CS_AllIn()
    {
        base.CS_AllIn();
        // remove betting btns when bet end.
        BQUtil.StopCrtn(this, bettingCrtn);
    }
    #endregion

    #region implements Server to Client

    public override void InitToPlay()
    {
        base.InitToPlay();
        hiddenOpener.gameObject.SetActive(false);
        closeCardGroup.gameObject.SetActive(false);
        if (madeEffect != null)
            madeEffect.gameObject.SetActive(false);
        timeWatch.Hide();
    }

    public override void Reset()
    {
        // Stops FlipThreeBones, LastBoneFlip and any other running coroutines, so a pending deal
        // step cannot act on the cleared hand.
        StopAllCoroutines();
        if (tutPlayerInfo != null)
        {
            emptyPlayer.gameObject.SetActive(false);
            inPlay.gameObject.SetActive(true);

            ClearOwnBones();            

            closeCardGroup.gameObject.SetActive(true);

            // chip stacker
            potStacker.gameObject.SetActive(false);
            if( madeEffect != null )
                madeEffect.gameObject.SetActive(false);
            if (specialEffect != null)
                specialEffect.gameObject.SetActive(false);

            // Round pot totals and raise amounts go back to zero so the next round starts with no
            // carried-over bets.
            totalRoundPot = 0L;
            curRaisePot = 0L;
            myRaiseGold = 0L;
            roundRaiseGold = 0L;

            bFold = false;
        }
        else {
            EmptyPlayer();
        }

        // Runs for both seated and empty seats; the close card group ends inactive here even after
        // being shown in the seated branch.
        enableBonecomb.Clear();
        winnerEffect.SetActive(false);

        hiddenOpener.gameObject.SetActive(false);
        closeCardGroup.gameObject.SetActive(false);
        timeLimitGauge.gameObject.SetActive(false);
        // Reordering stays locked until FlipThreeBones unlocks it after the first three bones are
        // shown.
        bLockChangeBoneArray = true;

        statusballoon.Active(false);
        timeWatch.Hide();
    }

    public override void Blind(long gold)
    {
        base.Blind(gold);
        // A new blind starts a new hand, so the chance tracker and the reserve buttons are reset.
        chanceTracker.Reset();

        InitReserveBettingBtns();
    }

    public override void UpdatePot(long pot)
    {
        base.UpdatePot(pot);
    }

    public override void DealThreeBoneFinish()
    {
        // An empty seat has no hand to flip.
        if (tutPlayerInfo == null) return;

        StartCoroutine(FlipThreeBones());
    }

    IEnumerator FlipThreeBones()
    {
        // wait for end deal animtion
        yield return new WaitForSeconds(0.5f);

        if (ownBones == null || ownBones.Count == 0) yield break;

        ArrangeToLeftTopOrder();
        if( chanceTracker != null )
            chanceTracker.Calc3BonesProbalbility(ownBones.ToArray(), false);
        bLockChangeBoneArray = false;
    }

    public override void DealLastBoneStart()
    {
        base.DealLastBoneStart();
        InitReserveBettingBtns();
    }

    #region 카드 받기
    public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
    {
        // The next graphic slot is the number of server bones recorded so far, so bones fill slots
        // 0 to 3 in deal order.
        int idx = serverBonesArray.Count;
        grahpicbones[idx].gameObject.SetActive(true);

        if (bHidden || bone == null)
        {
            // Hidden or missing bones are shown as a back face (-1, -1) and dealt to the close
            // arrangement slot.
            grahpicbones[idx].SetBone(-1, -1);
            grahpicbones[idx].StartCoroutine(grahpicbones[idx].DealingCrtn(BQGameMode.active.dealStart, closeArranges[idx], idx == 3, tutPlayerInfo.IsItMe));
        }
        else {
            //  내 손패 일때
            if (tutPlayerInfo != null && tutPlayerInfo.IsItMe == true)
            {
                // The owner's fourth bone (three already held) is dealt face down into its open
                // slot, so it can be revealed later by the hidden opener or a flip.
                if (ownBones.Count == 3)
                {
                    grahpicbones[idx].StartCoroutine(grahpicbones[idx].DealingCrtn(-1, -1, BQGameMode.active.dealStart, openArranges[idx], true, false));
                }
                else
                {
                    grahpicbones[idx].StartCoroutine(grahpicbones[idx].DealingCrtn(bone.uppip, bone.downpip, BQGameMode.active.dealStart, openArranges[idx], true, true));
                }
            }
            else
            {
                // back image
                grahpicbones[idx].SetBone(-1, -1);

                grahpicbones[idx].StartCoroutine(grahpicbones[idx].DealingCrtn(BQGameMode.active.dealStart, openArranges[idx], idx == 3, false));
            }
        }

        // A null bone is not recorded, so the next call reuses the same slot index.
        if( bone != null )
        {
            // server
            serverBonesArray.Add(serverBonesArray.Count, bone);
        }
    }

    public override void TakeBoneFinish(BQBones bone)
    {
        base.TakeBoneFinish(bone);
        if (tutPlayerInfo == null) return;

        // A folded player takes no more bones into their hand.
        if (bFold) return;
        
        if (serverBonesArray.Count < 4)
        {
            // 손에 가지고 있다면 확인.
            if( serverBonesArray.ContainsKey(ownBones.Count) )
                AddOwnBone( serverBonesArray[ownBones.Count] );
                        
        }
        else
        {
            // When the tracker reports a chance, the fourth bone is revealed by the hidden opener
            // with its pips instead of being flipped, and its normal graphic is hidden.
            if (chanceTracker != null && chanceTracker.HaveChance())
            {
                if (serverBonesArray.ContainsKey(3))
                {            
                    hiddenOpener.gameObject.SetActive(true);
                    hiddenOpener.StartHiddenOpen(serverBonesArray[3].uppip, serverBonesArray[3].downpip);
                    grahpicbones[3].gameObject.SetActive(false);
                }
            }
            else
            {
                // 오픈해준다.
                StartCoroutine(LastBoneFlip());
            }
        }
    }

    IEnumerator LastBoneFlip()
    {
        grahpicbones[3].gameObject.SetActive(true);
        // Waits for the flip animation before the bone joins the hand, because OpenCard reads
        // ownBones[3].
        yield return grahpicbones[3].StartCoroutine(grahpicbones[3].FlipCloseCard( serverBonesArray[3] ));
        AddOwnBone( serverBonesArray[3] );
        OpenCard();
    }

    public override void OnClickOpenCard()
    {
        if (bFold) return;
        // Opening or reordering needs at least three bones in hand.
        if (ownBones.Count < 3) return;

        // While the hidden mask is showing, a click reveals the fourth bone at once instead of
        // reordering.
        if (hiddenBoneMask.gameObject.activeInHierarchy)
        {
            hiddenOpener.gameObject.SetActive(false);
            AddOwnBone( serverBonesArray[3] );
            grahpicbones[3].SetBone(ownBones[3].uppip, ownBones[3].downpip);
            grahpicbones[3].gameObject.SetActive(true);

            OpenCard();
            return;
        }
        ChangeOpenBoneArray();
    }
    
    void AddOwnBone(BQBoneDeck.Bone b)
    {
        ownBones.Add(b);
        // Once the hand is complete, the stored combinations are cleared and the selection goes
        // back to the first one.
        if (ownBones.Count == 4) {
            // all cover
            enableBonecomb.Clear();
            curSelectBonecomb = 0;
        }
    }

    /// <summary>
    /// Replaces the hand with the given bones in their given order and redraws the open cards.
    /// </summary>
    public void RestoreBones(BQBoneDeck.Bone[] bones)
    {
        ownBones.Clear();
        // all cover
        for (int i = 0; i < bones.Length; i++)
            ownBones.Add(bones[i]);
        RefreshOpenCard();

        // 초이스카드 확률 업데이트
        if (ownBones.Count == 4)
        {
            if (chanceTracker != null && chanceTracker.gameObject.activeInHierarchy)
                chanceTracker.Calc4BoneHandsPower(ownBones.ToArray());

            RefreshMadeEffect();

            // myBoneCombination 재계산
           enableBonecomb.Clear();
           curSelectBonecomb = 0;
        }
    }

    public override void ChangeOpenBoneArray()
    {
        // Reordering is refused after folding and while the arrangement is locked.
        if (bFold || bLockChangeBoneArray) return;

        RecursiveArrange();
        RefreshOpenCard();

        if (ownBones.Count == 4)
        {
            if (chanceTracker != null && chanceTracker.gameObject.activeInHierarchy)
                chanceTracker.Calc4BoneHandsPower(ownBones.ToArray());
            RefreshMadeEffect();
        }
    }
    #endregion

    public override void SetInfo(TutoUserInfo player)
    {
        base.SetInfo(player);
        portraitImg.gameObject.SetActive(true);

        if (BQSingleton<BQDataManager>.Instance.myUserInfo != null)
        {
            ClearOwnBones();
            emptyPlayer.gameObject.SetActive(false);
            inPlay.gameObject.SetActive(true);
            
            // The open group is shown only for the local user, and the close group only for anyone
            // else.
            openCardGroup.gameObject.SetActive( player.IsItMe );
            closeCardGroup.gameObject.SetActive( player.IsItMe ? false : true );
            
            // Nickname, level and portrait come from the data manager's own user info, not from
            // the player argument.
            nick_txt.text = BQSingleton<BQDataManager>.Instance.myUserInfo.nickname;
            lv_txt.text = "Lv." + BQSingleton<BQDataManager>.Instance.myUserInfo.level;
            BQUtil.AdjustLimitText(nick_txt);

            bFold = false;

            // game profile.
            BQSingleton<BQDataManager>.Instance.SetPortraitImage(BQSingleton<BQDataManager>.Instance.myUserInfo, portraitImg);
            profileLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
        }
    }

    /// <summary>
    /// Needs four bones in ownBones, because the fourth graphic is set from ownBones[3].
    /// </summary>
    public override void OpenCard()
    {
        ArrangeToLeftTopOrder();

        BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card", false);

        openCardGroup.gameObject.SetActive(true);

        hiddenOpener.gameObject.SetActive(false);

        grahpicbones[ 3 ].gameObject.SetActive( true );
        grahpicbones[ 3 ].SetBone(ownBones[3].uppip, ownBones[3].downpip);

        RefreshOpenCard();
        
        chanceTracker.gameObject.SetActive( true );
        // The final four-bone rank is shown, and the arrangement timer is hidden because the cards
        // are now open.
        chanceTracker.Calc4BoneRank(ownBones.ToArray());

        timeWatch.Hide();
    }

    public override void SC_OpenCards(List<int[]> opens, int[] score)
    {
        // Rebuilds the hand from the opened pairs; each pair's second entry is passed as GetBone's
        // first argument.
        ownBones.Clear();
        for (int i = 0; i < opens.Count; i++)
        {
            AddOwnBone(BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]));
        }
        ResultEffect(score);

        // Gold display updates stay locked until SC_StandBy clears the flag for the next round.
        bLockUpdateGold = true;

        if (madeEffect != null)
            madeEffect.gameObject.SetActive(false);
        bLockChangeBoneArray = true;
        chanceTracker.Active(true);
    }

    public override void HiddenMaskOpened()
    {
        if (ownBones.Count == 3)
        {
            // The fourth bone is added only if it has not already joined the hand, so it is never
            // added twice.
            AddOwnBone(serverBonesArray[3]);
        }
        OpenCard();
        RefreshMadeEffect();
        // After the reveal, the game sequence moves on.
        BQGameMode.active.OnNextSeq();
    }

    public void RefreshMadeEffect()
    {
        // refresh for made
        if( madeEffect != null )
        {
            eChance result = BQBoneDeck.HaveSpecial(ownBones.ToArray());
            // Pip counts are shown only when the hand has no special combination; otherwise the
            // made effect takes their place.
            firstPipCount.enabled = result == eChance.NONE ? true : false;
            secondPipCount.enabled = result == eChance.NONE ? true : false;
            madeEffect.Active(result);
        }            
    }

    void InitReserveBettingBtns()
    {
        // With chips left, hiding the main buttons shows the reserve manager instead; see
        // ShowBettingBtns.
        ShowBettingBtns(false);

        if (reserveBettingMgr != null)
        {
            reserveBettingMgr.InitReserveBettingBtns(true);
        }
    }

    void DisableAllBettingBtns()
    {
        // Keeps the group visible while every reserve button is disabled.
        bettingBtnGroup.SetActive(true);
        if (reserveBettingMgr != null)
        {
            reserveBettingMgr.gameObject.SetActive(true);
            reserveBettingMgr.DisableAllBettingBtns(true);
        }
    }

    /// <summary>
    /// Leaves the buttons visible but unusable and hides the reserve buttons; used when betting is
    /// not possible.
    /// </summary>
    void DisableBetting()
    {
        bettingBtnGroup.SetActive(true);
        raiseBtn.SetEnable(false);
        checkBtn.SetEnable(false);
        callBtn.SetEnable(false);
        dieBtn.SetEnable(false);

        if (reserveBettingMgr != null)
        {
            reserveBettingMgr.gameObject.SetActive(false);
        }
    }

    public void ShowBettingBtns(bool bshow)
    {
        // A player with no chips always gets the disabled layout, whatever bshow says.
        if (tutPlayerInfo.chip <= 0)
        {
            DisableBetting();
        }
        else
        {
            // With chips, the main betting buttons and the reserve buttons are never shown
            // together.
            bettingBtnGroup.SetActive(bshow);
            reserveBettingMgr.gameObject.SetActive(!bshow);
        }
    }

    public override void SC_PlayerBettingStart(long prev_raise)
    {
        // The previous raise becomes the round raise that CS_Raise compares chips against and
        // falls back to.
        roundRaiseGold = prev_raise;
        ShowRaiseSlider(false);
        ShowBettingBtns(true);
    }

    public override void SetMaxRaiseAmount(long max)
    {
        raiseSlider.SetRaiseMax(max);
    }

    public override void PlayerBettingEnd()
    {
        base.PlayerBettingEnd();
        
        ShowBettingBtns(false);
        ShowRaiseSlider(false);

        if (reserveBettingMgr != null)
        {
            // Lets the reserve manager react to the owner's own bet ending.
            reserveBettingMgr.OwnerPlayerBettingEnd();
        }

        // Chips may have run out during this bet, so the buttons are disabled.
        if (tutPlayerInfo.chip <= 0)
        {
            DisableBetting();
        }
    }

    public override void PlayerRaiseTurnOver()
    {
        base.PlayerRaiseTurnOver();
        ShowBettingBtns(false);
        ShowRaiseSlider(false);
    }

    public override void SC_StandBy(int dealerId)
    {
        // Every bone graphic is reattached to this seat's transform and hidden before a new hand.
        foreach (BQBones grahpicbone in grahpicbones)
        {
            grahpicbone.AttachTo( rectTrans );
            grahpicbone.gameObject.SetActive(false);
        }

        StopAllCoroutines();
        if (tutPlayerInfo != null)
        {
            ClearOwnBones();

            emptyPlayer.gameObject.SetActive(false);
            inPlay.gameObject.SetActive(true);

            openCardGroup.gameObject.SetActive(true);
            closeCardGroup.gameObject.SetActive(false);

            dim_die.gameObject.SetActive(false);
            firstPipCount.enabled = false;
            secondPipCount.enabled = false;

            // The reserve buttons are disabled first, then ShowBettingBtns sets the final layout
            // from the chip count.
            DisableAllBettingBtns();

            UpdatePlayerGold(tutPlayerInfo.chip);

            ShowBettingBtns(true);

            bFold = false;
        }
        else {
            EmptyPlayer();
        }
        // Re-enables the gold updates that SC_OpenCards locked.
        bLockUpdateGold = false;
    }

    public override void SC_PlayerDie()
    {
        base.SC_PlayerDie();
        firstPipCount.enabled = false;
        secondPipCount.enabled = false;
        DisableBetting();
    }

    public override void OtherPlayerBettingEnd(int betterid, int nextplayerid, string strBetType, long raiseGold)
    {
        base.OtherPlayerBettingEnd(betterid, nextplayerid, strBetType, raiseGold);
        // The reserve buttons react only to other players' bets, using the player's chips and the
        // raise just made.
        if (reserveBettingMgr != null && tutPlayerInfo.user_id != betterid)
        {
            reserveBettingMgr.UpdateReserveBettingBtns(tutPlayerInfo.chip, raiseGold);
        }
    }

    public override bool ManageBettingReservation(BQGlobal.eReserveBetType reserve, long prev_raise)
    {
        // Any reservation other than RT_NONE returns true, even one that matches none of the
        // branches below; RT_CALL and RT_CALLANY both call.
        if (reserve != BQGlobal.eReserveBetType.RT_NONE)
        {
            if (reserve == BQGlobal.eReserveBetType.RT_FOLD)
            {
                CS_Die();
            }
            else if (reserve == BQGlobal.eReserveBetType.RT_CHECK)
            {
                CS_Check();
            }
            else if (reserve == BQGlobal.eReserveBetType.RT_CALL || reserve == BQGlobal.eReserveBetType.RT_CALLANY)
            {
                CS_Call();
            }
            else if (reserve == BQGlobal.eReserveBetType.RT_ALLIN)
            {
                CS_AllIn();
            }
            return true;
        }
        return false;
    }

    void ShowRaiseSlider(bool bshow)
    {
        raiseSlider.gameObject.SetActive(bshow);
    }

    public override void BettingStepBtnClicked(long raisegold)
    {
        base.BettingStepBtnClicked(raisegold);
        myRaiseGold = raisegold;
        // Unlike CS_Raise, a zero step falls back straight to the room blind and ignores the round
        // raise.
        if (myRaiseGold == 0) myRaiseGold = BQGameMode.active.roomBlindGold;
        remainRaise--;

        ShowRaiseSlider(false);

        // remove betting btns when bet end.
        BQUtil.StopCrtn(this, bettingCrtn);

        potStacker.gameObject.SetActive(true);
        potStacker.SetPot(myRaiseGold);
    }

    #endregion

    public override void TakeResult()
    {
        // Only plays the win sound; the base result handling is not called here.
        BQSingleton<BQSoundManager>.Instance.PlaySfx("action_win_chip", false);
    }

    public override void ResultEffect(int[] score)
    {
        base.ResultEffect(score);
        if( madeEffect != null )
        {
            // Pip counts stay hidden when a made combination was showing.
            if( madeEffect.gameObject.activeInHierarchy )
            {
                // 메이드 족보면 구분 pip 카운트는 안비춘다.
                firstPipCount.enabled = false;
                secondPipCount.enabled = false;
            }
            
            madeEffect.gameObject.SetActive(false);
        }        
    }

    public override void BeginArrangeBones()
    {
        DisableBetting();

        // The arrangement timer uses the room's raise duration, or 8.1 seconds when no room info
        // is loaded.
        float raise_dur = BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null ? BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur : 8.1f;
        timeWatch.Active(raise_dur, false);
        chanceTracker.Active(false);
    }

    public void ArrangeBonesTimeover()
    {
        // If the arrangement is already locked, the order was sent or the cards were opened, so
        // the timeout does nothing.
        if (!bLockChangeBoneArray)
        {
            CS_SendHandsOrder();
        }
    }

    public void OnClickSendBoneArrange()
    {
        CS_SendHandsOrder();
    }

    public void CS_SendHandsOrder()
    {
        if (ownBones == null || ownBones.Count == 0)  return;
        // Locking first stops later clicks and the timeout from sending again.
        bLockChangeBoneArray = true;
        List<int> order = new List<int>();
        for (int i = 0; i < ownBones.Count; i++)
        {
            foreach (KeyValuePair<int, BQBoneDeck.Bone> kv in serverBonesArray)
            {
                if (ownBones[i].idx == kv.Value.idx)
                    order.Add(kv.Key);
            }            
        }

        timeWatch.SetCheck(true);
        // Cancels any pending Invoke of the timeout so it cannot run after a manual send.
        CancelInvoke("ArrangeBonesTimeover");
    }

    public override bool HaveConfirmArrange()
    {
        // An arrangement counts as confirmed while the time watch is still active.
        return timeWatch.gameObject.activeInHierarchy;
    }
}
