/*
 * Drives the client side of a networked card-game table: it maps server seat indices to on-screen
 * player views, keeps that mapping in step with the room's seat list, and plays the blind, deal,
 * betting, chip-gather and showdown animations that server commands call for. Room state is read
 * from BQDataManager's current room info. clientPlayerDics (seat index to view) and playersInRoom
 * (seat index to UserInfo) are the shared tables most handlers index into, so ArrangeSeats has to
 * fill them before seat-based commands arrive. Live status changes arrive through
 * OnServerCmd_RoomVarUpdate, while ApplyRoomVariableAtJoinTime replays the stages up to the
 * current status for a late joiner. The owner's betting buttons are enabled on their turn, and
 * bOwnerBetting gates the button handlers until one action has been sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Sets itself as BQGameMode.active in Awake, so commands routed through that static reach this
/// instance.
/// </summary>
public class BQNetMode_Classic : BQGameMode 
{
    public Transform chipPanel;
    /// <summary>
    /// Every seat view placed in the scene; Start records each one's layout into
    /// playerObjectposinfo at the same index.
    /// </summary>
    public BQNetPlayer_Classic[] otherPlayer;
    /// <summary>
    /// Seat views actually in use for this room's player count. NetworkRoomCreated sets it to
    /// otherPlayer itself or to a compacted copy, and the sit notices and ArrangeSeats iterate or
    /// index it, so it must be set before they run.
    /// </summary>
    private BQNetPlayer_Classic[] entryOtherplayer;

    public BQNetOwnerPlayer_Classic ownerPlayer;
    public BQGameDealer dealerplayer;
    [NonSerialized]
    public Dictionary<int, BQNetPlayer_Classic> clientPlayerDics = new Dictionary<int, BQNetPlayer_Classic>();
    public bool bObserve;
    /// <summary>
    /// Only read as the upper bound of the wrap-around scan in NextPlayingUserseat.
    /// </summary>
    public int curDealerIdx = 0;

    public BQTotalPotMgr totalPotMgr;
    public RectTransform dealerMark;
    public BQDecoItemMgr decomgr;

    /// <summary>
    /// One slot per seat up to GetMaxPlayer, null where the seat is empty; both seat-update paths
    /// clear and rebuild it.
    /// </summary>
    private List<UserInfo> playersInRoom = new List<UserInfo>();
    /// <summary>
    /// Views in dealing order, filled by RefreshDealOrder from the seat after boss_seat around to
    /// boss_seat itself.
    /// </summary>
    private List<BQNetPlayer_Classic> dealOrder = new List<BQNetPlayer_Classic>();

    /// <summary>
    /// Maps the server's betting option strings to owner buttons. RAISE and BET share one button,
    /// so SendPlayerBettingEnd reads its label to tell which one was meant.
    /// </summary>
    Dictionary<string, BQBettingBtn> bettingBtnDic = new Dictionary<string, BQBettingBtn>();

    /// <summary>
    /// Set when the owner's betting turn is announced and cleared once SendPlayerBettingEnd sends
    /// an action; OnRaise, OnCall, OnCheckOrCall and OnDie do nothing while it is false.
    /// </summary>
    bool bOwnerBetting = false;
    /// <summary>
    /// Set by InitGame; both room-variable handlers call InitGame first when it is still false.
    /// </summary>
    bool bInit = false;

    public RectTransform highLight;
    /// <summary>
    /// Resting local position of the highlight, captured in Awake; RestoreHighlightPosCrtn eases
    /// back to it.
    /// </summary>
    Vector3 orgHightlightlocalpos;
    /// <summary>
    /// Sized to BQGlobal.MaxPlayer while Start writes one entry per otherPlayer view, so the scene
    /// may not hold more views than that.
    /// </summary>
    sPlayerObjectsPosInfo[] playerObjectposinfo = new sPlayerObjectsPosInfo[BQGlobal.MaxPlayer];
    /// <summary>
    /// Parallel to entryOtherplayer, but ArrangeSeats indexes it by position relative to the local
    /// user (0 is the user's own spot), not by seat index.
    /// </summary>
    sPlayerObjectsPosInfo[] entryplayerObjectposinfo;
    /// <summary>
    /// Only changed here, by the decrement in RaiseTurnOver.
    /// </summary>
    int remainRaisePhase = 0;

    public override void Awake()
    {
        base.Awake();
        BQGameMode.active = this;

        // The keys have to match the option strings the server sends to
        // OnServerCmd_NoticeBettingTurn.
        bettingBtnDic.Add("RAISE", this.ownerPlayer.raiseBtn);
        bettingBtnDic.Add("BET", this.ownerPlayer.raiseBtn);
        bettingBtnDic.Add("CALL", this.ownerPlayer.callBtn);
        bettingBtnDic.Add("CHECK", this.ownerPlayer.checkBtn);
        bettingBtnDic.Add("FOLD", this.ownerPlayer.dieBtn);

        // Hidden until ArrangeSeats finds a seat for the local user; IsOwnerSpectator reads this
        // active state.
        ownerPlayer.gameObject.SetActive(false);

        // Captured before any highlight coroutine can move it, so the restore target is the scene
        // position.
        orgHightlightlocalpos = highLight.localPosition;
    }

    public override void Start()
    {
        base.Start();

        if (BQSingleton<BQBoneDeck>.Instance != null) BQSingleton<BQBoneDeck>.Instance.Init();
        // NetworkRoomCreated copies these recorded layouts into entryplayerObjectposinfo, so it
        // depends on this loop having filled them.
        for (int i = 0; i < this.otherPlayer.Length; ++i)
        {
            this.otherPlayer[i].SaveObjectTransformInfo(ref playerObjectposinfo[i]);
        }
    }

    public override void NetworkRoomCreated()
    {
        base.NetworkRoomCreated();

        var maxp = this.GetMaxPlayer();
        // When the room holds as many players as there are views, the full arrays are used as is.
        // Otherwise views 1 and 6 are hidden and the rest are packed in order; for example, eight
        // views with a six-player room leave views 0, 2, 3, 4, 5 and 7 as entries 0 to 5, each
        // keeping its own recorded layout.
        if (maxp == this.otherPlayer.Length)
        {
            entryOtherplayer = this.otherPlayer;
            entryplayerObjectposinfo = this.playerObjectposinfo;
        }
        else
        {
            entryOtherplayer = new BQNetPlayer_Classic[maxp];
            entryplayerObjectposinfo = new sPlayerObjectsPosInfo[maxp];

            int efi = 0;
            for (int i= 0;i< this.otherPlayer.Length; ++i)
            {
                if(i==1 || i== 6)
                {
                    this.otherPlayer[i].gameObject.SetActive(false);
                }
                else
                {
                    entryOtherplayer[efi] = this.otherPlayer[i];
                    entryplayerObjectposinfo[efi] = this.playerObjectposinfo[i];
                    ++efi;
                }
            }
        }
    }

    /// <summary>
    /// Resets per-round client state: clears the betting gate, records the room's blind amount for
    /// the BLIND stage, empties the pot display, slides the highlight home and drops pending
    /// sit-down and sit-up reservations. The players argument is only passed on to the base, and
    /// every caller here passes null.
    /// </summary>
    public override void InitGame(List<UserInfo> players)
    {
        base.InitGame(players);

        bOwnerBetting = false;
        bInit = true;
        roomBlindGold = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.blind_amount;

        totalPotMgr.Reset();
        // The handle is kept so that HighlightCrtn can stop this easing when a turn highlight
        // starts.
        restorehightlightCrtn = StartCoroutine(RestoreHighlightPosCrtn());
        bReserveSitdown = false;
        bReserveSitup = false;
    }

    IEnumerator StartRoundCrtn()
    {
        yield return null;
    }

    /// <summary>
    /// Holds the local user's first-deal coroutine while it runs; it is cleared when the deal
    /// completes.
    /// </summary>
    Coroutine firstDealCrtn;
    /// <summary>
    /// Deals three rounds in dealOrder, one bone per living player every 0.1 s. The local user's
    /// seat gets the bone the deck returns for ownercards[i] (second value passed first), and other
    /// seats get a face-down bone. With four living players that is 12 bones over 1.2 s, then a 0.8
    /// s pause before each player's finish step. ownercards needs at least three entries of two
    /// values each.
    /// </summary>
    IEnumerator FirstDealThreeCardCrtn(List<int[]> ownercards)
    {
        float delay = 0.1f;
        // All start steps run before any bone moves, so every hand enters its dealing state
        // together.
        foreach (var p in dealOrder)
        {
            if (p != null && p.IsAlive()) p.DealThreeBoneStart();
        }


        for (int i = 0; i < 3; ++i)
        {
            foreach (var p in dealOrder)
            {
                if (p != null && p.IsAlive())
                {
                    if(p.seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                    {
                        p.TakeBone(BQSingleton<BQBoneDeck>.Instance.GetBone(ownercards[i][1], ownercards[i][0]), false);
                    }
                    else
                    {
                        p.TakeBone(null, true);
                    }
                        
                    yield return new WaitForSeconds(delay);
                }
            }
        }
        yield return new WaitForSeconds(0.8f);

        foreach (var p in dealOrder)
        {
            // Skipped when the table object is inactive, since the finish step runs after 0.8 s
            // and the table may have been hidden by then.
            if (p != null && p.IsAlive() && gameObject.activeInHierarchy == true) p.DealThreeBoneFinish();
        }


        firstDealCrtn = null;
    }


    /// <summary>
    /// Variant for spectators: the same three-round pacing, but every bone is face-down because no
    /// hand values are known.
    /// </summary>
    IEnumerator FirstDealThreeCardCrtn()
    {
        float delay = 0.1f;
        foreach (BQNetPlayer_Classic p in dealOrder)
        {
            if (p != null && p.IsAlive()) p.DealThreeBoneStart();
        }

        for (int i = 0; i < 3; ++i)
        {
            foreach (BQNetPlayer_Classic p in dealOrder)
            {
                if (p != null && p.IsAlive())
                {
                    p.TakeBone(null, true);
                    yield return new WaitForSeconds(delay);
                }
            }
        }

        yield return new WaitForSeconds(0.8f);

        foreach (BQNetPlayer_Classic p in dealOrder)
        {
            if (p != null && p.IsAlive())
                p.DealThreeBoneFinish();
        }
    }


    /// <summary>
    /// Deals one more bone to each living player, 0.07 s apart, then waits 0.8 s and runs each
    /// finish step. The DEAL_LAST status handler passes null only when ownerPlayer is not alive, so
    /// for that call the branch that reads last is skipped.
    /// </summary>
    IEnumerator DealLastBone(int[] last)
    {
        foreach (var p in dealOrder)
        {
            if (p != null && p.IsAlive()) p.DealLastBoneStart();
        }
        foreach (var p in dealOrder)
        {
            if (p != null && p.IsAlive())
            {
                if (p.seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                {
                    // last holds two values and, as in the first deal, its second value goes to
                    // GetBone first.
                    p.TakeBone(BQSingleton<BQBoneDeck>.Instance.GetBone(last[1], last[0]), false);
                }
                else
                {
                    p.TakeBone(null, true);
                }
                yield return new WaitForSeconds(0.07f);
            }
        }
        yield return new WaitForSeconds(0.8f);

        foreach (var p in dealOrder)
        {
            if (p != null && p.IsAlive()) p.DealLastBoneFinish();
        }
    }


    /// <summary>
    /// Waits 0.5 s and then runs GatherChips to completion; used when a late joiner finds no
    /// recorded pots.
    /// </summary>
    IEnumerator GatherBlindChips()
    {
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(GatherChips());
    }

    /// <summary>
    /// Moves the pot stack of every living player that has one into the total pot, waits for that
    /// animation only when at least one stack moved, and then runs GatherChipFinish so every view
    /// clears its round state.
    /// </summary>
    IEnumerator GatherChips()
    {
        restorehightlightCrtn = StartCoroutine(RestoreHighlightPosCrtn());

        bool bGather = false;
        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
        {
            if (kv.Value != null && kv.Value.HasPot() && kv.Value.IsAlive())
            {
                totalPotMgr.GatherPots(kv.Value.potStacker);
                bGather = true;
            }
        }
        if (bGather)
        {
            // Started on totalPotMgr, so the wait is tied to that object's lifetime rather than
            // this one.
            yield return totalPotMgr.StartCoroutine(totalPotMgr.WaitGatherChipFinishCrtn());
        }

        GatherChipFinish();
    }

    /// <summary>
    /// Returns the next occupied slot after cur's slot in playersInRoom, wrapping to the start.
    /// Example: slots [A, null, B, null] with cur B gives idx 3; slot 3 is empty, so the scan wraps
    /// and returns A. If cur is not found, idx reaches Count and resets to 0, so the first occupied
    /// slot is returned. If cur is the only occupant, cur itself is returned, and null comes back
    /// only when every slot is empty.
    /// </summary>
    UserInfo NextPlayer(UserInfo cur)
    {
        int idx = 0;
        idx = 0;
        for (; idx < playersInRoom.Count; ++idx)
        {
            if (playersInRoom[idx] != null && playersInRoom[idx].user_id == cur.user_id)
            {
                idx++;
                break;
            }
        }

        if (idx >= playersInRoom.Count) idx = 0;

        for (int i = idx; i < playersInRoom.Count; ++i) if (playersInRoom[i] != null) return playersInRoom[i];

        for (int i = 0; i < idx; ++i) if (playersInRoom[i] != null) return playersInRoom[i];

        return null;
    }

    /// <summary>
    /// Looks for the first playing seat after curid's seat, first up to GetMaxPlayer and then from
    /// seat 0 up to but not including curDealerIdx. An unknown curid leaves curseat at 0, so the
    /// scan starts at seat 1. Example: playing seats 1 and 4, curid in seat 4, max 6: seat 5 is not
    /// playing, so the wrap finds seat 1 only when curDealerIdx is above 1. With no match or no
    /// seats, a default sUserSeat is returned.
    /// </summary>
    sUserSeat NextPlayingUserseat(int curid)
    {
        sUserSeat ret = new sUserSeat();
        List<sUserSeat> listseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
        if (listseat.Count == 0) return ret;

        int curseat = 0;
        foreach (sUserSeat s in listseat)
        {
            if (s.userId == curid)
            {
                curseat = s.seatIndex;
                break;
            }
        }

        for (int i = curseat + 1; i < GetMaxPlayer(); ++i)
        {
            foreach (sUserSeat s in listseat)
            {
                if (s.seatIndex == i && s.isPlaying) return s;
            }
        }

        for (int i = 0; i < curDealerIdx; ++i)
        {
            foreach (sUserSeat s in listseat)
            {
                if (s.seatIndex == i && s.isPlaying) return s;
            }
        }

        return ret;
    }

    bool CanContinueRaise()
    {
        return true;
    }

    /// <summary>
    /// Acts only while the owner holds the turn. The shared raise button shows the localized Bet
    /// label when the server offered BET, so a RAISE action from it is sent to the server as BET.
    /// The gate is then cleared so the same turn cannot send a second action.
    /// </summary>
    public override void SendPlayerBettingEnd(UserInfo target, string bt, long gold)
    {
        base.SendPlayerBettingEnd(target, bt, gold);

        if (bOwnerBetting == true)
        {
            if (bt == "RAISE" && bettingBtnDic["RAISE"].GetText() == SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Bet"))
            {
                UIBaseScene.active.SendToServer_Betting("BET", gold);
            }
            else
            {
                UIBaseScene.active.SendToServer_Betting(bt, gold);
            }

                
            bOwnerBetting = false;
        }
    }

    public override void SendConfirmHand(int[] handOrder)
    {
        base.SendConfirmHand(handOrder);

        // A null order is passed to the base but never reaches the server.
        if (handOrder != null)
        {
            UIBaseScene.active.SendToServer_ConfirmHand(handOrder);
        }
    }

    /// <summary>
    /// Called from the END_BETTING status before chips are gathered, so every view can end its
    /// betting round first.
    /// </summary>
    public override void RaiseTurnOver()
    {
        base.RaiseTurnOver();


        remainRaisePhase--;
        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
        {
            if (kv.Value != null)
            {
                kv.Value.PlayerRaiseTurnOver();
            }
        }
    }

    public override void GatherChipFinish()
    {
        base.GatherChipFinish();

        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
        {
            if (kv.Value != null)
            {
                kv.Value.PlayerGatherChipOver();
            }
        }
    }

    /// <summary>
    /// Folded players keep their cards hidden.
    /// </summary>
    public override void OpenHands()
    {
        base.OpenHands();

        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
        {
            if (kv.Value != null && kv.Value.bFold == false)
            {
                kv.Value.OpenCard();
            }
        }
    }

    public override void NetPlayerRaise(UserInfo raiselayer, long gold)
    {
        base.NetPlayerRaise(raiselayer, gold);
    }

    public void OnReset()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds the table from a full room snapshot for a user who joins mid-game. After the seats
    /// are rebuilt, it replays the stages in order (stand-by, blind, deal hands, first bet, deal
    /// last, last bet) without animating the deals, and returns once it reaches the current status.
    /// Example: for DEAL_HANDS it shows stand-by, the dealer mark, the deal order and the pots,
    /// marks living players as holding three bones, and returns before any betting turn. A status
    /// not named in the checks runs through every stage.
    /// </summary>
    public override void ApplyRoomVariableAtJoinTime()
    {
        base.ApplyRoomVariableAtJoinTime();

        if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
        {
            //받은 게임룸의 seat값을 이용하여 넷유저 업데이트
            List<sUserSeat> listseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
            List<sBettingPot> listpot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;
            int curseatnum = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

            if (bInit == false)
            {
                InitGame(null);
            }

            if (listseat != null)
            {
                playersInRoom.Clear();
                // Pre-filled with nulls so that seats can be assigned by index; every seatIndex
                // from the server must be below GetMaxPlayer.
                for (int i = 0; i < GetMaxPlayer(); ++i) playersInRoom.Add(null);

                UserInfo ui = null;
                int myseatnum = -1;
                for (int i = 0; i < listseat.Count; i++)
                {
                    ui= BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);

                    playersInRoom[listseat[i].seatIndex] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);
                    if(ui!=null && ui.IsItMe)
                    {
                        myseatnum = listseat[i].seatIndex;
                    }
                }
                // Has to run before the update loop, because it creates the clientPlayerDics
                // entries that the loop looks up.
                ArrangeSeats(listseat, myseatnum);

                //가져온 정보를 기반으로 플레이어 업데이트
                for (int i = 0; i < listseat.Count; i++)
                {
                    ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);
                    if (ui != null)
                    {
                        if(clientPlayerDics.ContainsKey(listseat[i].seatIndex))
                        {
                            clientPlayerDics[listseat[i].seatIndex].SetSeatInfo(listseat[i]);
                            // The pot shown beside a seat excludes its last bet: with userPot 300
                            // and lastBetAmount 100, the view gets 200.
                            clientPlayerDics[listseat[i].seatIndex].UpdateGold_Pot(listseat[i].chip, listseat[i].userPot - listseat[i].lastBetAmount);
                        }
                    }

                }
            }
            string curgs = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status;

            // Runs even when bInit was already set, so the betting gate, pot display, highlight
            // and sit reservations are reset before the stages are replayed.
            InitGame(null);

            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
            {
                if (kv.Value != null)
                {
                    // Takes the boss's user id from playersInRoom, so boss_seat must hold a seated
                    // user in the snapshot.
                    kv.Value.SC_StandBy(playersInRoom[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].user_id);
                }
            }


            if (curgs == "STAND_BY") return;

            // Dealer mark and deal order both start from boss_seat, which must have a view in
            // clientPlayerDics.
            MoveDealerMark(clientPlayerDics[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos());
            RefreshDealOrder();

            // Recorded pots are restored directly; with none recorded, the blind chips still at
            // the seats are gathered with animation.
            if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots > 0)
            {
                totalPotMgr.Reset();

                if(listpot!=null) totalPotMgr.SetTotalPot(listpot);
            }
            else
            {
                StartCoroutine(GatherBlindChips());
            }


            if (curgs == "BLIND") return;

            foreach (var nr in clientPlayerDics)
            {
                if(nr.Value!=null && nr.Value.IsAlive())
                {
                    nr.Value.HaveTakenThreeBones();
                }
            }


            if (curgs == "DEAL_HANDS") return;

            int curBidx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;
            if(clientPlayerDics.ContainsKey(curBidx))
            {
                // The current raise value comes from the base class; this path does not recompute
                // it.
                clientPlayerDics[curBidx].SC_PlayerBettingStart(curraisegold);
            }


            if (curgs == "FIRST_BET") return;


            foreach (var nr in clientPlayerDics)
            {
                if (nr.Value != null && nr.Value.IsAlive())
                {
                    nr.Value.HaveTakenLastBone();
                }
            }

            if (curgs == "DEAL_LAST") return;


            curBidx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;
            if (clientPlayerDics.ContainsKey(curBidx))
            {
                clientPlayerDics[curBidx].SC_PlayerBettingStart(curraisegold);
            }


            if (curgs == "LAST_BET") return;
        }

    }

    /// <summary>
    /// Walks the seats once around the table, starting after boss_seat and wrapping at
    /// GetMaxPlayer, and ends with boss_seat itself. Example: max 5, boss 2 gives 3, 4, 0, 1, 2.
    /// Every seat with a view is added whether or not anyone sits there, so the deal coroutines
    /// filter out empty seats with IsAlive.
    /// </summary>
    public void RefreshDealOrder()
    {
        dealOrder.Clear();
        int curidx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat;
        while (true)
        {
            curidx++;
            if (curidx == this.GetMaxPlayer())
            {
                curidx = 0;
            }
            if (clientPlayerDics.ContainsKey(curidx))
            {
                dealOrder.Add(clientPlayerDics[curidx]);
            }

            if (curidx == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Applies only the room variables named in changedKeys: seats first, then pots, then game
    /// status, so the status handlers act on views already updated by the same message.
    /// </summary>
    public override void OnServerCmd_RoomVarUpdate(List<string> changedKeys)
    {
        if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
        {
            //받은 게임룸의 seat값을 이용하여 넷유저 업데이트
            List<sUserSeat> listseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
            List<sBettingPot> listpot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;
            int curseatnum = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

            if (bInit == false)
            {
                InitGame(null);
            }

            if (changedKeys.Contains("user_seats") && listseat != null)
            {
                // A pending sit-up stays pending while the local user still appears in the seat
                // list and is cleared once they are gone.
                if(bReserveSitup==true)
                {
                    bool existInseat = false;
                    foreach (sUserSeat seat in listseat)
                    {
                        if (seat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                        {
                            existInseat = true;
                            break;
                        }
                    }

                    bReserveSitup = existInseat;
                }

                // A pending sit-down is cleared once the local user shows up in the seat list, but
                // only when no sit-up is pending.
                if(bReserveSitdown == true && bReserveSitup == false)
                {
                    foreach (sUserSeat seat in listseat)
                    {
                        if (seat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                        {
                            bReserveSitdown = false;
                            break;
                        }
                    }
                }
               
                if(listseat.Count == 1 && listseat[0].userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                {
                    ownerPlayer.NotifyPlayerAlone();
                }


                playersInRoom.Clear();
                for (int i = 0; i < GetMaxPlayer(); ++i) playersInRoom.Add(null);

                UserInfo ui = null;
                int myseatnum= -1;
                for (int i = 0; i< listseat.Count; i++)
                {
                    ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);

                    playersInRoom[listseat[i].seatIndex] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);
                    if (ui != null && ui.user_id == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                    {
                        myseatnum = listseat[i].seatIndex;
                    }
                }
                ArrangeSeats(listseat, myseatnum);

                //가져온 정보를 기반으로 플레이어 업데이트
                for (int i = 0; i < listseat.Count; i++)
                {
                    ui =BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(listseat[i].userId);
                    if (ui != null)
                    {
                        if (clientPlayerDics.ContainsKey(listseat[i].seatIndex))
                        {
                            clientPlayerDics[listseat[i].seatIndex].SetSeatInfo(listseat[i]);
                            clientPlayerDics[listseat[i].seatIndex].UpdateGold_Pot(listseat[i].chip, listseat[i].userPot - listseat[i].lastBetAmount);

                            // During CONFIRM_HAND, a living seat whose doneConfirm has turned true
                            // shows its confirmed order once; the HaveConfirmArrange check stops
                            // later updates from repeating it.
                            if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "CONFIRM_HAND")
                            {
                                if (listseat[i].doneConfirm == true)
                                    if (clientPlayerDics[listseat[i].seatIndex].IsAlive() == true && clientPlayerDics[listseat[i].seatIndex].HaveConfirmArrange() == false)
                                        clientPlayerDics[listseat[i].seatIndex].SC_ConfirmHandsOrder();
                            }
                        }
                    }

                }
            }
            if(changedKeys.Contains("betting_pots"))
            {
                // Cached for OnRaise, which adds the seats' current bets on top of it.
                _totalPot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots;
                if (listpot!=null) totalPotMgr.SetTotalPot(listpot);
            }
            if (changedKeys.Contains("game_status"))
            {
                switch (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status)
                {
                    // userId 0 serves as the not-found marker for the boss seat. A missing boss is
                    // only logged, and 0 is still passed to every view's stand-by.
                    case "STAND_BY":
                        InitGame(null);

                        sUserSeat ownerseat = new sUserSeat();
                        ownerseat.userId = 0;
                        foreach (sUserSeat seat in listseat)
                        {
                            if(seat.seatIndex == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat)
                            {
                                ownerseat = seat;
                                break;
                            }
                        }

                        if (ownerseat.userId == 0)
                        {
                            BQUtil.DebugLog("== Invalid Boss Seat Idx : " + BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat.ToString());
                        }
                        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
                        {
                            if (kv.Value != null)
                            {
                                kv.Value.SC_StandBy(ownerseat.userId);
                            }
                        }

                        break;

                    // The dealer mark and deal order are refreshed before blinds, and each living
                    // seat posts roomBlindGold, which InitGame read from the room info. The bet
                    // sound follows 0.8 s later.
                    case "BLIND":
                        MoveDealerMark(clientPlayerDics[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos());
                        RefreshDealOrder();
                        foreach (KeyValuePair<int, BQNetPlayer_Classic> bp in clientPlayerDics)
                        {
                            if (bp.Value != null && bp.Value.IsAlive())
                            {
                                bp.Value.Blind(roomBlindGold);
                            }
                        }
                        StartCoroutine(BlindSoundCrtn());
                        BQUtil.DebugLog("<< Client GS_Blind >>");
                        break;

                    // Only spectators animate the deal here; seated users animate it when
                    // OnServerCmd_MyHand brings their bones.
                    case "DEAL_HANDS":
                        if(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator)
                        {
                            StartCoroutine(FirstDealThreeCardCrtn());
                        }
                        break;

                    case "FIRST_BET":
                        break;

                    // When the owner is not alive, a face-down-only last deal runs here; otherwise
                    // OnServerCmd_LastHand deals with the owner's bone.
                    case "DEAL_LAST":
                        if (ownerPlayer.IsAlive() == false)
                        {
                            StartCoroutine(DealLastBone(null));
                        }
                        break;

                    case "LAST_BET":
                        break;

                    // Turn-over runs before the gather so that each view ends its betting round
                    // before its chips move.
                    case "END_BETTING":
                        RaiseTurnOver();
                        StartCoroutine(GatherChips());
                        break;

                    case "CONFIRM_HAND":
                        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
                        {
                            if (kv.Value != null && kv.Value.IsAlive())
                            {
                                kv.Value.BeginArrangeBones();
                            }
                        }

                        // No betting action is possible while hands are being arranged.
                        foreach (KeyValuePair<string, BQBettingBtn> kv in bettingBtnDic)
                        {
                            if (kv.Value != null)
                                kv.Value.SetEnable(false);
                        }

                        break;

                    case "OPEN_HANDS":
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public override void OnServerCmd_MyHand(List<int[]> handList)
    {
        base.OnServerCmd_MyHand(handList);

        if(!BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator)
        {
            // The handle is kept in firstDealCrtn; spectators are dealt from the DEAL_HANDS status
            // instead.
            firstDealCrtn = StartCoroutine(FirstDealThreeCardCrtn(handList));
        }
    }

    /// <summary>
    /// When the turn is the local user's, every button is first disabled. Fold is then enabled and
    /// the call amount is set to the room's current bet minus the owner's pot. If the remaining
    /// chips exceed that amount, the offered options are enabled; otherwise only the raise button
    /// is enabled, labelled all-in. Every turn, for any seat, also sets that seat's raise cap,
    /// starts its betting display, moves the highlight and informs the owner's view.
    /// </summary>
    public override void OnServerCmd_NoticeBettingTurn(List<string> optionList, int nBettingSeat, long nRaiseMax)
    {
        base.OnServerCmd_NoticeBettingTurn(optionList, nBettingSeat, nRaiseMax);

        // Needs a non-null occupant in playersInRoom at the betting seat.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo != null && playersInRoom[nBettingSeat].IsSameUser(BQSingleton<BQDataManager>.Instance.myUserInfo))
        {
            foreach (KeyValuePair<string, BQBettingBtn> kv in bettingBtnDic)
            {
                kv.Value.SetEnable(false);
            }

            // These early returns leave bOwnerBetting false and also skip the raise cap, highlight
            // and notice below.
            if(!clientPlayerDics.ContainsKey(nBettingSeat)) return;

            if (clientPlayerDics[nBettingSeat].GetRemainBuyinChip() <= 0) return;

            // Example: current bet 500 and owner pot 200 give a call amount of 300.
            _curRaiseGold = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_bet_amount - ownerPlayer.seatInfo.userPot;

            bettingBtnDic["FOLD"].SetEnable(true);

            // The CALL button stays disabled with the call-any label; the server's CALL and CHECK
            // options are both shown on the CHECK button.
            bettingBtnDic["CALL"].SetEnable(false);
            bettingBtnDic["CALL"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.CallAny"));

            // Chips exactly equal to the call amount fall through to the all-in branch: with 300
            // chips and a call of 300, only the all-in button is enabled.
            if (clientPlayerDics[nBettingSeat].GetRemainBuyinChip() >_curRaiseGold)
            {
                foreach (String option in optionList)
                {
                    if (bettingBtnDic.ContainsKey(option))
                    {
                        if (option == "BET")
                        {
                            bettingBtnDic[option].SetEnable(true);
                            bettingBtnDic["BET"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Bet"));
                        }
                        else if (option == "RAISE")
                        {
                            bettingBtnDic[option].SetEnable(true);
                            bettingBtnDic["RAISE"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Raise"));
                        }
                        else if (option == "CALL" || option == "CHECK")
                        {
                            bettingBtnDic["CHECK"].SetEnable(true);
                            if (option == "CALL")
                            {
                                bettingBtnDic["CHECK"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Call"));
                                // With a call amount of 0 the gold text is left as it was.
                                if (_curRaiseGold > 0)
                                {
                                    bettingBtnDic["CHECK"].SetGoldStr(BQUtil.ConvertGoldstring(_curRaiseGold, true));
                                }
                            }
                            else
                            {
                                bettingBtnDic["CHECK"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Check"));
                                bettingBtnDic["CHECK"].SetGoldStr(string.Empty);
                            }
                        }
                    }
                }
            }
            else
            {
                bettingBtnDic["RAISE"].SetEnable(true);
                bettingBtnDic["RAISE"].SetText(SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Allin"));
            }

            bOwnerBetting = true;
            BQSingleton<BQSoundManager>.Instance.PlaySfx("alarm_my_turn", false);
        }

        // For other players' turns _curRaiseGold is not recomputed here, so it keeps the value it
        // held before this call.
        clientPlayerDics[nBettingSeat].SetMaxRaiseAmount(nRaiseMax);
        clientPlayerDics[nBettingSeat].SC_PlayerBettingStart(_curRaiseGold);

        // Stopping the previous highlight coroutine keeps two of them from pulling the highlight
        // toward different seats.
        if (hightlightCrtn != null) StopCoroutine(hightlightCrtn);

        hightlightCrtn = StartCoroutine(HighlightCrtn(clientPlayerDics[nBettingSeat].GetHighlightPos()));

        if (clientPlayerDics[nBettingSeat] != this.ownerPlayer && this.ownerPlayer.IsAlive())
        {
            this.ownerPlayer.OtherPlayerBettingStart(playersInRoom[nBettingSeat].user_id, _curRaiseGold);
        }
    }

    /// <summary>
    /// Plays one server-reported betting action on the seat's view with its sound and voice. The
    /// all-in flag takes precedence over the bet type, and CALL uses the stored call amount rather
    /// than nRaiseAmount. An unknown type plays no sound, but the owner's view is still told about
    /// it, with 0 as the second argument.
    /// </summary>
    public override void OnServerCmd_NoticeBettingAction(int nBetterId, int nSeatNum, string strBetType, long nRaiseAmount, bool bAllIn)
    {
        base.OnServerCmd_NoticeBettingAction(nBetterId, nSeatNum, strBetType, nRaiseAmount, bAllIn);

        string actionsoundname = string.Empty;
        string actionvoicename = string.Empty;

        if(bAllIn == true)
        {
            clientPlayerDics[nSeatNum].SC_PlayerAllIn();
            actionsoundname = "action_allin";
            actionvoicename = "allin";
        }
        else
        {
            switch (strBetType)
            {
                case "BET":
                    clientPlayerDics[nSeatNum].SC_PlayerRaise(nRaiseAmount, true);
                    actionsoundname = "action_bet";
                    actionvoicename = "bet";
                    break;
                case "RAISE":
                    clientPlayerDics[nSeatNum].SC_PlayerRaise(nRaiseAmount, false);
                    actionsoundname = "action_raise";
                    actionvoicename = "raise";
                    break;
                case "CALL":
                    clientPlayerDics[nSeatNum].SC_PlayerCall(_curRaiseGold);
                    actionsoundname = "action_call";
                    actionvoicename = "call";
                    break;
                case "CHECK":
                    clientPlayerDics[nSeatNum].SC_PlayerCheck();
                    actionsoundname = "action_check";
                    actionvoicename = "check";
                    break;
                case "FOLD":
                    clientPlayerDics[nSeatNum].SC_PlayerDie();
                    actionsoundname = "action_fold";
                    actionvoicename = "fold";
                    break;
            }
        }

        if (actionsoundname != string.Empty)
            BQSingleton<BQSoundManager>.Instance.PlaySfx(actionsoundname, false);

        if (actionvoicename != string.Empty)
            BQSingleton<BQSoundManager>.Instance.PlayGameVoice(actionvoicename);

        if(this.ownerPlayer.IsAlive())
        {
            this.ownerPlayer.OtherPlayerBettingEnd(nBetterId, 0, strBetType, nRaiseAmount);
        }
    }

    public override void OnServerCmd_LastHand(int[] lastCard)
    {
        base.OnServerCmd_LastHand(lastCard);

        StartCoroutine(DealLastBone(lastCard));
    }

    /// <summary>
    /// Resets every view, then shows each hand by seat; a seat with no view is only logged. The
    /// best hand picks the sound: a first score above 100 is used as is, a hand whose first two
    /// scores are both 9 counts as 99, and any other hand counts 0. Example: hands scoring [9, 9,
    /// …] and [3, 5, …] give 99, which plays the double voice. A best score that matches no case
    /// plays nothing. Every winner of every pot is notified, and the pot results are animated last.
    /// </summary>
    public override void OnServerCmd_OpenHands(Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult)
    {
        base.OnServerCmd_OpenHands(openHands, listPotResult);

        foreach (KeyValuePair<int, BQNetPlayer_Classic> c in clientPlayerDics)
        {
            if(c.Value!=null)
            {
                c.Value.Reset();
            }
        }

        int bestScore = 0;
        foreach (KeyValuePair<int, sUserHand> openHand in openHands)
        {
            if(clientPlayerDics.ContainsKey(openHand.Key))
            {
                clientPlayerDics[openHand.Key].SC_OpenCards(openHand.Value.cards, openHand.Value.handScore);
                
            }
            else
            {
                BQUtil.DebugLog("!! Invalid User Seat idx = " + openHand.Key);
            }
            int compareScore = 0;
            if (openHand.Value.handScore[0] > 100)
            {
                compareScore = openHand.Value.handScore[0];
            }
            else if (openHand.Value.handScore[0] == 9)
            {
                if (openHand.Value.handScore[1] == 9)
                {
                    compareScore = 99;
                }
            }

            if (bestScore < compareScore)
                bestScore = compareScore;
        }

        if (bestScore == 0)
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("win_1", false);
        }
        else
        {
            switch (bestScore)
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

        foreach(sPotResult sp in listPotResult)
        {
            foreach (KeyValuePair<int, long> kv in sp.pot_winner)
            {
                if (clientPlayerDics.ContainsKey(kv.Key))
                {
                    clientPlayerDics[kv.Key].NotifyWin();
                }
            }
        }

        totalPotMgr.StartCoroutine(totalPotMgr.SetResultPot(listPotResult));
    }

    /// <summary>
    /// Passes the pot total including bets not yet gathered. Example: _totalPot 1000, with playing
    /// seats at userPot 300 / lastBetAmount 100 and 200 / 200, gives 1000 + 200 + 0 = 1200.
    /// </summary>
    public void OnRaise()
    {
        if (bOwnerBetting == true)
        {
            List<sUserSeat> listseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.user_seats;
            long addpottotal = _totalPot;
            foreach (sUserSeat s in listseat)
            {
                if (s.isPlaying)
                {
                    addpottotal += s.userPot - s.lastBetAmount;
                }
            }

            ownerPlayer.CS_Raise(addpottotal);
        }
    }

    public void OnCall()
    {
        if (bOwnerBetting == true)
        {
            ownerPlayer.CS_Call();
        }
    }

    public void OnCheckOrCall()
    {
        if (bOwnerBetting == true)
        {
            // The CHECK button serves both actions, so its localized label decides: the Check text
            // sends a check, any other label sends a call.
            string t = bettingBtnDic["CHECK"].GetText();
            if (t == SmartLocalization.LanguageManager.Instance.GetTextValue("Game.Check"))
            {
                ownerPlayer.CS_Check();
            }
            else
            {
                ownerPlayer.CS_Call();
            }
        }
    }

    public void OnDie()
    {
        if (bOwnerBetting == true)
        {
            ownerPlayer.CS_Die();
        }
    }

    /// <summary>
    /// The mark is always shown; only the non-fixed case starts the 0.7 s slide.
    /// </summary>
    public void MoveDealerMark(Vector3 to, bool bfix = false)
    {
        dealerMark.gameObject.SetActive(true);
        if (bfix)
        {

        }
        else
        {
            StartCoroutine(MoveDealerMarkCrtn(to, 0.7f));
        }
    }

    /// <summary>
    /// Each frame the position moves a deltaTime × 8 fraction toward the target, which gives an
    /// ease-out. After dur seconds it snaps to the target whether or not it has arrived.
    /// </summary>
    public IEnumerator MoveDealerMarkCrtn(Vector3 to, float dur)
    {
        float elapse = 0.0f;
        float speed = 8.0f;
        while (elapse < dur)
        {
            dealerMark.position = Vector3.Lerp(dealerMark.position, to, Time.deltaTime * speed);
            elapse += Time.deltaTime;
            yield return null;
        }
        dealerMark.position = to;
    }

    public override BQGamePlayer GetPlayerSeat(int seatidx)
    {
        if (clientPlayerDics.ContainsKey(seatidx))
        {
            return clientPlayerDics[seatidx];
        }
        return null;
    }

    public override void ShowChatBalloon(int userid, string strMsg)
    {
        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
        {
            if (kv.Value != null && kv.Value.SameUser(userid))
            {
                kv.Value.ShowChatBalloon(strMsg);
                break;
            }
        }
    }
    Coroutine restorehightlightCrtn;
    Coroutine hightlightCrtn;

    /// <summary>
    /// Stops any restore easing, then moves the world position a deltaTime × 5 fraction toward the
    /// target each frame until it is within 0.1 units (squared distance 0.01), and finally snaps.
    /// The local z is reset to 0 every frame so the highlight stays on the canvas plane.
    /// </summary>
    public IEnumerator HighlightCrtn(Vector3 to)
    {
        if (restorehightlightCrtn != null) StopCoroutine(restorehightlightCrtn);

        Vector3 local = highLight.localPosition;
        while ((to - highLight.position).sqrMagnitude > 0.01f)
        {
            highLight.position = Vector3.Lerp(highLight.position, to, Time.deltaTime * 5.0f);
            local = highLight.localPosition;
            local.z = 0;
            highLight.localPosition = local;
            yield return null;
        }
        highLight.position = to;
    }

    /// <summary>
    /// The reverse of HighlightCrtn: it stops the turn highlight and eases the local position back
    /// to the value captured in Awake, with the same 0.1-unit stop rule.
    /// </summary>
    public IEnumerator RestoreHighlightPosCrtn()
    {
        if (hightlightCrtn != null) StopCoroutine(hightlightCrtn);

        Vector3 newpos = highLight.localPosition;
        newpos.z = 0;
        while ((orgHightlightlocalpos - newpos).sqrMagnitude >0.01f )
        {
            newpos = Vector3.Lerp(highLight.localPosition, orgHightlightlocalpos, Time.deltaTime * 5.0f);
            highLight.localPosition = newpos;
            yield return null;
        }
        highLight.localPosition = orgHightlightlocalpos;
    }

    public IEnumerator BlindSoundCrtn()
    {
        yield return new WaitForSeconds(0.8f);
        BQSingleton<BQSoundManager>.Instance.PlaySfx("action_bet", false);
    }

    public virtual void SendToServer_SitDown(BQGamePlayer netpc)
    {
    }
    /// <summary>
    /// Sends the seat number held by the chosen seat view. The sit-down reservation is set even
    /// when netpc is null, and the user_seats update clears it once the local user appears.
    /// </summary>
    public override void SendToServer_SitDown(BQNetPlayer_Classic netpc)
    {
        if (netpc != null)
        {
            UIBaseScene.active.SendToServer_SitDown(netpc.curMyseatnum);
        }
        bReserveSitdown = true;
    }

    public override void OnServerCmd_SitDown(int userid)
    {
        base.OnServerCmd_SitDown(userid);
        // Every in-use seat view and the owner view hear of each sit-down, so entryOtherplayer
        // must already be set.
        foreach (var t in entryOtherplayer)
        {
            t.NotifyPlayerSit(userid, true);
        }
        ownerPlayer.NotifyPlayerSit(userid, true);
    }

    public override void OnServerCmd_SitUp(int userid)
    {
        base.OnServerCmd_SitUp(userid);
        foreach (var t in entryOtherplayer)
        {
            t.NotifyPlayerSit(userid, false);
        }
        ownerPlayer.NotifyPlayerSit(userid, false);
    }

    public void NotifyOwnerSit(bool bdown)
    {
        // Passes the local user's seated state to every in-use seat view and to the owner view;
        // ArrangeSeats calls this after each rearrangement.
        foreach (var t in entryOtherplayer)
        {
            t.NotifyOwnerSit(bdown);
        }
        ownerPlayer.NotifyOwnerSit(bdown);
    }

    /// <summary>
    /// The sender's seat must have a view. A negative target sends the item from the sender to
    /// every other living seat, 99 sends it to the dealer and triggers the dealer's speech, and any
    /// other value sends it to that seat's view.
    /// </summary>
    public override void OnServerCmd_UseTableItem(Xl_table_Item.Data data, int nSenderSeat, int nTargetSeat)
    {
        BQNetPlayer_Classic sender = clientPlayerDics[nSenderSeat];

        if (sender == ownerPlayer && UITableItemSelectPop.active != null)
            UITableItemSelectPop.active.ClearPop();

        if(nTargetSeat<0)
        {
            foreach(KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics)
            {
                if(kv.Value != sender && kv.Value.IsAlive())
                    decomgr.SendDeco(data, sender.rectTrans, kv.Value.rectTrans);
            }
        }
        else if(nTargetSeat == 99)
        {
            decomgr.SendDeco(data, sender.rectTrans, dealerplayer.rectTrans);
            dealerplayer.OnSpeech(data.item_effect_type);
        }
        else
        {
            BQNetPlayer_Classic targetplay = clientPlayerDics[nTargetSeat];
            decomgr.SendDeco(data, sender.rectTrans, targetplay.rectTrans);
        }
    }

    public override void OnServerCmd_TipDealer(int nSeat)
    {
        base.OnServerCmd_TipDealer(nSeat);

        // The tip flies from the sender's view to the dealer's tip position, and the dealer shows
        // the sender's nickname.
        BQNetPlayer_Classic sender = clientPlayerDics[nSeat];

        decomgr.SendTip(BQSingleton<BQDataManager>.Instance.spriteSet.dealer_tip, sender.rectTrans, dealerplayer.tipRect);
        BQNetPlayer_Classic g = clientPlayerDics[nSeat];
        dealerplayer.OnTip(g != null ? g.nick_txt.text : string.Empty);
    }

    public override bool IsOwnerSpectator()
    {
        // The owner view is active only while ArrangeSeats has the local user seated, so an
        // inactive view means spectating.
        return !ownerPlayer.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// When seated, this walks the seats clockwise from the one after the user's, giving relative
    /// position i its layout i, so the user always sits at position 0 through ownerPlayer. Example:
    /// max 5, my seat 3: seats 4, 0, 1, 2 take layouts 1 to 4. The view for a seat is
    /// entryOtherplayer at that seat index, and the seat view of the user's own seat is moved to
    /// layout 0 and hidden. When not seated, the first call maps each seat to its own view, and a
    /// later call hides ownerPlayer and gives its seat back to the matching seat view. Each seat's
    /// user info is then refreshed, and the owner's sit state is broadcast.
    /// </summary>
    void ArrangeSeats(List<sUserSeat> seats, int myseatnum)
    {
        if (myseatnum >= 0)
        {
            int curseatnum = myseatnum + 1;
            if (curseatnum > GetMaxPlayer()-1)
            {
                curseatnum = 0;
            }
            for (int i = 1; i < entryOtherplayer.Length; i++)
            {
                if (clientPlayerDics.ContainsKey(curseatnum) == false)
                {
                    // A seat gets a view only once; later calls reuse the same view and only move
                    // it to the new relative layout.
                    clientPlayerDics.Add(curseatnum, entryOtherplayer[curseatnum]);
                    entryOtherplayer[curseatnum].curMyseatnum = curseatnum;
                }
                this.clientPlayerDics[curseatnum].gameObject.SetActive(true);
                this.clientPlayerDics[curseatnum].SeatChange(this.entryplayerObjectposinfo[i]);
                curseatnum++;
                if (curseatnum >= GetMaxPlayer())
                {
                    curseatnum = 0;
                }
            }

            if (clientPlayerDics.ContainsKey(myseatnum) == false)
            {
                clientPlayerDics.Add(myseatnum, ownerPlayer);
                entryOtherplayer[myseatnum].curMyseatnum = myseatnum;
            }
            else
            {
                // The seat keeps its dictionary entry but now points at ownerPlayer instead of its
                // seat view.
                clientPlayerDics[myseatnum] = ownerPlayer;
            }

            ownerPlayer.curMyseatnum = myseatnum;
            this.ownerPlayer.gameObject.SetActive(true);

            //해당 past 좌석 찾아서 숨겨지도록 하기
            foreach (var t in entryOtherplayer)
            {
                if (t.curMyseatnum == myseatnum)
                {
                    t.SeatChange(this.entryplayerObjectposinfo[0]);
                    t.gameObject.SetActive(false);
                    break;
                }
            }
        }
        else
        {
            if(clientPlayerDics.Count == 0)
            {
                for (int i = 0; i < entryOtherplayer.Length; i++)
                {
                    clientPlayerDics.Add(i, entryOtherplayer[i]);
                    entryOtherplayer[i].curMyseatnum = i;
                    entryOtherplayer[i].gameObject.SetActive(true);
                }
            }
            else
            {
                ownerPlayer.gameObject.SetActive(false);

                foreach (var t in entryOtherplayer)
                {
                    // ownerPlayer still holds the seat it last sat in, which picks out the seat
                    // view to show again.
                    if(t.curMyseatnum == ownerPlayer.curMyseatnum)
                    {
                        if(t.gameObject.activeInHierarchy == false)
                        {
                            t.gameObject.SetActive(true);
                        }
                        clientPlayerDics[t.curMyseatnum] = t;
                        break;
                    }
                }
            }
        }
        // Stops at the first seat with no view, logs it, and skips both the remaining info updates
        // and the sit broadcast.
        for(int i= 0; i< playersInRoom.Count; ++i)
        {
            if (clientPlayerDics.ContainsKey(i) == false)
            {
                BQUtil.DebugLog("== Arrange Seat fail==");
                return;
            }

            // A changed occupant or empty seat gets a full SetInfo, compared by reference; the
            // same occupant only gets UpdateInfo.
            if (playersInRoom[i] == null || clientPlayerDics[i].netPlayerInfo != playersInRoom[i])
            {
                clientPlayerDics[i].SetInfo(playersInRoom[i]);
            }
            else
            {
                clientPlayerDics[i].UpdateInfo(playersInRoom[i]);
            }
        }
        if(myseatnum<0)
        {
            NotifyOwnerSit(false);
        }
        else
        {
            NotifyOwnerSit(true);
        }
    }

    /// <summary>
    /// Uses BQGlobal.MaxPlayer when the data manager is absent; otherwise it reads the room's
    /// max_player, which needs curGameRoomInfo to be set.
    /// </summary>
    public override int GetMaxPlayer()
    {
        if (BQSingleton<BQDataManager>.Instance == null)
            return BQGlobal.MaxPlayer;

        return BQSingleton<BQDataManager>.Instance.curGameRoomInfo.max_player;
    }
}
