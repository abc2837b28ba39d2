/*
 * Runs a scripted, offline tutorial round of a bone-based betting game, feeding fixed seats, bones
 * and bet amounts through the same server-command handlers a live round would use. InitGame fills
 * seats 0, 1, 2 and 6 from inspector data and starts StartTutorialCrtn, which plays blinds, a
 * three-bone deal, a bet round, the last bone, a check round, arranging, opening and a fixed
 * result in order. At each guided step the coroutine begins a BQGameTutseq and polls its bWait
 * flag, while OnNextSeq moves curSeqnum and nexttutseq forward. clientPlayerDics is keyed by seat,
 * playersInRoom by join order (owner first), and dealOrder is rebuilt from clientPlayerDics by
 * RefreshDealOrder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class BQTutoMode_Classic : BQGameMode
{
	/// <summary>
	/// Seat index to player view; seat 0 is the owner and seats 1 to GetMaxPlayer()-1 map to
	/// otherPlayer[seat], occupied or not.
	/// </summary>
	[SerializeField]
	public Dictionary<int, BQTutoPlayer_Classic> clientPlayerDics = new Dictionary<int, BQTutoPlayer_Classic> ();

	/// <summary>
	/// Index order is owner, then otherplayerinfo[0..2]; OnServerCmd_NoticeBettingTurn uses its
	/// seat argument as an index here, so index 0 must stay the owner.
	/// </summary>
	private List<TutoUserInfo> playersInRoom = new List<TutoUserInfo> ();		// 방에 입장해있는 모든 플레이어 리스트.


	public int maxRaiseLimit = 2;

	public Transform chipPanel;

	/// <summary>
	/// Players in the order bones are handed out; filled by RefreshDealOrder and walked by both
	/// deal coroutines, which skip entries that are not alive.
	/// </summary>
	private List<BQTutoPlayer_Classic> dealOrder = new List<BQTutoPlayer_Classic>();

	/// <summary>
	/// Bones per player in the first deal; also the count of ownerplayerbones entries (0..2) read
	/// during that deal.
	/// </summary>
	private const int firstCardCount = 3;

	/// <summary>
	/// Indexed by seat, so it needs at least GetMaxPlayer() entries and at least seven because seat
	/// 6 is used.
	/// </summary>
	public BQTutoPlayer_Classic[] otherPlayer;
	public BQTutoOwnerPlayer_Classic ownerPlayer;
	/// <summary>
	/// Maps bet-type strings to the owner's buttons; "BET" and "RAISE" share one button, and "CALL"
	/// and "CHECK" options both drive the check button.
	/// </summary>
	private Dictionary<string, BQBettingBtn> bettingBtnDic = new Dictionary<string, BQBettingBtn>();

	public bool bObserve;

	public int curDealerIdx;

	public BQTotalPotMgr totalPotMgr;

	public RectTransform dealerMark;

	/// <summary>
	/// Set when the owner's betting turn is announced; OnRaise, OnCall, OnCheckOrCall and OnDie do
	/// nothing while it is false.
	/// </summary>
	private bool bOwnerBetting;


	public RectTransform highLight; 			// 지금 베팅하고 있는 플레이어의 위치를 나타냄.
	private Vector3 orgHightlightLoaclpos;		// 하이라이트 위치를 제자리로 돌리기 위한 변수.

	/// <summary>
	/// Counted down once per RaiseTurnOver call.
	/// </summary>
	private int remainRaisePhase;

	private bool bInit;

	/// <summary>
	/// Handle of the running HighlightCrtn, kept so a new turn can stop the old move before
	/// starting another.
	/// </summary>
	private Coroutine hightlightCrtn;
	/// <summary>
	/// Four bones per player as pip pairs; the owner's entries feed both deals and all four arrays
	/// are shown at the open.
	/// </summary>
	public sTutorialplayerbone[] ownerplayerbones = new sTutorialplayerbone[4];
	public sTutorialplayerbone[] otherplayer1bones = new sTutorialplayerbone[4];
	public sTutorialplayerbone[] otherplayer2bones = new sTutorialplayerbone[4];
	public sTutorialplayerbone[] otherplayer3bones = new sTutorialplayerbone[4];

	public GameObject boneHL_1;
	public GameObject boneHL_2;
	public GameObject boneHL_3;
	public GameObject boneHL_4;
	public GameObject pipscoreHL_1;
	public GameObject pipscoreHL_2;
	public GameObject playerpanelHL;
	public GameObject openbonepanelHL;
	public GameObject handspowerHL;
	public GameObject scorequestionmark;
	public GameObject bone4questionmark;
	public GameObject gameglobaldim;
	public GameObject popglobaldim;

	/// <summary>
	/// Ordered tutorial steps; curSeqnum indexes this array and OnNextSeq never moves past its last
	/// element.
	/// </summary>
	public BQGameTutseq[] seqs;
	private int curSeqnum = 0;
	private BQGameTutseq curGTS;
	public TutoUserInfo ownerplayerinfo;
	public TutoUserInfo[] otherplayerinfo;
	/// <summary>
	/// Seat at which RefreshDealOrder stops; with 0 the owner is dealt to last.
	/// </summary>
	private int curbossidx = 0;

	/// <summary>
	/// Pot list handed to totalPotMgr.SetTotalPot; holds the one shared pot.
	/// </summary>
	private List<sBettingPot> tutobettingpot = new List<sBettingPot>();
	/// <summary>
	/// Subtracted by the owner's pot to get the amount to call in OnServerCmd_NoticeBettingTurn.
	/// </summary>
	private long totalbetamount = 0;
	/// <summary>
	/// Single pot shared by all four players; rebuilt with a larger per-player amount after the
	/// first bet round.
	/// </summary>
	private sBettingPot pot = new sBettingPot();
	/// <summary>
	/// Step the tutorial coroutine is waiting on; its bWait turning true releases the wait loop.
	/// </summary>
	private BQGameTutseq nexttutseq;

	private static Dictionary<string, int> hr;



	/// <summary>
	/// Registers this as the active mode, wires the bet buttons, and hides the owner seat and every
	/// highlight overlay until InitGame shows what the script needs.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();

		BQGameMode.active = this;


		// BET and RAISE point at the same button, so enabling either option lights one button.
		bettingBtnDic.Add ("RAISE", ownerPlayer.raiseBtn);
		bettingBtnDic.Add("BET", ownerPlayer.raiseBtn);
		bettingBtnDic.Add ("CALL", ownerPlayer.callBtn);
		bettingBtnDic.Add ("CHECK", ownerPlayer.checkBtn);
		bettingBtnDic.Add ("FOLD", ownerPlayer.dieBtn);

		ownerPlayer.gameObject.SetActive (false);

		// Saved before any highlight coroutine runs so RestoreHighlightPosCrtn has a true home
		// position.
		orgHightlightLoaclpos = highLight.localPosition;

		this.boneHL_1.SetActive (false);
		this.boneHL_2.SetActive (false);
		this.boneHL_3.SetActive (false);
		this.boneHL_4.SetActive (false);
		this.pipscoreHL_1.SetActive (false);
		this.pipscoreHL_2.SetActive (false);
		this.playerpanelHL.SetActive (false);
		this.openbonepanelHL.SetActive (false);
		this.handspowerHL.SetActive (false);
		this.scorequestionmark.SetActive (false);
		this.bone4questionmark.SetActive (false);
		this.gameglobaldim.SetActive (false);
		this.popglobaldim.SetActive (false);

		// Passing true also collects buttons on inactive objects, so buttons shown later start
		// disabled as well.
		Button[] bts = this.gameObject.GetComponentsInChildren<Button> (true);

		foreach(Button bt in bts)
		{
			bt.enabled = false;
		}
	}


	// Use this for initialization
	public override void Start ()
	{
		// Loads data and prepares the bone deck before InitGame, because the deal coroutines look
		// bones up from BQBoneDeck.Instance.
		base.Start ();

		BQDataManager.Instance.LoadData();

		if (BQBoneDeck.Instance != null)
		{
			BQBoneDeck.Instance.Init();
		}

		// No server player list exists here; seats come from the inspector fields instead.
		InitGame(null);
	}

	public override void InitGame (List<UserInfo> players)
	{
		base.InitGame (players);

		bOwnerBetting = false;
		bInit = true;

		// All tutorial amounts are multiples of this blind: 8x for the bet, 4x for the blind pot.
		roomBlindGold = 1000;
		
		totalPotMgr.Reset();

		StartCoroutine(RestoreHighlightPosCrtn());



		// Only seats 0, 1, 2 and 6 get players; the seat numbers here must match those used in the
		// scripted bets below.
		this.ownerPlayer.gameObject.SetActive (true);
		this.ownerPlayer.SetInfo (this.ownerplayerinfo);

		this.otherPlayer[1].gameObject.SetActive(true);
		this.otherPlayer[1].SetInfo (this.otherplayerinfo[0]);

		this.otherPlayer[2].gameObject.SetActive(true);
		this.otherPlayer[2].SetInfo (this.otherplayerinfo[1]);

		this.otherPlayer[6].gameObject.SetActive(true);
		this.otherPlayer[6].SetInfo (this.otherplayerinfo[2]);

		// Dictionary.Add throws on an existing key, so InitGame must run only once per instance.
		clientPlayerDics.Add(0, ownerPlayer);

		// Every seat from 1 up is registered, even unused ones, which are emptied so IsAlive
		// checks later skip them.
		for (int i = 1; i < GetMaxPlayer (); i++)
		{
			clientPlayerDics.Add (i, otherPlayer[i]);

			if (otherPlayer [i].tutPlayerInfo == null)
			{
				otherPlayer [i].EmptyPlayer();
			}
		}

		RefreshDealOrder ();

		playersInRoom.Add (this.ownerplayerinfo);

		playersInRoom.Add (this.otherplayerinfo[0]);
		playersInRoom.Add (this.otherplayerinfo[1]);
		playersInRoom.Add (this.otherplayerinfo[2]);

		// Runs the whole scripted round; InitGame returns right away while it plays out over
		// frames.
		StartCoroutine (StartTutorialCrtn ());
	}





	/// <summary>
	/// The scripted round; each step yields until its animations or the learner's action finish, so
	/// the order below is the order the player sees.
	/// </summary>
	IEnumerator StartTutorialCrtn()
	{
		RefreshDealOrder ();

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && pair.Value.IsAlive ())
			{
				pair.Value.SC_StandBy (0);
			}
		}

		yield return new WaitForSeconds (2f);

		// seq 0 : 스타트 버튼 눌러야함.
		curSeqnum = 0;
		// Step 0 is begun directly; later steps rely on OnNextSeq having advanced nexttutseq
		// before the coroutine begins it.
		this.seqs[curSeqnum].BeginSeq();
		this.nexttutseq = this.seqs[curSeqnum];
		// Polls once per frame until the current step sets bWait, such as after the learner
		// presses start.
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}

		// seq 1 : 실버백버튼 흔들리면서 선이 같이그려짐.
		MoveDealerMark(clientPlayerDics[0].GetDealerMarkPos());

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && pair.Value.IsAlive ())
			{
				// Each live seat posts the 1000 blind before chips are gathered.
				pair.Value.Blind (roomBlindGold);
			}
		}

		StartCoroutine(BlindSoundCrtn());


		// Blind 치고 칩 모으기.
		yield return StartCoroutine(GatherBlindChips());		


		// 전체 팟증가
		UpdateTotalPot(roomBlindGold * 4);

		yield return new WaitForSeconds(0.6f);

		// 배팅 팟 정보 만들기.
		pot.eachBettedAmount = roomBlindGold;
		// Pot members are player indices 0..3, not seat numbers.
		pot.players = new int[4];
		for (int i = 0; i < 4; i++)
		{
			pot.players[i] = i;
		}
		tutobettingpot.Add(pot);
		totalPotMgr.Reset ();
		totalPotMgr.SetTotalPot (this.tutobettingpot);


		// 3장 나눠주기.			
		yield return StartCoroutine(FirstDealThreeCardCrtn());	// Deal 3 card.


		// 이제 owner player의 턴, 사용가능한 행동은 베트밖에 없음.
		List<string> betoption = new List<string> ();
		betoption.Add ("BET");

		// Owner at index 0 gets only BET, with its own chip count as the raise limit.
		this.OnServerCmd_NoticeBettingTurn(betoption, 0, ownerplayerinfo.chip);

		// seq 2:  베팅버튼을 시선으로 터치를 유도함.
		yield return new WaitForSeconds(1.3f);

		// bWait is cleared after BeginSeq so this loop waits for the step to set it again.
		this.nexttutseq.BeginSeq ();
		this.nexttutseq.bWait = false;
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}

		// The owner's action is shown as a call of 8000 (8 x 1000).
		this.OnServerCmd_NoticeBettingAction (0, 0, "CALL", roomBlindGold * 8,false);

		yield return new WaitForSeconds (0.3f);
		
		//seq 3 : 베팅 수행. 나머지 3명이 베팅
		yield return StartCoroutine(TutorialSeq_firstbet ());

		// 칩 모으기
		yield return StartCoroutine(GatherChips());	

		// After the bet round each player has 1000 + 8000 = 9000 in; four players make 36000, the
		// prize used in TutorialSeq_Result.
		long lasteachbettedamount = pot.eachBettedAmount;

		// Resetting to default drops the old players array before a new one is built.
		pot = default(sBettingPot);
		pot.eachBettedAmount = lasteachbettedamount + roomBlindGold * 8;

		pot.players = new int[4];
		for (int i = 0; i < 4; i++)
		{
			pot.players[i] = i;
		}
		// Cleared first so the manager gets exactly one pot, not the blind pot plus this one.
		tutobettingpot.Clear ();
		tutobettingpot.Add (pot);
		totalPotMgr.SetTotalPot (this.tutobettingpot);

		// seq 4 <-used 마지막 카드 나눠줌.
		yield return StartCoroutine(DealLastBone());

		// seq 5 <- used 이제 오너 플레이어 턴, 사용가능한 행동은 체크밖에 없음.
		yield return new WaitForSeconds(1f);

		betoption.Clear();
		betoption.Add("CHECK");

		// Second round offers only CHECK to the owner.
		this.OnServerCmd_NoticeBettingTurn(betoption, 0, ownerplayerinfo.chip);		
		

		//seq 6 : 체크 버튼 터치를 유도.
		this.nexttutseq.BeginSeq();
		this.nexttutseq.bWait = false;
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}

		this.OnServerCmd_NoticeBettingAction(0, 0, "CHECK", 0,false);

		// seq 7 : 마지막 베팅수행. 나머지 3명이 체크.
		yield return StartCoroutine(TutorialSeq_Lastbet ());


		// 이제 족보배치 코드로~
		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && pair.Value.IsAlive ())
			{
				pair.Value.BeginArrangeBones ();
			}
		}

		// 버튼 꺼주기.
		foreach (KeyValuePair<string, BQBettingBtn> pair in bettingBtnDic)
		{
			if (pair.Value != null)
			{
				pair.Value.SetEnable(false);
			}
		}

		// seq 8 <-
		this.nexttutseq.BeginSeq();
		this.nexttutseq.bWait = false;
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}
		
		// 정답대로 오너플레이어 본배치 
		yield return StartCoroutine(TutorialSeq_SubmitArrange());

		yield return StartCoroutine(TutorialSeq_OpenHands());

		this.nexttutseq.BeginSeq();
		this.nexttutseq.bWait = false;
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}

		yield return StartCoroutine(this.TutorialSeq_Result());

		this.nexttutseq.BeginSeq();
		this.nexttutseq.bWait = false;
		while (this.nexttutseq.bWait == false)
		{
			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Seats 1, 2 and 6 each start a turn and call 8000 one second apart; better ids 1..3 are index
	/// positions while the seat arguments are 1, 2 and 6.
	/// </summary>
	IEnumerator TutorialSeq_firstbet()
	{
		this.otherPlayer[1].SC_PlayerBettingStart (roomBlindGold * 8);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (1, 1, "CALL", roomBlindGold * 8, false);

		this.otherPlayer[2].SC_PlayerBettingStart (roomBlindGold * 8);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (2, 2, "CALL", roomBlindGold * 8, false);
		
		this.otherPlayer[6].SC_PlayerBettingStart (roomBlindGold * 8);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (3, 6, "CALL", roomBlindGold * 8, false);

		yield return null;
	}

	/// <summary>
	/// Same three seats in the same order, each checking for 0.
	/// </summary>
	IEnumerator TutorialSeq_Lastbet()
	{
		this.otherPlayer[1].SC_PlayerBettingStart (0);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (1, 1, "CHECK", 0, false);

		this.otherPlayer[2].SC_PlayerBettingStart (0);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (2, 2, "CHECK", 0, false);

		this.otherPlayer[6].SC_PlayerBettingStart (0);
		yield return new WaitForSeconds(1f);
		this.OnServerCmd_NoticeBettingAction (3, 6, "CHECK", 0, false);
		yield return null;
	}

	/// <summary>
	/// Confirms in the order owner, seat 1, seat 6, seat 2, 0.3 s apart, with a longer final pause
	/// before the open.
	/// </summary>
	IEnumerator TutorialSeq_SubmitArrange()
	{
		// seq 9-1
		this.ownerPlayer.SC_ConfirmHandsOrder ();
		yield return new WaitForSeconds (0.3f);

		// seq 9-2
		this.otherPlayer [1].SC_ConfirmHandsOrder ();
		yield return new WaitForSeconds (0.3f);

		// seq 9-3
		this.otherPlayer [6].SC_ConfirmHandsOrder ();
		yield return new WaitForSeconds (0.3f);

		// seq 9-4
		this.otherPlayer [2].SC_ConfirmHandsOrder ();
		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Each seat shows its fixed four bones at once, then one second is allowed for the reveal.
	/// </summary>
	IEnumerator TutorialSeq_OpenHands()
	{
		// seq 10
		this.ownerPlayer.OpenHands (this.ownerplayerbones, null);
		this.otherPlayer [1].OpenHands (this.otherplayer1bones, null);
		this.otherPlayer [2].OpenHands (this.otherplayer2bones, null);
		this.otherPlayer [6].OpenHands (this.otherplayer3bones, null);
		yield return new WaitForSeconds (1f);

	}

	/// <summary>
	/// Builds a fixed result where seats 0 and 2 split the 36000 pot, 18000 each; only winners
	/// present in clientPlayerDics are notified.
	/// </summary>
	IEnumerator TutorialSeq_Result()
	{
		List<sPotResult> listPotResult = new List<sPotResult> ();
		BQSingleton<BQSoundManager>.Instance.PlaySfx("win_1", false);
		sPotResult resultpot = new sPotResult();
		resultpot.pot_winner = new Dictionary<int, long>();
		resultpot.pot_winner.Add(0	, 18000);
		resultpot.pot_winner.Add(2, 18000);
		resultpot.prize_total = 36000;
		listPotResult.Add(resultpot);

		foreach (sPotResult potResult in listPotResult)
		{
			foreach (KeyValuePair<int, long> p in potResult.pot_winner)
			{
				if (this.clientPlayerDics.ContainsKey(p.Key))
				{
					clientPlayerDics[p.Key].NotifyWin();
				}
			}
		}


		// Started on the pot manager, so the payout animation runs on that object while this
		// coroutine keeps its 3 s pause.
		totalPotMgr.StartCoroutine(totalPotMgr.SetResultPot(listPotResult));


		yield return new WaitForSeconds (3f);

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && pair.Value.IsAlive ())
			{
				pair.Value.SC_StandBy (0);
			}
		}

	}



	/// <summary>
	/// Deals round-robin: three passes over dealOrder, one bone per live player per pass, 0.1 s
	/// apart; with four players that is 12 bones over about 1.2 s plus a 0.8 s settle.
	/// </summary>
	IEnumerator FirstDealThreeCardCrtn ()
	{
		float delay = 0.1f;
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (p != null && p.IsAlive())
			{
				p.DealThreeBoneStart ();
			}
		}

		for (int i = 0; i < firstCardCount; i++)
		{
			foreach (BQTutoPlayer_Classic p in dealOrder) 
			{
				if(p != null && p.IsAlive())
				{
					if (p.tutPlayerInfo.IsItMe) {
						// Only the owner gets a real bone, looked up by pass index i in
						// ownerplayerbones; other seats get null with the flag true.
						p.TakeBone (BQBoneDeck.Instance.GetBone (ownerplayerbones [i].uppip, ownerplayerbones [i].downpip), false);
					} else {
						p.TakeBone (null, true);
					}
					yield return new WaitForSeconds (delay);
				}
			}
		}
				
		yield return new WaitForSeconds (0.8f);

		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if(p != null && p.IsAlive())
				p.DealThreeBoneFinish ();
		}
	}

	/// <summary>
	/// One pass handing each live player a fourth bone; the owner's comes from ownerplayerbones[3].
	/// </summary>
	IEnumerator DealLastBone ()
	{
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if(p != null && p.IsAlive())
				p.DealLastBoneStart ();
		}

		foreach (BQTutoPlayer_Classic p in dealOrder) 
		{
			if(p != null && p.IsAlive())
			{
				if (p.tutPlayerInfo.IsItMe) {
					p.TakeBone (BQBoneDeck.Instance.GetBone (ownerplayerbones [3].uppip, ownerplayerbones [3].downpip), false);
				} else {
					p.TakeBone (null, true);
				}
				yield return new WaitForSeconds (0.07f);
			}
		}

		yield return new WaitForSeconds (0.8f);		//본 움직이는 시간

		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if(p != null && p.IsAlive())
				p.DealLastBoneFinish ();
		}
	}

	IEnumerator GatherBlindChips()
	{
		// Short pause so the blind chips are on the table before they are swept.
		yield return new WaitForSeconds (0.5f);
		yield return StartCoroutine (GatherChips());
	}

	/// <summary>
	/// Moves the highlight home in parallel, sweeps every live player's pot stack into the total
	/// pot, and waits for the manager only when something was swept.
	/// </summary>
	IEnumerator GatherChips()
	{
		StartCoroutine(RestoreHighlightPosCrtn());

		bool bGather = false;
		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && pair.Value.HasPot () && pair.Value.IsAlive())
			{
				totalPotMgr.GatherPots (pair.Value.potStacker);
				bGather = true;
			}
		}
		if (bGather)
		{
			yield return totalPotMgr.StartCoroutine (totalPotMgr.WaitGatherChipFinishCrtn ());				
		}
		// Runs even when nothing was gathered, so players always get PlayerGatherChipOver.
		this.GatherChipFinish ();


	}


	// 다은 베팅할 사람 정보 넘겨주기.
	TutoUserInfo NextPlayer(TutoUserInfo cur)
	{

		// Finds cur by user_id and steps one past it; if cur is last or absent the index wraps to
		// 0. Then the first non-null entry from there onward is returned, wrapping round, so with
		// four entries and cur at index 3 the result is index 0.
		int curindex = 0;
		curindex = 0;

		for (; curindex < this.playersInRoom.Count; curindex++) {

			if (this.playersInRoom [curindex] != null && this.playersInRoom [curindex].user_id == cur.user_id) {
				
				curindex++;
				break;
			}
		}
		

		if (curindex >= this.playersInRoom.Count)
		{
			curindex = 0;
		}

		for (int i = curindex; i < this.playersInRoom.Count; i++)
		{
			
			if (this.playersInRoom [i] != null) {
				return this.playersInRoom [i];
			}
		}

		for (int i = 0; i < curindex; i++)
		{
			if (this.playersInRoom [i] != null) {
				return this.playersInRoom [i];
			}
		}

		// Reached only when every entry is null.
		return null;

	}

	bool CanContinueRaise()
	{
		return true;
	}

	public override void SendConfirmHand (int[] handOrder)
	{
		// Forwards to the scene only when a hand order was given; a null order is ignored after
		// the base call.
		base.SendConfirmHand (handOrder);

		if (handOrder != null)
		{
			UIBaseScene.active.SendToServer_ConfirmHand (handOrder);
		}
	}

	public override void RaiseTurnOver()
	{
		base.RaiseTurnOver ();

		// Decrements once per call, then tells each non-null player the raise turn ended.
		remainRaisePhase--;

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics) 
		{
			if (pair.Value != null) 
			{
				pair.Value.PlayerRaiseTurnOver ();
			}
		}
	}

	public override void GatherChipFinish ()
	{
		base.GatherChipFinish ();

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics) 
		{
			if (pair.Value != null) 
			{
				pair.Value.PlayerGatherChipOver ();
			}
		}
	}

	/// <summary>
	/// Opens cards of every registered player that has not folded, including empty seats.
	/// </summary>
	public override void OpenHands ()
	{
		base.OpenHands ();

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null && !pair.Value.bFold)
			{
				pair.Value.OpenCard ();
			}
		}
	}

	public void OnReset ()
	{

	}
	
	
	/// <summary>
	/// A null user is ignored; a seatnum that is not a key in clientPlayerDics throws.
	/// </summary>
	void UpdateUserInfo (int seatnum, TutoUserInfo user)
	{
		if (user != null)
		{
			user.seatNum = seatnum;
			clientPlayerDics [seatnum].SetInfo (user);
		}
	}

	// 서버에서 받은 딜러의 포지션을 기준으로 딜러부터~  차례대로 플레이어들을 담는다. ( 딜러가 1이면, 1 -> 5 -> 3 -> 4 .. )

	public void RefreshDealOrder()
	{
		// Starts at seat 1 and wraps at GetMaxPlayer() to 0, stopping after curbossidx is added;
		// with GetMaxPlayer() of 7 and curbossidx 0 the order is 1, 2, 3, 4, 5, 6, 0. curbossidx
		// must be below GetMaxPlayer() or the loop never ends.
		dealOrder.Clear ();

		int sp = 0;
		while (true)
		{
			sp++;
			if (sp == GetMaxPlayer ())
			{
				sp = 0;				
			}

			if (clientPlayerDics.ContainsKey (sp))
			{
				dealOrder.Add (clientPlayerDics [sp]);
			}

			if (sp == curbossidx)
			{
				break;
			}
		}
	}

	/// <summary>
	/// nBettingSeat indexes both playersInRoom and clientPlayerDics, which agree only for seat 0,
	/// the owner, as used here.
	/// </summary>
	public override void OnServerCmd_NoticeBettingTurn(List<string> optionList, int nBettingSeat, long nRaiseMax)
	{
		base.OnServerCmd_NoticeBettingTurn(optionList, nBettingSeat, nRaiseMax);

		// 자신이 배팅할 차례일 경우 UI 갱신
		if (this.playersInRoom [nBettingSeat].IsItMe)
		{
			// 모든 버튼 Disable
			foreach (var item in bettingBtnDic)
			{
				// All buttons are turned off first so only the options offered this turn end up
				// enabled.
				item.Value.SetEnable( false );
			}

			// 자기 자신 배팅 턴
			if (!clientPlayerDics.ContainsKey (nBettingSeat))	// observe mode
				return;

			// Amount the owner needs to match the table; for example 8000 bet with 1000 in gives
			// 7000.
			_curRaiseGold = this.totalbetamount - this.ownerPlayer.userPot;

			// Fold stays available whatever options arrive.
			bettingBtnDic[ "FOLD" ].SetEnable(true);		// 폴드는 무조건 활성화.

			// 기본 Call 버튼 비활성화
			bettingBtnDic[ "CALL" ].SetEnable(false);
			bettingBtnDic[ "CALL" ].SetText(LanguageManager.Instance.GetTextValue("Game.CallAny"));


			// 자기 자신의 보유 칩이 현재 콜해야없 배팅 양보다 많을 경우.
			if (clientPlayerDics [nBettingSeat].GetRemainBuyinChip() > _curRaiseGold)
			{
				// Options without a button in bettingBtnDic are skipped; CALL and CHECK both
				// enable the check button and only its label and gold text differ.
				foreach ( var opt in optionList )
				{
					if (bettingBtnDic.ContainsKey (opt))
					{
						if ( opt == "BET" )
						{
							bettingBtnDic[ opt ].SetEnable(true);
							bettingBtnDic[ "BET" ].SetText(LanguageManager.Instance.GetTextValue("Game.Bet"));
						}
						else if( opt == "RAISE" )
						{
							bettingBtnDic[ opt ].SetEnable(true);
							bettingBtnDic[ "RAISE" ].SetText(LanguageManager.Instance.GetTextValue("Game.Raise"));
						}
						else if( opt == "CALL" || opt == "CHECK" )
						{
							bettingBtnDic[ "CHECK" ].SetEnable(true);

							if (opt == "CALL")
							{
								bettingBtnDic [ "CHECK"].SetText (LanguageManager.Instance.GetTextValue ("Game.Call"));
								if (_curRaiseGold > 0)
								{
									// Gold text is set only when something is owed; a zero call
									// keeps the previous string.
									bettingBtnDic [ "CHECK"].SetGoldStr (BQUtil.ConvertGoldstring(_curRaiseGold, true));
								}

							}
							else
							{
								bettingBtnDic [ "CHECK"].SetText (LanguageManager.Instance.GetTextValue ("Game.Check"));
								bettingBtnDic [ "CHECK"].SetGoldStr (string.Empty);
							}
						}
					}
				}
			}
			else
			{
				// When remaining chips do not exceed the call amount, the raise button alone is
				// offered, labelled all-in.
				bettingBtnDic [ "RAISE"].SetEnable (true);
				bettingBtnDic [ "RAISE"].SetText (LanguageManager.Instance.GetTextValue ("Game.Allin"));
			}

			bOwnerBetting = true;

			BQSingleton<BQSoundManager>.Instance.PlaySfx( "alarm_my_turn", false);
		}

		// Runs for every seat's turn, not only the owner's, to start its timer and move the
		// highlight.
		clientPlayerDics[nBettingSeat].SetMaxRaiseAmount( nRaiseMax );
		clientPlayerDics[nBettingSeat].SC_PlayerBettingStart( _curRaiseGold );
		if (hightlightCrtn != null)
		{
			StopCoroutine (hightlightCrtn);
		}
		// The previous highlight move is stopped first so two coroutines never pull the marker
		// toward different seats.
		hightlightCrtn = StartCoroutine (HighlightCrtn (clientPlayerDics [nBettingSeat].GetHighlightPos()));




		// 그룹채팅 메시지용
		if (clientPlayerDics[nBettingSeat] != ownerPlayer && ownerPlayer.IsAlive())
		{
			// Lets the owner's chat view show another player's turn.
			ownerPlayer.OtherPlayerBettingStart(playersInRoom[nBettingSeat].user_id, _curRaiseGold);
		}

	}


	public override void OnServerCmd_NoticeBettingAction(int nBetterId, int nSeatNum, string strBetType, long nRaiseAmount, bool bAllIn )
	{
		base.OnServerCmd_NoticeBettingAction(nBetterId, nSeatNum, strBetType, nRaiseAmount, bAllIn);

		string sfx_id = string.Empty;
		string voice_id = string.Empty;

		// All-in takes precedence over the bet type string.
		if(bAllIn)
		{
			clientPlayerDics[nSeatNum].SC_PlayerAllIn();
			sfx_id = "action_allin";
			voice_id = "allin";
		}
		else
		{
			switch (strBetType)
			{
			case "BET":
				clientPlayerDics[nSeatNum].SC_PlayerRaise(nRaiseAmount, true );
				sfx_id = "action_bet";
				voice_id = "bet";
				break;
			case "RAISE":
				clientPlayerDics[nSeatNum].SC_PlayerRaise(nRaiseAmount, false );
				sfx_id = "action_raise";
				voice_id = "raise";
				break;
			case "CALL":
				
				clientPlayerDics[nSeatNum].SC_PlayerCall(nRaiseAmount);
				sfx_id = "action_call";
				voice_id = "call";
				break;
			case "CHECK":

				clientPlayerDics[nSeatNum].SC_PlayerCheck();
				sfx_id = "action_check";
				voice_id = "check";
				break;
			case "FOLD":

				clientPlayerDics[nSeatNum].SC_PlayerDie();
				sfx_id = "action_fold";
				voice_id = "fold";
				break;
			}
		}
		
		// An unrecognised bet type leaves both ids empty, so no sound plays.
		if( sfx_id != string.Empty ) BQSingleton<BQSoundManager>.Instance.PlaySfx( sfx_id, false);
		if( voice_id != string.Empty ) BQSingleton<BQSoundManager>.Instance.PlayGameVoice( voice_id );

		if( ownerPlayer.IsAlive())
		{
			ownerPlayer.OtherPlayerBettingEnd( nBetterId, 0, strBetType, nRaiseAmount);
		}
	}

	public override void OnServerCmd_LastHand (int[] lastCard)
	{
		base.OnServerCmd_LastHand (lastCard);

		// lastCard is not used; the bones come from ownerplayerbones, and the deal starts without
		// waiting.
		StartCoroutine(DealLastBone());
	}

	public override void OnServerCmd_OpenHands(Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult)
	{
		base.OnServerCmd_OpenHands(openHands, listPotResult);

		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null)
			{
				pair.Value.Reset ();
			}
		}

		// Hand power is the first score when above 100, 99 when both scores are 9, otherwise 0;
		// the highest across all hands chooses the sound, so powers 99 and 0 play the "double"
		// voice.
		int handsPower = 0;
		foreach ( var item in openHands )
		{
			if(clientPlayerDics.ContainsKey(item.Key))
			{
				clientPlayerDics[item.Key].SC_OpenCards( item.Value.cards, item.Value.handScore );
			}
			else
			{
				BQUtil.DebugLog ("!! Invalid User Seat idx = " + item.Key.ToString ());
			}

			int tHandPower = 0; 
			if (item.Value.handScore[0] > 100)
				tHandPower = item.Value.handScore[0];
			else if (item.Value.handScore[0] == 9)
			{
				if (item.Value.handScore[1] == 9)
				{
					tHandPower = 99;
				}
			}

			if (handsPower < tHandPower)
			{
				handsPower = tHandPower;
			}
				
		}

		// No special hand plays the plain win sound; a power matching no case plays nothing.
		if(handsPower == 0)
			BQSingleton<BQSoundManager>.Instance.PlaySfx("win_1", false);
		else
		{
			switch(handsPower)
			{
				case 99:
					BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("double");
					BQSingleton<BQSoundManager>.Instance.PlaySfx("win_2", false);
					break;
				case (int)eRule.HIGH_CARDS:
					BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("bigcards");
					BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
					break;
				case (int)eRule.LOW_CARDS:
					BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("smallcards");
					BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
					break;
				case (int)eRule.TWINS:
					BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("twins");
					BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
					break;
				case (int)eRule.SIXDEVIL:
					BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("sixdevils");
					BQSingleton<BQSoundManager>.Instance.PlaySfx("win_4", false);
					break;
			}
		}

		foreach (sPotResult potResult in listPotResult)
		{
			foreach ( KeyValuePair<int, long> p in potResult.pot_winner )
			{
				if(clientPlayerDics.ContainsKey(p.Key))
				{
					clientPlayerDics[p.Key].NotifyWin();
				}
			}
		}

		totalPotMgr.StartCoroutine(totalPotMgr.SetResultPot( listPotResult ));
	}

	/// <summary>
	/// Same steps as OnServerCmd_OpenHands without the base-class call, for running the open from
	/// tutorial steps.
	/// </summary>
	public void Tutseq_OpenHands(Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult)
	{
		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			if (pair.Value != null)
			{
				pair.Value.Reset ();
			}
		}

		int handsPower = 0;
		foreach ( var item in openHands )
		{
			if(clientPlayerDics.ContainsKey(item.Key))
			{
				clientPlayerDics[item.Key].SC_OpenCards( item.Value.cards, item.Value.handScore );
			}
			else
			{
				BQUtil.DebugLog ("!! Invalid User Seat idx = " + item.Key.ToString ());
			}

			int tHandPower = 0; 
			if (item.Value.handScore[0] > 100)
				tHandPower = item.Value.handScore[0];
			else if (item.Value.handScore[0] == 9)
			{
				if (item.Value.handScore[1] == 9)
				{
					tHandPower = 99;
				}
			}

			if (handsPower < tHandPower)
			{
				handsPower = tHandPower;
			}

		}

		if(handsPower == 0)
			BQSingleton<BQSoundManager>.Instance.PlaySfx("win_1", false);
		else
		{
			switch(handsPower)
			{
			case 99:
				BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("double");
				BQSingleton<BQSoundManager>.Instance.PlaySfx("win_2", false);
				break;
			case (int)eRule.HIGH_CARDS:
				BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("bigcards");
				BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
				break;
			case (int)eRule.LOW_CARDS:
				BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("smallcards");
				BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
				break;
			case (int)eRule.TWINS:
				BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("twins");
				BQSingleton<BQSoundManager>.Instance.PlaySfx("win_3", false);
				break;
			case (int)eRule.SIXDEVIL:
				BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice("sixdevils");
				BQSingleton<BQSoundManager>.Instance.PlaySfx("win_4", false);
				break;
			}
		}

		foreach (sPotResult potResult in listPotResult)
		{
			foreach ( KeyValuePair<int, long> p in potResult.pot_winner )
			{
				if(clientPlayerDics.ContainsKey(p.Key))
				{
					clientPlayerDics[p.Key].NotifyWin();
				}
			}
		}

		totalPotMgr.StartCoroutine(totalPotMgr.SetResultPot( listPotResult ));
	}

	// raise
	public void OnRaise()
	{
		if(bOwnerBetting)
		{
			// Passes the current total pot to the owner's raise.
			ownerPlayer.CS_Raise( _totalPot );
		}
	}

	// call
	public void OnCall()
	{
		if(bOwnerBetting)
		{
			ownerPlayer.CS_Call();
		}
	}

	// check or call
	public void OnCheckOrCall()
	{
		if(bOwnerBetting)
		{
			// Chooses check or call by comparing the button's label with the localized check text,
			// so it depends on the label set in OnServerCmd_NoticeBettingTurn; any other label
			// calls.
			string strBtType = bettingBtnDic[ "CHECK" ].GetText();
			if(  strBtType == LanguageManager.Instance.GetTextValue ("Game.Check") )
			{
				ownerPlayer.CS_Check();
			}
			else
			{
				ownerPlayer.CS_Call();
			}
		}
	}

	// die
	public void OnDie()
	{
		if(bOwnerBetting)
		{
			ownerPlayer.CS_Die();
		}
	}

	public void MoveDealerMark(Vector3 to, bool bfix = false)
	{
		dealerMark.gameObject.SetActive (true);
		// With bfix the mark is only shown, not moved.
		if (bfix)
		{
			
		}
		else
		{
			StartCoroutine (MoveDealerMarkCrtn (to, 0.7f));
		}
	}

	/// <summary>
	/// Eases toward the target at a fraction of deltaTime times 8 per frame (about 0.13 at 60 fps),
	/// then snaps to it once dur has passed.
	/// </summary>
	public IEnumerator MoveDealerMarkCrtn(Vector3 to, float dur)
	{
		float elapse = 0;
		float speed = 8f;


		while (elapse < dur)
		{
			dealerMark.position = Vector3.Lerp (dealerMark.position, to, Time.deltaTime * speed);
			elapse += Time.deltaTime;
			yield return null; 
		}

		dealerMark.position = to;
	}

	/// <summary>
	/// Returns null for any seat not registered in clientPlayerDics.
	/// </summary>
	public override BQGamePlayer GetPlayerSeat (int seatidx)
	{
		if (clientPlayerDics.ContainsKey(seatidx))
		{
			return clientPlayerDics[seatidx];
		}

		return null;
	}

	//========================================
	// 채팅 말풍선
	//========================================
	public override void ShowChatBalloon( int userid, string strMsg )
	{
		// Only the first player matching the user id shows the balloon.
		foreach (KeyValuePair<int, BQTutoPlayer_Classic> pair in clientPlayerDics)
		{
			
			if (pair.Value != null && pair.Value.SameUser(userid))
			{
				pair.Value.ShowChatBalloon (strMsg);
				break;
			}
		}
	}

	/// <summary>
	/// Eases the highlight toward a world position at rate 5 per second, zeroing local z each
	/// frame, and stops once within 0.1 units without snapping to the target.
	/// </summary>
	public IEnumerator HighlightCrtn(Vector3 to)
	{
		Vector3 local = highLight.localPosition;
		while ((to - highLight.position).sqrMagnitude > 0.01f)
		{
			Vector3 newpos = Vector3.Lerp( highLight.position, to, Time.deltaTime * 5f);
			highLight.position = newpos;
			local = highLight.localPosition;
			local.z = 0f;
			highLight.localPosition = local;
			yield return null;
		}
	}
		
	/// <summary>
	/// Eases back in local space and snaps to the saved position at the end, unlike HighlightCrtn.
	/// </summary>
	public IEnumerator RestoreHighlightPosCrtn()
	{
		while ((orgHightlightLoaclpos - highLight.localPosition).sqrMagnitude > 0.01f)
		{
			Vector3 newpos = Vector3.Lerp (highLight.localPosition, orgHightlightLoaclpos, Time.deltaTime * 5f);
			newpos.z = 0f;
			highLight.localPosition = newpos;
			yield return null;
		}
		highLight.localPosition = orgHightlightLoaclpos;
	}

	/// <summary>
	/// Started without waiting, so the bet sound plays 0.8 s in while chips are being gathered.
	/// </summary>
	public IEnumerator BlindSoundCrtn()
	{
		yield return new WaitForSeconds (0.8f);

		BQSingleton<BQSoundManager>.Instance.PlaySfx( "action_bet", false);
	}


	/// <summary>
	/// Ends the current step and moves to the next, staying on the last one; a step flagged bWait
	/// is not begun here but by StartTutorialCrtn when it reaches that point. seqs must not be
	/// empty.
	/// </summary>
	public override void OnNextSeq()
	{
		if (seqs [curSeqnum] != null)
		{
			this.seqs [curSeqnum].EndSeq ();
		}

		curSeqnum = Mathf.Min(curSeqnum + 1, seqs.Length -1);
		this.nexttutseq = seqs [curSeqnum];
		if (this.nexttutseq.bWait == false)
		{
			this.nexttutseq.BeginSeq ();
		}
	}

	public void ResumPlay()
	{
		
	}

	public void SkipTutorial()
	{
	
	}

	public void ResumeTutorial()
	{
		
	}

	/// <summary>
	/// Pips of one bone, passed to BQBoneDeck.GetBone as upper and lower values.
	/// </summary>
	[System.Serializable]
	public struct sTutorialplayerbone
	{
		public int uppip;
		public int downpip;
	}


	
}
