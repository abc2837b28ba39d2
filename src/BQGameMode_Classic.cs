/*
 * Classic game mode that, when BQNetManager's smartFox is null, plays a whole round locally.
 * InitGame seats testPlayers, makes the first one dealer and starts the round coroutine. That
 * coroutine collects blinds, deals three bones each, runs one raise phase and gathers chips. It
 * then deals one more bone to unfolded players, runs the remaining phases, gathers again and opens
 * hands. playersInRoom holds seat order, which NextPlayer walks with wrap-around. clientPlayerDics
 * maps ids to the on-screen players that receive every visual call, and bones are drawn without
 * replacement from usingBonesIdxs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BQGameMode_Classic : BQGameMode {
	#region 테스트용 객체
	public SinglePlayerInfo[] testPlayers;

	#endregion

	#region private variables
	/// <summary>
	/// Seat slots in clockwise order. Null slots are empty seats, which NextPlayer skips.
	/// </summary>
	private SinglePlayerInfo[] playersInRoom = new SinglePlayerInfo[BQGlobal.MaxPlayer];		//화투가 전달되고 있는 중
	// 화투를 받지 못하고 있어도 일단 이 목록에 있다
	private const int firstCardCount = 3;
	#endregion

	
	public Transform chipPanel;

	[SerializeField]
		public Dictionary<int, BQGamePlayer_Classic> clientPlayerDics = new Dictionary<int, BQGamePlayer_Classic>();
	public BQGamePlayer_Classic[] otherPlayer;
	public BQGamePlayer_Classic ownerPlayer;

	// 이미 관전자 상태로 들어온 경우 앞부터 채운다 (앉지 않은 다른 유저의 경우)
	// 게임시작 후 들어온 경우 플레이중인 사람만 앞에 보이고, 빠진 다음 순서의 사람부터 채운다
	// 원래 게임에 참여하고 있다가 나간 경우 앞부터 채운다
	public bool bObserve;	

	public int curDealerIdx;
	public BQChipStacker totalPotStacker;		// per round

	private SinglePlayerInfo roundDealer;					// per round
	private SinglePlayerInfo curBettingPlayer;				// per round
	private SinglePlayerInfo lastRaisePlayer = null;		// per round
	/// <summary>
	/// With the default 2, StartRoundCrtn only waits for remainRaisePhase to reach 1. One phase
	/// therefore runs before the last deal and the other runs after it.
	/// </summary>
	public int maxRaiseLimit = 2;							// number of betting chance
	/// <summary>
	/// Set by StartRaise and decremented by each RaiseTurnOver; the round coroutine polls it to
	/// move on.
	/// </summary>
	private int remainRaisePhase = 0;

	public GameObject raiseBtn = null;
	public GameObject checkBtn = null;
	public GameObject callBtn = null;
	public GameObject dieBtn = null;

	/// <summary>
	/// Deck indices not yet dealt. InitGame refills it and GetRandomBone removes each index it
	/// draws.
	/// </summary>
	private List<int> usingBonesIdxs = new List<int>();

	#region Singleton
	public override void Awake()
	{
		base.Awake();
		active = this;
	}
	#endregion

	public override void Start()
	{
		base.Start();
		BQSingleton<BQSoundManager>.Instance.LoadSounds();
		BQSingleton<BQDataManager>.Instance.LoadData();
		// InitGame reads this deck's deckBoneCount, so the deck has to be initialised before
		// InitGame runs.
		BQSingleton<BQBoneDeck>.Instance.Init();
	}

	public override void InitGame(int curRaise, List<SinglePlayerInfo> players)
	{
		base.InitGame(curRaise, players);
		totalPotStacker.Reset();

		if (true)
		{
			usingBonesIdxs.Clear();
			for (int i = 0; i < BQSingleton<BQBoneDeck>.Instance.deckBoneCount; i++)
			{
				usingBonesIdxs.Add(i);
			}
		}
		
		// 테스트 코드
		if (BQSingleton<BQNetManager>.Instance.smartFox == null)
		{
			// Offline path. Test players fill seat slots by array index, so testPlayers may hold
			// at most BQGlobal.MaxPlayer entries.
			for (int i = 0; i < testPlayers.Length; i++)
			{
				ResetPlayerInRoom(i, testPlayers[i]);
			}
			ArrangeSeat(testPlayers);
			roundDealer = testPlayers[0];

			StartRound(roundDealer.id, null);
		}
		
	}

	public override void StartRound(int dealerId, List<BQBoneDeck.Bone> ownerCards)
	{
		base.StartRound(dealerId, ownerCards);
		lastRaisePlayer = roundDealer;
		foreach (SinglePlayerInfo p in playersInRoom)
		{
			if (p != null && p.id == dealerId)
			{
				lastRaisePlayer = roundDealer;
				break;
			}
		}
		StartCoroutine(StartRoundCrtn());
		
	}

	private IEnumerator StartRoundCrtn()
	{
		// 테스트 코드
		if (BQSingleton<BQNetManager>.Instance.smartFox == null)
		{
			yield return new WaitForSeconds(1.0f);

			totalPotStacker.StartGather();
			yield return StartCoroutine(GatherBlindChips());
			yield return StartCoroutine(FirstDealThreeCardCrtn());
			yield return new WaitForSeconds(1.0f);
			foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
			{
				if (pl.Value != null)
				{
					pl.Value.DealThreeBoneFinish();
				}
			}
			StartRaise(maxRaiseLimit);
			// Waits for the first phase to end.
			while (remainRaisePhase > 1)
			{
				yield return null;
			}
			yield return StartCoroutine(GatherChips());
			yield return StartCoroutine (DealOneCard());
			yield return new WaitForSeconds(1.0f);
			foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
			{
				if (pl.Value != null)
				{
					pl.Value.DealLastBoneFinish();
				}
			}
			// Runs the phases still left instead of a fixed count, until nobody is left to bet.
			StartRaise(remainRaisePhase);
			// Also stops once the current better's bRaise is cleared, which that player's
			// PlayerBettingEnd does.
			while (remainRaisePhase > 0 && GetCurBettingClientPlayer().bRaise)
			{
				yield return null;
			}
			yield return StartCoroutine(GatherChips());

			OpenHands();
		}
		yield return null;
	}

	/// <summary>
	/// Makes three passes, each starting after the dealer and ending with the dealer. Other seats
	/// get hidden bones and the dealer's bone is shown. Seats [A dealer, B, C] deal B, C, A three
	/// times, 0.05 s apart. The inner loop only ends once it reaches the dealer, so the dealer must
	/// be in playersInRoom.
	/// </summary>
	private IEnumerator FirstDealThreeCardCrtn()
	{
		for (int i = 0; i < firstCardCount; i++)
		{
			SinglePlayerInfo nextplayer = NextPlayer(roundDealer);
			while (nextplayer != roundDealer)
			{
				if (nextplayer != null)
				{
					clientPlayerDics[nextplayer.id].TakeBone(GetRandomBone(), true);
					
					yield return new WaitForSeconds(0.05f);
				}
				nextplayer = NextPlayer(nextplayer);
			}
			clientPlayerDics[roundDealer.id].TakeBone(GetRandomBone(), false);
			
			yield return new WaitForSeconds(0.05f);
		}
		yield break;
	}

	/// <summary>
	/// Deals one more bone in the same order, skipping players who have folded.
	/// </summary>
	private IEnumerator DealOneCard()
	{
		SinglePlayerInfo nextplayer = NextPlayer(roundDealer);
		while (nextplayer != roundDealer)
		{
			if (nextplayer != null && !clientPlayerDics[nextplayer.id].bFold)
			{
				clientPlayerDics[nextplayer.id].TakeBone(GetRandomBone(), true);
				yield return new WaitForSeconds(0.05f);
			}
			nextplayer = NextPlayer(nextplayer);
		}
		if(!clientPlayerDics[roundDealer.id].bFold)
		{
			clientPlayerDics[roundDealer.id].TakeBone(GetRandomBone(), false);
		}
	}

	/// <summary>
	/// Each seated player pays roomBlindGold, a copy of their chip goes to the pot stacker and the
	/// pot grows by the same amount. Three players add 300000 at the default blind. Then waits for
	/// the stacker to finish.
	/// </summary>
	private IEnumerator GatherBlindChips()
	{
		foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
		{
			if (pl.Value != null)
			{
				pl.Value.Blind(roomBlindGold);
				BQChip blindchip = pl.Value.ClonePersonalChip();
				blindchip.SetChip(roomBlindGold);
				totalPotStacker.GatherChips(blindchip, roomBlindGold);
				UpdateTotalPot(roomBlindGold);
			}
		}

		yield return totalPotStacker.StartCoroutine(totalPotStacker.WaitGatherChipFinishCrtn());
	}

	/// <summary>
	/// Moves each player's curraisepot into the pot stacker and waits only if something moved.
	/// GatherChipFinish runs either way, so players are notified even when nothing was bet.
	/// </summary>
	private IEnumerator GatherChips()
	{
		long curgathered = 0;
		foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
		{
			if (pl.Value != null && pl.Value.curraisepot > 0)
			{
				totalPotStacker.GatherChips(pl.Value.ClonePersonalChip(), pl.Value.curraisepot);
				curgathered += pl.Value.curraisepot;
			}
		}

		if (curgathered > 0)
		{
			yield return totalPotStacker.StartCoroutine(totalPotStacker.WaitGatherChipFinishCrtn());
		}
		GatherChipFinish();
	}

	public override void StartRaise(int raiselimit)
	{
		base.StartRaise(raiselimit);
		// Zeroing the standing raise and making the dealer the last raiser means the phase ends
		// when PlayerBettingEnd's turn walk comes back to the dealer.
		remainRaisePhase = raiselimit;
		_curRaiseGold = 0;
		lastRaisePlayer = roundDealer;
		
		// Betting starts with the dealer, or the first player after the dealer who has not folded; none when all have.
		SinglePlayerInfo target = roundDealer;
		while (target != null && clientPlayerDics[target.id].bFold)
		{
			target = NextPlayer(target);
			if (target == roundDealer)
				target = null;
		}
		if (target != null)
		{
			PlayerBettingStart(target);
		}
		
	}

	public void OnReset()
	{
	}

	/// <summary>
	/// Rotates the list so the owner comes first, then gives each player a view by rotated
	/// position. The owner gets ownerPlayer and the others get otherPlayer at their position, so
	/// otherPlayer[0] stays hidden. Example: [P0, P1, Owner, P3] becomes [Owner, P3, P0, P1], with
	/// P3 in otherPlayer[1]. With no owner the order is kept, ownerPlayer is hidden and
	/// otherPlayer[0] shows the first player.
	/// </summary>
	private void ArrangeSeat(SinglePlayerInfo[] players)
	{
		bObserve = true;
		List<SinglePlayerInfo> clocklist = new List<SinglePlayerInfo>();
		clocklist.Clear();
		clientPlayerDics.Clear();

		int ownerStartIdx = 0;
		foreach (SinglePlayerInfo pitem in players)
		{
			if (pitem.bOwner)
			{
				bObserve = false;
				break;
			}
			ownerStartIdx++;
		}

		// 나머지 유저는 옵저버 상태이니 시계방향 0번부터 앉도록 한다
		if (bObserve)
		{
			for (int i = 0; i < players.Length; i++)
			{
				clocklist.Add(players[i]);
			}
			ownerPlayer.gameObject.SetActive(false);
			otherPlayer[0].gameObject.SetActive(true);
		}
		else
		{
			// 내가 앉았다면 내가 가운데 앉도록 시계방향으로 구성
			for (int i = ownerStartIdx; i < players.Length; i++)
			{
				clocklist.Add(players[i]);
			}
			// 위에서 0~ownerStartIdx-1까지이므로 이어서 더하면 된다
			for (int i = 0; i < ownerStartIdx; i++)
			{
				clocklist.Add(players[i]);
			}
			ownerPlayer.gameObject.SetActive(true);
			otherPlayer[0].gameObject.SetActive(false);
		}

		// 클라이언트용 구성을 별도로 해준다. 시계방향 순서에 따라 관전자 포함하여 otherPlayer에 나열
		ownerStartIdx = 0;
		foreach (SinglePlayerInfo pitem in clocklist)
		{
			if (pitem.bOwner)
			{
				ownerPlayer.SetInfo(pitem);
				clientPlayerDics.Add(pitem.id, ownerPlayer);
			}
			else
			{
				otherPlayer[ownerStartIdx].SetInfo(pitem);
				clientPlayerDics.Add(pitem.id, otherPlayer[ownerStartIdx]);
			}
			ownerStartIdx++;
		}
	}

	private void ResetPlayerInRoom(int idx, SinglePlayerInfo npi)
	{
		playersInRoom[idx] = null;
		playersInRoom[idx] = npi;
	}

	/// <summary>
	/// Finds cur's slot and returns the first occupied slot after it, wrapping to the start. With
	/// slots [A, null, C], A gives C and C gives A. A lone player gets itself back. A non-null cur
	/// found in no slot starts the scan at slot 0, and all-empty slots give null.
	/// </summary>
	private SinglePlayerInfo NextPlayer(SinglePlayerInfo cur)
	{
		int startidx = 0;
		startidx = 0;
		for (; startidx < playersInRoom.Length; startidx++)
		{
			if (playersInRoom[startidx] == cur)
			{
				startidx++;
				break;
			}
		}
		if (startidx >= playersInRoom.Length)
		{
			startidx = 0;
		}
		for (int i = startidx; i < playersInRoom.Length; i++ )
		{
			if (playersInRoom[i] != null)
			{
				return playersInRoom[i];
			}
		}
		for (int i = 0; i < startidx; i++)
		{
			if (playersInRoom[i] != null)
			{
				return playersInRoom[i];
			}
		}
		return null;
	}


	private bool CanContinueRaise()
	{
		return true;
	}

	/// <summary>
	/// Draws without replacement, so no bone repeats until InitGame refills the list. Drawing from
	/// an empty list throws.
	/// </summary>
	private BQBoneDeck.Bone GetRandomBone()
	{
		int randidx = Random.Range(0, usingBonesIdxs.Count);
		BQBoneDeck.Bone bbone = BQSingleton<BQBoneDeck>.Instance.GetBone(usingBonesIdxs[randidx]);
		usingBonesIdxs.RemoveAt(randidx);
		return bbone;
	}

	
	#region Event Process
	/// <summary>
	/// Records who is betting, so PlayerBettingEnd can walk on from them, and passes the standing
	/// raise to that player's view.
	/// </summary>
	public override void PlayerBettingStart(SinglePlayerInfo target, bool bLast = false)
	{
		base.PlayerBettingStart(target, false);
		curBettingPlayer = target;
		clientPlayerDics[target.id].SC_PlayerBettingStart(curraisegold);
	}



	/// <summary>
	/// The base call updates the pot, and the switch drives the view and sounds; unknown types get
	/// neither. Offline, the turn then moves on.
	/// </summary>
	public override void PlayerBettingEnd(SinglePlayerInfo target, string bt, long gold)
	{
		base.PlayerBettingEnd(target, bt, gold);
		switch (bt)
		{
			case "RAISE":
				clientPlayerDics[target.id].SC_PlayerRaise(gold);
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_raise");
				BQSingleton<BQSoundManager>.Instance.PlayGameVoice("raise");
				break;
			case "CALL":
				clientPlayerDics[target.id].SC_PlayerCall(gold);
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_call");
				BQSingleton<BQSoundManager>.Instance.PlayGameVoice("call");
				break;
			case "CHECK":
				clientPlayerDics[target.id].SC_PlayerCheck();
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_check");
				BQSingleton<BQSoundManager>.Instance.PlayGameVoice("check");
				break;
			case "FOLD":
				clientPlayerDics[target.id].SC_PlayerDie();
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_fold");
				BQSingleton<BQSoundManager>.Instance.PlayGameVoice("fold");
				break;
		}
		if (BQSingleton<BQNetManager>.Instance.smartFox == null)
		{
			if (bt == "RAISE")
			{
				lastRaisePlayer = target;
			}
			// 다음 Player 진행 / 만약 Dieing이라면 건너 뛰어주어야 함
			SinglePlayerInfo nextp = NextPlayer(curBettingPlayer);
			BQGamePlayer_Classic clPl = null;
			// Walks clockwise from the player who just acted. Meeting the last raiser ends the
			// phase through RaiseTurnOver, and this is tested before the fold check. Folded
			// players are skipped, and the first unfolded player gets the turn. Example: dealer A
			// bets, B calls and unfolded C gets the turn; after C calls, the walk meets A and the
			// phase ends.
			while (nextp != curBettingPlayer)
			{
				// 한바퀴 돌아서 라스트 레이저까지 왔을 경우
				if (nextp == lastRaisePlayer)
				{

					
					RaiseTurnOver();
					
					break;
				}
				else
				{
					// 플레이어가 여전히 플레이중이라면
					if (nextp != null)
					{
						clPl = clientPlayerDics[nextp.id];
						if (clPl.bFold)
						{
							nextp = NextPlayer(nextp);
						}
						else
						{

							PlayerBettingStart(nextp);
							break;
						}

					}
				}

			}
			// If the walk returned to the acting player without meeting the last raiser or an
			// unfolded player, hands open at once.
			if (nextp == target)
			{
				OpenHands();
			}
		}
		else
		{

		}
		
	}

	public override void RaiseTurnOver()
	{
		base.RaiseTurnOver();


		// StartRoundCrtn polls this count to move to its next step.
		remainRaisePhase--;

		foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
		{
			if (pl.Value != null)
			{
				// Each view puts its remainRaise back to 2 for the next phase.
				pl.Value.PlayerRaiseTurnOver();
			}
		}
	}

	public override void GatherChipFinish()
	{
		base.GatherChipFinish();

		foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
		{
			if (pl.Value != null)
			{
				pl.Value.PlayerGatherChipOver();
			}
		}
	}

	public override void OpenHands()
	{
		base.OpenHands();

		foreach (KeyValuePair<int, BQGamePlayer_Classic> pl in clientPlayerDics)
		{
			if (pl.Value != null && !pl.Value.bFold)
			{
				pl.Value.OpenCard();
			}
		}
	}

	public override void PlayerRaise(SinglePlayerInfo raiselayer, long gold)
	{
		base.PlayerRaise(raiselayer, gold);

	}



	/// <summary>
	/// curBettingPlayer is set only by PlayerBettingStart, so this throws until a betting turn has
	/// started.
	/// </summary>
	public override BQGamePlayer_Classic GetCurBettingClientPlayer()
	{
		return clientPlayerDics[curBettingPlayer.id];
	}

	#endregion

	void Update()
	{
	}
}
