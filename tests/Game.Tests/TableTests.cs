using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

/// The online table (seats, a round handed in, the win chance, table social) and the offline round.
public class TableTests : Play
{
	const string Bella = "100000000000002";
	static BQDataManager Data { get { return BQSingleton<BQDataManager>.Instance; } }
	static BQNetMode_Classic Mode { get { return (BQNetMode_Classic)BQGameMode.active; } }
	static BQNetOwnerPlayer_Classic Owner { get { return Mode.ownerPlayer; } }
	static BQNetPlayer_Classic Seat(int i) { return (BQNetPlayer_Classic)Mode.GetPlayerSeat(i); }
	int RoomId { get { return Data.curGameRoomInfo.room_id; } }
	ISFSObject ServerSeat(int i) { return server.Rooms.First(r => r.Id == RoomId).Vars.GetSFSObject("user_seats").GetSFSObject(i.ToString()); }

	public override void Dispose()
	{
		Exception[] errors = Engine.errors.ToArray();
		base.Dispose();
		Assert.Empty(errors);
	}

	/// Another player's phone, keeping what the server sends it.
	class Phone
	{
		public readonly SmartFox sfs = new SmartFox { ThreadSafeMode = false };
		public readonly List<string> got = new List<string>();
		public Phone(Server.GameServer server, string account)
		{
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => got.Add((string)e.Params["cmd"] + " " + Server.SfsJson.ToJson((ISFSObject)e.Params["params"])));
			sfs.Connect(server.Host, server.Port);
			sfs.Send(new LoginRequest(account, null, "BQServer"));
		}
	}

	/// Play Now from the lobby: a fresh rookie table, the player at seat 0, dealer and first to act.
	void ToTable(bool facebook = false)
	{
		if (facebook)
		{
			Engine.Start("Intro");
			Engine.Run(0.5f);
			UILoginView.active.OnFacebookLoginBtn();
			Engine.Run(1f);
		}
		else
			LoginAsGuest();
		UIMainLobbyView.active.OnPlayNowBtn();
		Engine.Run(2f);
		Assert.Same(Owner, Seat(0));
	}

	/// A `server` line, with ROOM for the table's room, ME for the player's user id and ' for ".
	void Hand(string line, float secs = 1f)
	{
		line = line.Replace("ROOM", RoomId.ToString()).Replace("ME", Data.myUserInfo.user_id.ToString()).Replace('\'', '"');
		Assert.Equal("ok", server.HandIn(line));
		Engine.Run(secs);
	}

	void Blinds(long chip = 1900, long betAmount = 0)
	{
		Hand("room ROOM vars {'game_status':'BLIND','current_bet_amount':{'value':" + betAmount + "},'user_seats':{'0':{'id':ME,'pot':100," +
			"'is_playing':true,'last_bet_amount':100,'chip':" + chip + ",'bank_chip':50000}},'betting_pots':{'0':{'pot_limit':100,'pot_players':[0]}}}");
	}

	string LastRequest { get { return server.Received.Last(); } }

	/// The kind of the dealer's line in a balloon (its lines are picked at random).
	static string Said(BQChatBalloon balloon)
	{
		return Data.xlDealerSpeech.data.First(d => string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(d.speech_key),
			Data.myUserInfo.nickname) == balloon.txtChatMsg.text).speech_type;
	}

	[Fact]
	public void TableSeatsThePlayerAndOthersComingTakingTheirTurnAndGoing()
	{
		ToTable();
		Assert.Contains("chip_txt \"$2,000\"", Screen());
		Hand("user " + Bella + " join ROOM", 0.5f);
		Assert.Equal("Bella", Seat(1).nick_txt.text);
		Hand("room ROOM cmd betting_turn {'options':['BET','CHECK'],'seat':1,'raise_max':2000}");
		Assert.True(Seat(1).timeLimitGauge.gameObject.activeSelf);
		Hand("room ROOM cmd betting_action {'user_id':" + Seat(1).netPlayerInfo.user_id + ",'seat':1,'bet_type':'BET','amount':200}");
		Assert.Equal("Bet", Seat(1).statusballoon.statustxt.text);
		Hand("user " + Bella + " drop", 0.5f);
		Assert.True(Seat(1).emptyPlayer.gameObject.activeSelf);
	}

	[Fact]
	public void QuickWordsShowTheirWordsAtTheChatsFirstOpening()
	{
		ToTable();
		UIHudView.active.uiChatButtonPan.OnChatBtn();
		Engine.Run(0.2f);
		UIQuickWordListItem word = UIHudView.active.uiChatBox.uiChatContents.goContents.GetComponentInChildren<UIQuickWordListItem>();
		Assert.Equal("Hello!", word.txtWord.text);
		word.OnBtn();
		Engine.Run(0.2f);
		Assert.Contains(Data.myUserInfo.nickname + " : Hello!", UIHudView.active.uiChatBox.uiChatContents.txtChatLog.text);
	}

	[Fact]
	public void SpectatorSitsDownOnAnEmptySeat()
	{
		LoginAsGuest();
		// An Expert table the guest has too few chips to play: the room list offers to watch it.
		UIMainLobbyView.active.OnRoomListBtn();
		Engine.Run(0.5f);
		UIRoomListPop.active.tglExpert.isOn = true;
		Engine.Run(0.5f);
		UIRoomListPop.active.GetComponentsInChildren<UIRoomListItem>()[1].OnBtn();
		UIBaseScene.active.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(2f);
		Assert.True(Data.myUserInfo.is_spectator);
		Assert.True(Seat(2).emptySeatmgr.sitdownBtnGO.activeSelf);

		Seat(2).OnSitdown();
		Engine.Run(0.5f);
		Assert.Same(Owner, Seat(2));
		Assert.False(Data.myUserInfo.is_spectator);
		Assert.DoesNotContain("spectator", ((UIGameScene)UIBaseScene.active).txtRoomInfo.text);
		Assert.Equal(40000, ServerSeat(2).GetLong("chip"));
		var bella = new Phone(server, Bella);
		bella.sfs.Send(new JoinRoomRequest(RoomId, null, null, true));
		bella.sfs.Send(new ExtensionRequest("sit_down", Server.SfsJson.ToSFSObject("{\"seat_num\": 2}")));
		Assert.EndsWith("\"seat 2 is taken\"}}", bella.got.Last());
	}

	[Fact]
	public void RoundHandedInIsDealtBetArrangedAndOpened()
	{
		ToTable();
		Blinds();
		Hand("room ROOM cmd my_hand {'hand':[[1,2],[3,3],[0,6]]}", 2f);
		Assert.Equal(new[] { 8, 18, 6 }, Owner.ownBones.Select(b => b.idx));

		Hand("room ROOM vars {'game_status':'FIRST_BET','current_turn_seat':0}");
		Hand("room ROOM cmd betting_turn {'options':['BET','CHECK'],'seat':0,'raise_max':1900}");
		Assert.True(Owner.checkBtn.btn.interactable && !Owner.callBtn.btn.interactable);
		Assert.Equal("Check", Owner.checkBtn.GetText());
		Mode.OnCheckOrCall();
		Engine.Run(0.5f);
		Assert.EndsWith("betting {\"bet_type\":\"CHECK\",\"amount\":0}", LastRequest);
		Assert.Equal("Check", Owner.statusballoon.statustxt.text);

		// The fourth tile could make a double: it comes under the hidden opener, which a tap on the hand opens.
		Hand("room ROOM vars {'game_status':'DEAL_LAST'}");
		Hand("room ROOM cmd last_hand {'hand':[4,5]}", 2f);
		Assert.True(Owner.hiddenOpener.gameObject.activeSelf);
		Owner.OnClickOpenCard();
		Assert.Equal(4, Owner.ownBones.Count);

		Hand("room ROOM vars {'game_status':'CONFIRM_HAND'}");
		Owner.OnClickSendBoneArrange();
		Engine.Run(0.5f);
		Assert.True(ServerSeat(0).GetBool("done_confirm"));

		Hand("room ROOM vars {'game_status':'OPEN_HANDS'}", 0);
		Hand("room ROOM cmd open_hands {'user_hands':{'0':{'cards':[[1,2],[3,3],[0,6],[4,5]],'hand_score':[9,9]}}," +
			"'pot_results':[{'pot_winner':{'0':300},'prize_total':300}]}", 2f);
		Assert.True(Owner.specialEffect.gameObject.activeSelf && Owner.winnerEffect.activeSelf);
	}

	[Fact]
	public void CallRaiseStepAndReservedAllInArePaidAsTheServerCounts()
	{
		ToTable();
		Blinds(1900, 300);
		Hand("room ROOM cmd betting_turn {'options':['RAISE','CALL'],'seat':0,'raise_max':1900}");
		Assert.Equal("Call", Owner.checkBtn.GetText());
		Assert.Equal("$200", Owner.checkBtn.gold.text);
		Mode.OnCheckOrCall();
		Engine.Run(0.5f);
		Assert.Equal(1700, ServerSeat(0).GetLong("chip"));

		// Raise: the slider's second step is twice the pot (100 gathered in two pots of 50, 100 in front of the seat), over the 200 to call.
		Hand("room ROOM vars {'current_bet_amount':{'value':500},'betting_pots':{'0':{'pot_limit':50,'pot_players':[0]},'1':{'pot_limit':50,'pot_players':[0]}}}");
		Hand("room ROOM cmd betting_turn {'options':['RAISE','CALL'],'seat':0,'raise_max':1700}");
		Mode.OnRaise();
		Owner.raiseSlider.OnSecondBtn();
		Engine.Run(0.5f);
		Assert.EndsWith("betting {\"bet_type\":\"RAISE\",\"amount\":400}", LastRequest);
		Assert.Equal(1100, ServerSeat(0).GetLong("chip"));

		// A reserved all-in acts at once on the next turn: it raises all that is left over the call.
		Hand("room ROOM vars {'current_bet_amount':{'value':1500}}");
		Owner.reserveBettingMgr.reservRaiseBtn.toggle.isOn = true;
		Owner.reserveBettingMgr.OnReserve_Allin();
		Hand("room ROOM cmd betting_turn {'options':['RAISE','CALL'],'seat':0,'raise_max':1100}");
		Assert.EndsWith("betting {\"bet_type\":\"RAISE\",\"amount\":500}", LastRequest);
		Assert.Equal(0, ServerSeat(0).GetLong("chip"));
		Assert.Equal("All-in", Owner.statusballoon.statustxt.text);

		// The hand loses; the stand-by's seats bring chips bought in again from the bank, and the seat shows them.
		Hand("room ROOM cmd open_hands {'user_hands':{'0':{'cards':[[1,2],[3,3],[0,6],[4,5]],'hand_score':[3,9]}},'pot_results':[]}", 2f);
		Hand("room ROOM vars {'game_status':'STAND_BY','user_seats':{'0':{'id':ME,'chip':2000,'bank_chip':46000}}}");
		Assert.Equal("$2,000", Owner.chip_txt.text);
	}

	[Fact]
	public void FoldButtonTakesTheSeatOutOfTheRound()
	{
		ToTable();
		Blinds();
		Hand("room ROOM cmd betting_turn {'options':['BET','CHECK'],'seat':0,'raise_max':1900}");
		Mode.OnDie();
		Engine.Run(0.5f);
		Assert.EndsWith("betting {\"bet_type\":\"FOLD\",\"amount\":0}", LastRequest);
		Assert.False(ServerSeat(0).GetBool("is_playing"));
	}

	[Fact]
	public void WinChanceRanksThreeTilesAndNamesTheMadeHand()
	{
		ToTable();
		// The build's simulation, kept beside the tests (the Player loads it from Resources/GameData at start).
		Data.simulatedWinningAvrg = Resources.Load("../SimulatedWinningAvrg") as BQSimulatedWinningAvrg;
		Blinds();
		Hand("room ROOM cmd my_hand {'hand':[[1,2],[3,3],[0,6]]}", 2f);
		float rank = Data.simulatedWinningAvrg.GetWinningAvrg3Bones(Owner.ownBones.ToArray());
		Assert.InRange(rank, 0.01f, 1f);
		Assert.Equal((int)(rank * 100f + 0.5f) + "%", Owner.chanceTracker.percentTxt.text);
		Assert.True(Owner.chanceTracker.HaveChance());

		// 0-3 makes 9 and 9 in one arrangement: the hand is named a double and the made effect shows it.
		Hand("room ROOM cmd last_hand {'hand':[0,3]}", 2f);
		Owner.hiddenOpener.mask.OnClick();
		Assert.Equal("double", Owner.chanceTracker.rankTxt.text);
		Assert.True(Owner.madeEffect.gameObject.activeSelf);
		Assert.True(Owner.chanceTracker.Get4BoneWinningAvrg(Owner.ownBones.ToArray()) > 0f);

		// The simulation keeps all three ways to pair four tiles, also where one (9-5) has both higher sides.
		BQBoneDeck deck = BQSingleton<BQBoneDeck>.Instance;
		Assert.Equal(new[] { "9-5", "3-1", "2-2" }, Data.simulatedWinningAvrg.GetOrders(new[] { deck.GetBone(0, 0), deck.GetBone(0, 2),
			deck.GetBone(0, 3), deck.GetBone(3, 6) }).Select(p => p.lp + "-" + p.rp));
	}

	[Fact]
	public void SpecialHandsComeFromTheirTilesAndTheStrongerHasTheLowerValue()
	{
		BQBoneDeck deck = BQSingleton<BQBoneDeck>.Instance;
		eChance[] strongestFirst = { eChance.SIXDEVIL, eChance.TWINS, eChance.LOW_CARDS, eChance.HIGH_CARDS, eChance.DOUBLE, eChance.NONE };
		Assert.Equal(strongestFirst, new[] { "06 15 24 33", "11 22 44 66", "00 01 02 12", "66 56 55 46", "45 00 23 13", "45 23 00 13" }
			.Select(hand => BQBoneDeck.HaveSpecial(hand.Split(' ').Select(t => deck.GetBone(t[0] - '0', t[1] - '0')).ToArray())));
		Assert.Equal(strongestFirst, strongestFirst.OrderBy(c => c));
	}

	[Fact]
	public void TableSocialChatEmoticonItemsTipAndProfile()
	{
		ToTable();
		UIHudView hud = UIHudView.active;
		hud.uiChatButtonPan.OnChatBtn();
		Engine.Run(0.2f);
		hud.uiChatBox.uiChatInputPan.ifChat.text = "hello table";
		hud.uiChatBox.uiChatInputPan.OnSendBtn();
		Engine.Run(0.2f);
		Assert.Contains(Data.myUserInfo.nickname + " : hello table", hud.uiChatBox.uiChatContents.txtChatLog.text);
		Assert.Equal("hello table", Owner.chatBalloon.txtChatMsg.text);
		// A whisper names the player picked from the list at the head of the line (the native edit box returns it).
		Hand("user " + Bella + " join ROOM", 0);
		hud.uiChatBox.uiChatInputPan.OnWhisperBtn();
		UIWhisperUserListItem bella = hud.uiChatBox.uiWhisperContents.goContents.GetComponentInChildren<UIWhisperUserListItem>();
		Assert.Equal("Bella", bella.txtName.text);
		bella.OnBtn();
		hud.uiChatBox.uiChatInputPan.OnNativeSendBtn("@Bella see you");
		Engine.Run(0.2f);
		Assert.Contains(">@Bella</color> see you", hud.uiChatBox.uiChatContents.txtChatLog.text);

		hud.uiChatButtonPan.OnEmoticonBtn();
		Engine.Run(0.5f);
		hud.uiChatBox.uiEmoticonContents.goNormalContents.GetComponentInChildren<UIEmoticonListItem>().OnBtn();
		Engine.Run(0.1f);
		Assert.Equal("angry_0", Owner.imgEmoticon.sprite.name);

		// A rose (1,000) to everyone is paid once for each seat taken, from the chips left in the bank (150,000 less the
		// 2,000 buy-in); a beer (500) to the dealer flies to the dealer, who thanks for it.
		Owner.OnGiftBtn();
		UITableItemSelectPop pop = UITableItemSelectPop.active;
		pop.GetComponentsInChildren<UITableItemListItem>()[1].OnBtn();
		pop.OnSendAllBtn();
		Engine.Run(0.3f);
		Assert.Equal(148000 - 2000, ServerSeat(0).GetLong("bank_chip"));
		Mode.dealerplayer.OnGiftBtn();
		pop.GetComponentsInChildren<UITableItemListItem>()[0].OnBtn();
		pop.OnSendBtn();
		Engine.Run(0.3f);
		Assert.Equal("beer_0", Mode.decomgr.GetComponentsInChildren<UnityEngine.UI.Image>().First(i => i.sprite != null).sprite.name);
		Engine.Run(1.5f);
		Assert.Equal("gift", Said(Mode.dealerplayer.giftchatballoon));
		Mode.dealerplayer.OnTipBtn();
		Engine.Run(2f);
		Assert.Equal("tip", Said(Mode.dealerplayer.tipchatballoon));
		// A second beer flies in the gift that the first one left, drawn again at full alpha.
		Mode.dealerplayer.OnGiftBtn();
		pop.GetComponentsInChildren<UITableItemListItem>()[0].OnBtn();
		pop.OnSendBtn();
		Engine.Run(0.3f);
		Assert.Equal(1f, Mode.decomgr.GetComponentsInChildren<UnityEngine.UI.Image>().First(i => i.sprite != null).canvasRenderer.GetAlpha());

		Owner.OnBtn();
		Engine.Run(1f);
		Assert.True(UIMyInfoScalePop.active.gameObject.activeSelf);
		Assert.Contains("profile_by_user_id {\"user_id\":" + Data.myUserInfo.user_id, LastRequest);
	}

	[Fact]
	public void InvitePanelAsksAnOnlineFriendToTheTable()
	{
		ToTable(true);
		var bella = new Phone(server, Bella);
		Seat(3).OnInviteFriend();
		Engine.Run(0.5f);
		UnityEngine.UI.Button row = UIHudView.active.uiInvitePlayerPan.goContents.GetComponentsInChildren<UnityEngine.UI.Button>().Single();
		Assert.True(row.interactable);
		UIHudView.active.uiInvitePlayerPan.OnInviteBtn(row.name);
		Assert.Contains(bella.got, x => x.StartsWith("room_invitation") && x.Contains("\"room_id\":" + RoomId));
	}

	[Fact]
	public void OfflineRoundFromTheGameSceneGathersThePotAndOpensTheHand()
	{
		// No connection: the prefab's test players let their turns run out (and fold); an untouched raise slider raises 100.
		Engine.Start("Game");
		Engine.Run(4f);
		var mode = (BQGameMode_Classic)BQGameMode.active;
		var owner = (BQOwnerPlayer_Classic)mode.ownerPlayer;
		Assert.True(mode.totalpot == 300 && owner.ownBones.Count == 3 && owner.timeLimitGauge.gameObject.activeSelf);
		owner.CS_Raise(0);
		owner.CS_Raise(0);
		Engine.Run(1f);
		Assert.False(mode.otherPlayer[1].openCardGroup.gameObject.activeSelf);
		Engine.Run(22f);
		Assert.True(owner.ownBones.Count == 4 && mode.otherPlayer[1].bFold && mode.otherPlayer[2].bFold);
		owner.CS_Raise(0);
		owner.CS_Raise(0);
		Engine.Run(3f);
		Assert.True(owner.secondPipCount.enabled);
		Assert.Equal("$500", mode.totalPotStacker.roundPotText.text);
		Assert.Equal("9,700", owner.chip_txt.text);
	}

	[Fact]
	public void OfflineRoundPaysWhatAFolderBetAndGivesEveryoneStillInATurnInTheNextPhase()
	{
		Engine.Start("Game");
		Engine.Run(4f);
		var mode = (BQGameMode_Classic)BQGameMode.active;
		BQGamePlayer_Classic owner = mode.ownerPlayer, rudy = mode.otherPlayer[1], sinta = mode.otherPlayer[2];
		// The dealer raises 100, Rudy calls, Sinta raises, the dealer folds and Rudy calls: the dealer paid the blind and 100.
		owner.CS_Raise(0);
		owner.CS_Raise(0);
		rudy.CS_Call();
		sinta.CS_Raise(0);
		owner.CS_Die();
		rudy.CS_Call();
		Engine.Run(3f);
		Assert.Equal(9800, mode.testPlayers[0].chip);
		// The next phase starts with Rudy, and Sinta bets after him.
		rudy.CS_Check();
		Assert.True(sinta.timeLimitGauge.gameObject.activeSelf);
	}

	[Fact]
	public void ChipTestFliesTheChipsThatTheGoldBreaksInto()
	{
		Engine.Start("ChipTest");
		DQChipTestUI ui = DQChipTestUI.active;
		ui.goldInput.text = "12345";
		ui.OnFly();
		Engine.Run(1f);
		Assert.Equal(new[] { "10(Clone)", "1(Clone)", "1(Clone)" }, ui.chipPanel.GetComponentsInChildren<BQChip>().Select(c => c.name));
		ui.goldInput.text = "0";
		ui.OnFly();
		Assert.True(ui.goldInput.text == "" && ui.chipPanel.GetComponentsInChildren<BQChip>().Length == 3);
	}
}
