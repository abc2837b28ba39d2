/*
 * Runs the local player's seat at a Classic table. It adds betting buttons, a betting-reservation
 * manager, a chance tracker and a hidden-bone reveal on top of the shared player class. TakeBone
 * records each dealt bone in serverBonesArray, keyed by deal order, and starts its animation.
 * TakeBoneFinish then moves the bone into ownBones; for the fourth bone it chooses between the
 * hidden-open effect and a plain flip. OpenCard picks the arrangement with the best winning
 * average, and the arrange phase maps that order back to deal keys for SendConfirmHand. Betting
 * turns either show the manual buttons or replay a stored reservation through the CS_ methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BQNetOwnerPlayer_Classic : BQNetPlayer_Classic {

	//belows only for owner
	public BQRaiseSlider raiseSlider;
	public BQBettingBtn raiseBtn;
	public BQBettingBtn checkBtn;
	public BQBettingBtn callBtn;
	public BQBettingBtn dieBtn;	//fold btn
	public BQReserveBettingMgr reserveBettingMgr;
	public GameObject bettingBtnGroup;
	public BQChanceTracker chanceTracker;
	public BQHiddenBoneOpener hiddenOpener;
	public BQMadeEffect madeEffect;
	public GameObject submitArrangeBtn; // 패 배치 완료 전송 버튼
	public BQCircleTimeWatch timeWatch;
	
	/// <summary>
	/// While true, ChangeOpenBoneArray returns at once, so the bones cannot be reordered.
	/// FlipThreeBones is the only place here that clears it; resets, hand submission and
	/// SC_OpenCards set it again.
	/// </summary>
	bool bLockChangeBoneArray;

	public override void Awake(){
		base.Awake();
		// Running InitToPlay from Awake hides the effects and gauges and disables betting before
		// the first round.
		InitToPlay();
	}

	public override void Start(){
		base.Start();
		ShowRaiseSlider( false );
	}

	// 오너 플레이어가 붙어있는 오브젝트의 상태가 Active가 되었을 경우.
	public void OnEnable(){
		bettingBtnGroup.SetActive( true );
	}
	
	public void OnDisable(){
		bettingBtnGroup.SetActive( false );
		ShowRaiseSlider( false );
		StopAllCoroutines();
	}

	public override void InitToPlay() {
		base.InitToPlay();
		hiddenOpener.gameObject.SetActive(false);
		closeCardGroup.gameObject.SetActive(false);
		if( madeEffect != null )
			madeEffect.gameObject.SetActive(false);
		
		enableBonecomb.Clear();
		winnerEffect.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		// Stays locked until FlipThreeBones has arranged the first three bones.
		bLockChangeBoneArray = true;

		statusballoon.Active(false);
		timeWatch.Hide();

		// DisableBetting keeps the button group visible but disables every button and hides the
		// reservation manager.
		DisableBetting();
	}


	public override void Reset() {
		StopAllCoroutines();
		// A seated player is switched to the in-play view with round totals zeroed; an empty seat
		// goes to EmptyPlayer. The shared cleanup below runs in both cases, so closeCardGroup,
		// turned on here, ends inactive again.
		if( netPlayerInfo != null ) {
			emptyPlayer.gameObject.SetActive( false );
			inPlay.gameObject.SetActive( true );
			ClearOwnBones();
			closeCardGroup.gameObject.SetActive( true );

			potStacker.gameObject.SetActive(false);	// 판돈에서 올라오는 금액 이펙트
			bettingState.SetActive(false);
			if( madeEffect != null )
				madeEffect.gameObject.SetActive(false);
			if( specialEffect != null )
				specialEffect.gameObject.SetActive(false);

			totalRoundPot = 0;
			curRaisePot	  = 0;
			myRaiseGold   = 0;
			roundRaiseGold = 0;
			bFold= false;
		}else {
			EmptyPlayer();
		}
		//reset
		enableBonecomb.Clear();
		winnerEffect.SetActive(false);
		hiddenOpener.gameObject.SetActive(false);
		closeCardGroup.gameObject.SetActive(false);
		timeLimitGauge.gameObject.SetActive(false);
		bLockChangeBoneArray = true;

		DisableBetting();
		statusballoon.Active(false);
		timeWatch.Hide();
	}

	public override void Blind( long gold ) {
		base.Blind( gold );
		// A new round clears the tracker's odds and brings back the reservation buttons, since no
		// turn has started yet.
		chanceTracker.Reset();
		//betting btn list
		InitReserveBettingBtns();
	}
	
	public override void UpdatePot( long pot ) {
		base.UpdatePot( pot );
	}
	public override void DealThreeBoneFinish() {
		if( netPlayerInfo == null) {
			return;
		}
		
		// Unity cannot start a coroutine on an inactive object, so the flip is skipped while the
		// seat is hidden.
		if( gameObject.activeInHierarchy )
			StartCoroutine( FlipThreeBones() );
	}
	
	IEnumerator FlipThreeBones() {
		
		yield return new WaitForSeconds( 0.5f );
		
		// If no bones arrived during the half-second wait, arrangement stays locked.
		if( ownBones == null || ownBones.Count == 0) {
			yield break;
		}
		
		// 올바른 포지션에 러프하게 나오도록 수정함.
		ArrangeToLeftTopOrder();
		
		if( chanceTracker != null )
			chanceTracker.Calc3BonesProbalbility(ownBones.ToArray(), true);
			
		bLockChangeBoneArray = false;
	}
	
	public override void DealLastBoneStart() {
		base.DealLastBoneStart();
		DisableBetting();
	}
	
	public override void DealLastBoneFinish() {
		base.DealLastBoneFinish();
		InitReserveBettingBtns();
	}
	
	public override void NotifyPlayerAlone() {
		base.NotifyPlayerAlone();
		DisableBetting();
		BQUtil.StopCrtn(this, bettingCrtn);
		statusballoon.Active(false);
		timeWatch.Hide();
	}
	
	public override void TakeBone( BQBoneDeck.Bone bone, bool bHidden ) {
		// A hand holds at most four server bones; a folded player or a full hand ignores further
		// deals.
		if( bFold || serverBonesArray.Count == 4 ) {
			return;	
		}
		// The count before adding serves as both the graphic slot and the key stored below. For
		// example, the third bone arrives with Count 2, is drawn in slot 2 and stored under key 2.
		int boneIndex = serverBonesArray.Count;
		grahpicbones[boneIndex].gameObject.SetActive(true);
		// A hidden or null bone is drawn face down toward closeArranges, and only slot 3 gets the
		// last-bone flag.
		if( bHidden == true || bone == null) {
			grahpicbones[boneIndex].SetBone( -1, -1);

			grahpicbones[boneIndex].StartCoroutine(grahpicbones[boneIndex].DealingCrtn( BQGameMode.active.dealStart,
			                                                                            closeArranges[boneIndex],
			                                                                            boneIndex == 3, netPlayerInfo.IsItMe));
		} else  {
			// 클라이언트가 감지한 netPlayerClassic의 network ID가
			// 클라이언트의 네트워크 ID와 매칭될 경우에만
			if( this.netPlayerInfo != null && netPlayerInfo.IsItMe == true){
				// With three own bones already held, the fourth is dealt with -1 pips and a false
				// final flag. Its face is shown later by TakeBoneFinish; earlier bones animate
				// with their real pips.
				if(ownBones.Count == 3){
					grahpicbones[boneIndex].StartCoroutine(grahpicbones[boneIndex].DealingCrtn( -1, -1, BQGameMode.active.dealStart,
					                                                                           openArranges[boneIndex], true, false));
					
				}else {
					grahpicbones[boneIndex].StartCoroutine(grahpicbones[boneIndex].DealingCrtn( bone.uppip, bone.downpip, BQGameMode.active.dealStart,
					                                                                           openArranges[boneIndex], true, true));
				}
			}
			else{
				// 마스킹 처리
				grahpicbones[boneIndex].SetBone( -1, -1);
				grahpicbones[boneIndex].StartCoroutine(grahpicbones[boneIndex].DealingCrtn(BQGameMode.active.dealStart,
			                                                                               openArranges[boneIndex],
			                                                                               boneIndex == 3 , false));
			}
		}
		// A null bone animates but is not stored, so the count does not advance and the next deal
		// reuses the same slot.
		if(bone != null){
			serverBonesArray.Add(serverBonesArray.Count,bone);
		}
	}
	
	public override void TakeBoneFinish ( BQBones bone ) {
		base.TakeBoneFinish(bone);
		
		if( netPlayerInfo == null ) {
			return;
		}
		// 패가 돌아왔으면 내 패에 넣음
		if( bFold == false) {
			// 오너 플레이어는 서버 패가 넘어오는 순간에 자신의 패를 만든다.
			if( serverBonesArray.Count < 4 ) {				
				// ownBones.Count is the next expected key, so bones enter ownBones strictly in
				// deal order; a key not yet stored is skipped.
				if( serverBonesArray.ContainsKey(ownBones.Count) ) {
					AddOwnBone(serverBonesArray[ownBones.Count]);
				}
			}
			// 공개카드가 4번째로 받는 패는 보여주면 안됨
			else if( chanceTracker != null && chanceTracker.HaveChance()) {
				if( serverBonesArray.ContainsKey(3) ) {
					// 연출을 위한 클래스 호출
					hiddenOpener.gameObject.SetActive(true);
					hiddenOpener.StartHiddenOpen(serverBonesArray[3].uppip, serverBonesArray[3].downpip);
					// Later, HiddenMaskOpened or OnClickOpenCard adds bone 3 and calls OpenCard.
					grahpicbones[3].gameObject.SetActive(false); // 히든 오프너 기능에 맞추어서 우선 안보이게 해 둔다.
				}
			}else{
				StartCoroutine(LastBoneFlip());
			}
		} // end if fold
	}
	
	IEnumerator LastBoneFlip() {
		grahpicbones[3].gameObject.SetActive(true);
		// Waits for the flip to finish, because OpenCard reads ownBones[3], which only exists
		// after AddOwnBone.
		yield return grahpicbones[3].StartCoroutine(grahpicbones[3].FlipCloseCard( serverBonesArray[3]));
		AddOwnBone(serverBonesArray[3]);
		OpenCard(); // 오픈 공개 상황
	}
	
	public override void OnClickOpenCard() {
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card");
		// With fewer than three bones there is nothing to arrange.
		if( bFold || ownBones.Count < 3 ) {
			return;
		}
		
		// While the hidden mask is showing, a click skips the reveal and completes the hand at
		// once; otherwise the click rearranges the bones.
		if( hiddenBoneMask.gameObject.activeInHierarchy ) {
			// 다른 연출을 진행 시키기 위한 hiddenOpener 비활성화
			hiddenOpener.gameObject.SetActive(false);
			AddOwnBone(serverBonesArray[3]);
			grahpicbones[3].SetBone(ownBones[3].uppip, ownBones[3].downpip);
			grahpicbones[3].gameObject.SetActive(true);
			OpenCard();
			return;
		}
		
		ChangeOpenBoneArray();
	}
	
	void AddOwnBone( BQBoneDeck.Bone b ) {
		ownBones.Add(b);
		
		// Once the hand is complete, stale combinations are dropped and the selection is reset to
		// 0, so OpenCard's MakeEnableComb rebuilds them from all four bones.
		if(ownBones.Count == 4)
		{
			// 1차 패나오고 OpenCardFinish받기 전에 Clear
			enableBonecomb.Clear();
			curSelectBonecomb = 0;
		}
	}
	
	public override void ChangeOpenBoneArray() {
		if( bFold || bLockChangeBoneArray) {
			return;
		}
		
		RecursiveArrange();
		RefreshOpenCard();

		// Hand power and the made effect are refreshed only for a full hand.
		if( ownBones.Count == 4 ) {
			if( chanceTracker != null && chanceTracker.gameObject.activeInHierarchy) {
				chanceTracker.Calc4BoneHandsPower(ownBones.ToArray());
			}

			RefreshMadeEffect();
		}	
	}
	public override void OpenCard() {
		// 실행된 곳, 마지막 패가 돌아간 상태
		MakeEnableComb();
		// Must follow MakeEnableComb, because it chooses from enableBonecomb.
		ArrangeByTopwinningavrg();
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card");
		openCardGroup.gameObject.SetActive(true);
		hiddenOpener.gameObject.SetActive(false);
		grahpicbones[3].gameObject.SetActive(true);
		grahpicbones[3].SetBone( ownBones[3].uppip, ownBones[3].downpip);
		
		RefreshOpenCard();
		//자신 패랭크를 표시함
		chanceTracker.Calc4BoneRank(ownBones.ToArray());
	}
	
	public void ArrangeByTopwinningavrg() {
		if( ownBones == null || ownBones.Count == 0)
			return;
		float topWinningavrg = 0;
		float tmpWinningavrg = 0;

		// Strict greater-than keeps the first of equal averages. For example, averages 0.4, 0.7,
		// 0.7 select index 1. If none beats 0, curSelectBonecomb keeps its earlier value.
		for( int com = 0; com < enableBonecomb.Count; com++)
		{
			// 윈 평균을 비교하여 셀렉한다.
			tmpWinningavrg = chanceTracker.Get4BoneWinningAvrg(enableBonecomb[com]);
			if(tmpWinningavrg > topWinningavrg) {
				topWinningavrg = tmpWinningavrg;
				curSelectBonecomb = com;
			}
		}

		// ownBones is rebuilt from the first bonecount bones of the chosen combination, so each
		// combination is expected to hold at least that many.
		int bonecount = ownBones.Count;
		ownBones.Clear();
		// 실제 소지패로 전개함
		for( int i =0; i < bonecount; i++)
			ownBones.Add(enableBonecomb[curSelectBonecomb][i]);
	}
	
	public override void SC_OpenCards( List<int[]> opens, int[] score ) {
		hiddenOpener.gameObject.SetActive(false);
		// ArrangeBonesTimeover가 베팅시간 경과시 콜이 되어야하지만 
		// chiptraker 오픈할때까지 5초 딜레이생김	
		CancelInvoke("ArrangeBonesTimeover");

		if( opens == null || opens.Count == 0) {
			BQUtil.DebugLog("== SC_OpenCards  opens invalid ==" + opens);
			return;
		}
		
		ownBones.Clear();
		
		for(int i= 0; i < opens.Count; i++) {
			// Element 1 of each pair is passed to GetBone first and element 0 second.
			AddOwnBone(BQSingleton<BQBoneDeck>.Instance.GetBone( opens[i][1], opens[i][0] ));
		}
		
		ResultEffect( score );
		// Stays set until SC_StandBy clears it for the next round.
		bLockUpdateGold = true;
		
		if( madeEffect != null )
			madeEffect.gameObject.SetActive(false);
		
		bLockChangeBoneArray = true;
		chanceTracker.Active(true);
	}

	public override void HiddenMaskOpened() {
		// The count check avoids adding bone 3 when it is already in ownBones.
		if( ownBones.Count == 3 )
		{	
			AddOwnBone(serverBonesArray[3]); // 배열에 3번째 요소를 명시적으로 전달하는 형태로 인게임 확률이 있을 때 사용하는 함수.
		}
		OpenCard(); // 오픈 공개 전 내 패를 배열하여 소지함
		RefreshMadeEffect();	// 히든 메이드를 고려해서 따로 보정해준다.
	}

	public void RefreshMadeEffect() {
		if( madeEffect != null)
		{
			eChance chan = BQBoneDeck.HaveSpecial( ownBones.ToArray() );
			// Pip counts stay visible only when HaveSpecial returns NONE; a special hand hides
			// them behind the made effect.
			firstPipCount.enabled = chan == eChance.NONE ? true : false;
			secondPipCount.enabled = chan == eChance.NONE ? true : false;
			madeEffect.Active( chan );
		}
	}
	
	void InitReserveBettingBtns() {
		ShowBettingBtns( false );
		if( reserveBettingMgr != null ) {
			// 레이즈 버튼 등은 오너 플레이어가 보스일 경우에만 예약 버튼을 설치한다.
			reserveBettingMgr.InitReserveBettingBtns( BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat == seatInfo.seatIndex );
		}
	}
	void DisableAllBettingBtns() {
		bettingBtnGroup.SetActive( false );
		if( reserveBettingMgr != null ) {
			reserveBettingMgr.gameObject.SetActive( true );
			// Passes whether the seated player's user_id matches the local user's.
			reserveBettingMgr.DisableAllBettingBtns( netPlayerInfo.user_id == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id );
		}
	}
	
	void DisableBetting() {
		bettingBtnGroup.SetActive( true );
		raiseBtn.SetEnable( false );
		checkBtn.SetEnable( false );
		callBtn.SetEnable( false );
		dieBtn.SetEnable( false );
		
		if( reserveBettingMgr != null ) {
			reserveBettingMgr.gameObject.SetActive( false );
		}
	}
	
	public void ShowBettingBtns( bool bshow ) {
		// With no chips left, betting stays disabled whatever bshow asks. Otherwise the manual
		// buttons and the reservation manager are shown in turn, never together.
		if( seatInfo.chip <= 0 ) {
			DisableBetting();
		}else {
			bettingBtnGroup.SetActive( bshow );
			reserveBettingMgr.gameObject.SetActive( !bshow );
		}
	}
	
	public override void SC_PlayerBettingStart( long prev_raise ) {
		
		base.SC_PlayerBettingStart( prev_raise );
		ShowRaiseSlider( false );
		
		// Without a reservation manager the reservation stays RT_NONE, so the manual buttons
		// appear.
		BQGlobal.eReserveBetType reserve = BQGlobal.eReserveBetType.RT_NONE;
		if( reserveBettingMgr != null ) {
			reserve = reserveBettingMgr.betReservation;
		}
		// 자동 베팅 예약이 지정된 게 없을 경우 수동베팅에 처리한다.
		if( reserve == BQGlobal.eReserveBetType.RT_NONE ) {
			ShowBettingBtns( true );
		}else {
			ManageBettingReservation( reserve, prev_raise );
		}
	}

	public override void SetMaxRaiseAmount(long max) {
		raiseSlider.SetRaiseMax( max );
	}
	
	public override void PlayerBettingEnd() {
		
		base.PlayerBettingEnd();
		ShowBettingBtns( false );
		ShowRaiseSlider( false );
		
		if( reserveBettingMgr != null ) {
			reserveBettingMgr.OwnerPlayerBettingEnd();
		}
		
		raiseBtn.SetGoldStr( string.Empty );
		
		if( seatInfo.chip <= 0 ) {
			DisableBetting();
		}
	}
	
	public override void PlayerRaiseTurnOver() {
		base.PlayerRaiseTurnOver();
		ShowBettingBtns( false );
		ShowRaiseSlider( false );
	}

	public 	override void SC_StandBy( int dealerId ) {
		// Every graphic bone is reattached to this seat's rect and hidden before the new round.
		foreach( BQBones bone in grahpicbones ) {
			bone.AttachTo( rectTrans );
			bone.gameObject.SetActive( false );
		}
		
		StopAllCoroutines();
		
		if( netPlayerInfo != null ) {
			ClearOwnBones();
			emptyPlayer.gameObject.SetActive( false );
			inPlay.gameObject.SetActive( true );
			
			openCardGroup.gameObject.SetActive( true );
			closeCardGroup.gameObject.SetActive( false );
			bettingState.SetActive(false);				// 베팅 상태 표시 오브젝트
			dim_die.gameObject.SetActive(false);	// 폴드 시 플레이어 이미지를 가리는 까만색 이미지
			
			firstPipCount.enabled = false;
			secondPipCount.enabled = false;
			
			DisableAllBettingBtns();
			
			// to set the correct gold to owner;
			List<sUserSeat> newseats = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
			if( this.netPlayerInfo != null && newseats != null ){
				foreach( sUserSeat userseat in newseats ) {
					if( this.netPlayerInfo.user_id == userseat.userId ) {
						// The gold lock must be cleared first so UpdatePlayerGold applies the
						// seat's chip value.
						bLockUpdateGold = false;
						UpdatePlayerGold( userseat.chip );
						break;
					}
				}
			}
			bFold= false;
		}else {
			EmptyPlayer();
		}
		
		// Cleared again so an empty seat also leaves the lock off.
		bLockUpdateGold = false;
	}

	public override void SC_PlayerDie() {
		base.SC_PlayerDie();
		firstPipCount.enabled = false;
		secondPipCount.enabled = false;
		if( openCardGroup != null )
			openCardGroup.gameObject.SetActive( false );
		
		DisableBetting();
	}
	
	//raise
	public override void CS_Raise( long roundPotTotal ) {
		// 플레이어가 Rase 버튼을 누름, roundPotTotal: 베팅 라운드 총 베팅액
		if( raiseSlider.gameObject.activeInHierarchy ) {
			myRaiseGold = raiseSlider.shouldRaiseGold;
			//베팅 단수를 지정하지 않은 상태에서 레이즈 버튼을 눌렸을 때
			if( myRaiseGold == 0 ) {
				// roundRaiseGold들어온 베팅 금액, 아직까지 베팅을 받지 않았을 경우 curBlindGold 금액 베팅
				myRaiseGold = roundRaiseGold > 0 ? roundRaiseGold : BQGameMode.active.roomBlindGold;
			}
			BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo , "RAISE", myRaiseGold );

			// One raise allowance is used per raise sent.
			remainRaise--;
			ShowRaiseSlider( false );
			BQUtil.StopCrtn(this, bettingCrtn);
		}
		else {
			// 보유 포인트가 올인보다 부족한 금액으로 레이즈를 시도했을 경우 처리
			if( seatInfo.chip <= roundRaiseGold ) {
				BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo, "CALL", seatInfo.chip );
				return;
			}

			ShowRaiseSlider( true );

			raiseSlider.SetSlider( this, seatInfo.chip, roundRaiseGold, roundPotTotal );
		}
	}
	
	//call
	public override void CS_Call() {
		base.CS_Call();
		BQUtil.StopCrtn(this, bettingCrtn);
		BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo, "CALL",roundRaiseGold );
	}
	//check
	public override void CS_Check() {
		base.CS_Check();
		BQUtil.StopCrtn(this, bettingCrtn);
		BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo, "CHECK",0 );
	}
	//fold
	public override void CS_Die() {
		base.CS_Die();
		BQUtil.StopCrtn(this, bettingCrtn);
		BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo , "FOLD",0 );
	}
	//allin
	public override void CS_AllIn() {
		base.CS_AllIn();
		BQUtil.StopCrtn(this, bettingCrtn);
		// The RAISE amount is chips minus the amount to call. For example, with 10000 chips and
		// roundRaiseGold 3000, the raise sent is 7000.
		BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo , "RAISE", seatInfo.chip - roundRaiseGold);
	}
	
	//다른 플레이어가 베팅을 끝내면
	public override void OtherPlayerBettingEnd( int betterid, int nextplayerid, string strBetType, long raiseGold ) {
		
		base.OtherPlayerBettingEnd(betterid, nextplayerid, strBetType, raiseGold );
		
		// Only other players' bets refresh the reservation buttons, using this seat's chips and
		// the new raise.
		if( reserveBettingMgr != null && netPlayerInfo.user_id != betterid ) {
			reserveBettingMgr.UpdateReserveBettingBtns( seatInfo.chip, raiseGold );
		}
	}
	
	public override bool ManageBettingReservation( BQGlobal.eReserveBetType reserve, long prev_raise ) {
		// Returns true for any value other than RT_NONE, including values with no branch below;
		// RT_CALLANY takes the same call path as RT_CALL.
		if( reserve != BQGlobal.eReserveBetType.RT_NONE ) {
			if( reserve == BQGlobal.eReserveBetType.RT_FOLD ) {
				CS_Die();
			}else if( reserve == BQGlobal.eReserveBetType.RT_CHECK ) {
				CS_Check();
			}else if( reserve == BQGlobal.eReserveBetType.RT_CALL || reserve == BQGlobal.eReserveBetType.RT_CALLANY ) {
				CS_Call();
			}else if( reserve == BQGlobal.eReserveBetType.RT_ALLIN ) {
				CS_AllIn();
			}
			
			return true;
		}
		
		return false;
	}
	
	//레이즈 슬라이더
	void ShowRaiseSlider( bool bshow ) {
		raiseSlider.gameObject.SetActive( bshow );
	}
	
	public override void BettingStepBtnClicked( long raisegold ) {
		// 단수 버튼은 베팅 상황에서만
		// 클릭되면 해당 금액에 해당되는 숫자를 들고 있도록 한다.
		base.BettingStepBtnClicked( raisegold );
		// A step button sends its raise at once. Zero is replaced by the room blind, without the
		// roundRaiseGold check the slider path makes.
		myRaiseGold = raisegold;
		//베팅 단수를 지정하지 않은 상태에서 레이즈 버튼을 눌렸을 때
		if( myRaiseGold == 0 ) {
			myRaiseGold = BQGameMode.active.roomBlindGold;
		}
		// 클릭된 상황이라면 베팅을 마무리 한다.
		BQGameMode.active.SendPlayerBettingEnd( this.netPlayerInfo , "RAISE", myRaiseGold );
		
		remainRaise--;
		ShowRaiseSlider( false );
		BQUtil.StopCrtn(this, bettingCrtn);
	}
	
	public override void TakeResult() {
		// Only plays the win sound; the base method is not called.
		BQSingleton<BQSoundManager>.Instance.PlaySfx( "action_win_chip" );
	}
	
	public override void ResultEffect( int[] score ) {
		base.ResultEffect( score );// rank score win 상태표시됨
		if( madeEffect != null ) {
			// 히든 오픈
			if( madeEffect.gameObject.activeInHierarchy  ) {
				firstPipCount.enabled = false;
				secondPipCount.enabled = false;
			}
			madeEffect.gameObject.SetActive(false);
		}
	}

	public override void BeginArrangeBones() {
		DisableBetting();

		// 클래식 에이스 베팅 라운드 제한 시긴을 읽어온다.
		float remainTime = BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null ? BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur : 7.1f;
		timeWatch.Active(remainTime,true);
		chanceTracker.Active(false);
		Invoke("ArrangeBonesTimeover", remainTime);
	}
	public void ArrangeBonesTimeover() {
		CS_SendHandsOrder();
	}
	
	public void OnClickSendBoneArrange() {
		CS_SendHandsOrder();
	}

	public void CS_SendHandsOrder() {
		if( ownBones == null || ownBones.Count == 0) {
			return;
		}
		
		// Locking before sending keeps the submitted order from changing afterwards.
		bLockChangeBoneArray = true;
		List<int> orders = new List<int>();
		
		// Each owned bone is matched by idx to its serverBonesArray key, giving deal keys in the
		// current arrangement. For example, if the arranged bones were dealt third, first, fourth
		// and second, the result is [2,0,3,1].
		for( int i= 0; i < ownBones.Count; i++) {
			foreach( KeyValuePair<int,BQBoneDeck.Bone> pair in serverBonesArray ){
				if( ownBones[i].idx == pair.Value.idx ) {
					orders.Add( pair.Key );
				}
			}
		}
		
		BQGameMode.active.SendConfirmHand( orders.ToArray() );
		
		timeWatch.SetCheck(true);
		
		// Cancelling the timeout stops a manual submit from being followed by a second, automatic
		// one.
		CancelInvoke("ArrangeBonesTimeover");
	}
	
	/// <summary>
	/// Sends the same key mapping, but without locking, marking the time watch or cancelling the
	/// timeout.
	/// </summary>
	public void SendHandsOrder() {
		//로컬실행
		if( ownBones == null || ownBones.Count == 0) {
			return;
		}
		
		List<int> orders = new List<int>();
		
		for( int i= 0; i < ownBones.Count; i++) {
			foreach( KeyValuePair<int,BQBoneDeck.Bone> pair in serverBonesArray ){
				if( ownBones[i].idx == pair.Value.idx ) {
					orders.Add( pair.Key );
				}
			}
		}
		
		BQGameMode.active.SendConfirmHand( orders.ToArray() );
	}
	
	public override bool HaveConfirmArrange() {
		// A confirmed arrangement is reported as the time watch being visible.
		return timeWatch.gameObject.activeInHierarchy;
	}
	
	public override void NotifyOwnerSit( bool bdown ) {
		base.NotifyOwnerSit( bdown );
		// Standing up reinitializes the seat.
		if(bdown == false)
			InitToPlay();
	}
}
