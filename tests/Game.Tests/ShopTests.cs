/*
 * Tests the shop, the mail and gift box, and missions for a logged-in player. The client's values
 * in BQDataManager and myUserInfo are checked against what the server credits. Vars and HandIn
 * change the player's values or push commands on the server, and Requests counts received commands
 * by name. Rows gathers list items from every root object in the scene. The store answers unpaid
 * unless a test calls SetPaidForTest(true), and Dispose turns that flag off again. Several tests
 * send the same request twice to check that the server pays only once.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Play
{
	static BQDataManager Data { get { return BQSingleton<BQDataManager>.Instance; } }
	static UserInfo My { get { return Data.myUserInfo; } }
	static UIBaseScene Hub { get { return UIBaseScene.active; } }
	/// <summary>
	/// A hidden popup yields null, so comparing its text also checks that the popup is showing.
	/// </summary>
	static string Message(UIOneBtnMessagePop pop) { return pop.gameObject.activeSelf ? pop.txtMessage.text : null; }
	/// <summary>
	/// Items are gathered from every root object, so rows from any open popup count. Their order
	/// follows the roots and then GetComponentsInChildren.
	/// </summary>
	static T[] Rows<T>() where T : Component { return SceneManager.GetRootObjects().SelectMany(r => r.GetComponentsInChildren<T>()).ToArray(); }
	string Me { get { return My.user_account; } }
	/// <summary>
	/// The command is taken as the second space-separated word of each line the server received.
	/// </summary>
	int Requests(string cmd) { return server.Received.Count(r => r.Split(' ')[1] == cmd); }

	public ShopTests() { FB.LogOut(); }

	public override void Dispose()
	{
		// The flag is reset before Play's cleanup, so the next test starts with an unpaid store
		// again.
		Stores.Store.SetPaidForTest(false);
		base.Dispose();
	}


	void Vars(string json) { Assert.Equal("ok", server.HandIn("user " + Me + " vars " + json)); }

	/// <summary>
	/// The shop button is pressed on every call, and the tab is switched after the first wait. The
	/// second wait lets that tab's rows appear.
	/// </summary>
	void OpenShop(System.Func<UIShopPop, Toggle> tab = null)
	{
		UIMainLobbyView.active.OnShopBtn();
		Engine.Run(0.5f);
		if (tab != null)
			tab(UIShopPop.active).isOn = true;
		Engine.Run(0.5f);
	}

	[Fact]
	public void ShopTabsListTheCatalogueAndAnAlertIsCheckedOnce()
	{
		LoginAsGuest();
		// Login sets the chip shop alert, and opening the shop on the chip tab clears it.
		Assert.True(Data.alertInfo.shop_alert.has_chip_shop_alert);
		OpenShop();
		Assert.Equal(new[] { "$50,000", "$132,000", "$840,000" }, Rows<UIShopChipListItem>().Select(r => r.txtTotalAmount.text));
		Assert.False(Data.alertInfo.shop_alert.has_chip_shop_alert);
		OpenShop(p => p.tglTicket);
		Assert.Equal(new[] { "5", "35" }, Rows<UIShopTicketListItem>().Select(r => r.txtTotalAmount.text));
		Assert.Empty(Rows<UIShopChipListItem>());
		OpenShop(p => p.tglDiamond);
		Assert.Equal(new[] { "S$ 1.48", "S$ 6.98" }, Rows<UIShopDiamondListItem>().Select(r => r.txtPurchaseBtn.text));
		OpenShop(p => p.tglChip);
		// The four openings of the shop lead to two shop_alert_checked requests in all.
		Assert.Equal(2, Requests("shop_alert_checked"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ChipsAndTicketsAreBoughtWithDiamondsAndTooFewAskToBuyDiamonds()
	{
		LoginAsFacebook();
		// The player starts with 20 diamonds. The $132,000 chip row costs 10 of them, and the
		// 35-ticket row costs the remaining 10.
		Vars("{\"diamond\":20}");
		long chips = My.chip;
		OpenShop();
		Rows<UIShopChipListItem>()[1].OnPurchaseBtn();
		Assert.Equal("$132,000\nDo you want to buy this?", Message(Hub.uiTwoBtnMessagePop));
		Hub.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(0.5f);
		Assert.Equal(10, My.diamond);
		Assert.Equal(chips + 132000, My.chip);
		OpenShop(p => p.tglTicket);
		Rows<UIShopTicketListItem>()[1].OnPurchaseBtn();
		Hub.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(0.5f);
		Assert.Equal(0, My.diamond);
		// The 5 tickets the player already had plus the 35 just bought.
		Assert.Equal(5 + 35, My.ticket);
		// With no diamonds left, the first ticket row offers the diamond shop instead, and OK
		// switches to the diamond tab.
		Rows<UIShopTicketListItem>()[0].OnPurchaseBtn();
		Assert.Equal("Not enough diamonds. Go to the diamond shop?", Message(Hub.uiTwoBtnMessagePop));
		Hub.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(0.5f);
		Assert.True(UIShopPop.active.tglDiamond.isOn);
		Assert.NotEmpty(Rows<UIShopDiamondListItem>());
		// Only the two paid purchases reached the server as buy_shop; the refused one never did.
		Assert.Equal(2, Requests("buy_shop"));
	}

	[Fact]
	public void DiamondsGoThroughTheStoreWhichAnswersUnpaidSoNothingIsCredited()
	{
		LoginAsFacebook();
		OpenShop(p => p.tglDiamond);
		Rows<UIShopDiamondListItem>()[0].OnPurchaseBtn();
		Engine.Run(0.5f);
		// With the store unpaid, a payload is requested once, no google_purchase is sent, and no
		// diamonds are added.
		Assert.Equal("The purchase was not completed.", Message(Hub.uiOneBtnMessagePop));
		Assert.Equal(0, My.diamond);
		Assert.Equal(1, Requests("google_payload"));
		Assert.Equal(0, Requests("google_purchase"));
		// An order that the store did not pay is refused, even with the payload that was handed out.
		Hub.SendToServer_ReqGooglePurchase("dia_100", "payload-1-" + Me, "order-made-up");
		Engine.Run(0.5f);
		Assert.Equal(0, My.diamond);
	}

	[Fact]
	public void ServerCreditsAPaidPurchaseOnceAndRefusesWhatTheDiamondsCannotPay()
	{
		LoginAsFacebook();
		// With the store paying, the second diamond row credits 550 diamonds.
		Stores.Store.SetPaidForTest(true);
		OpenShop(p => p.tglDiamond);
		Rows<UIShopDiamondListItem>()[1].OnPurchaseBtn();
		Engine.Run(0.5f);
		Assert.Equal(550, My.diamond);
		string purchase = server.Received.Single(r => r.Contains(" google_purchase "));
		// The payload is cut from the received request's JSON text, between "payload":" and the
		// next quote.
		string payload = purchase.Split("\"payload\":\"")[1].Split('"')[0];
		// The same payload is resent with a new order id, together with a buy_shop for product
		// 999. Neither changes the 550 diamonds.
		Hub.SendToServer_ReqGooglePurchase("dia_550", payload, "order-again");
		Hub.SendToServer_ReqBuyShop(999);
		Engine.Run(0.5f);
		Assert.Equal(550, My.diamond);
		// After the diamonds are set to 49 on the server, the buy_shop for product 103 leaves them
		// at 49.
		Vars("{\"diamond\":49}");
		Hub.SendToServer_ReqBuyShop(103);
		Engine.Run(0.5f);
		Assert.Equal(49, My.diamond);
		UIMainLobbyView.active.OnBoxBtn();
		Engine.Run(0.5f);
		UIBoxPop.active.tglItem.isOn = true;
		// The box's item tab holds a single item with a count of 550.
		Assert.Equal(550, Data.myItemList.Single().content_count);
	}

	[Fact]
	public void BankruptPlayerIsOfferedTheBankruptcyProductOnTheSamePurchasePath()
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		LoginAsFacebook();
		// Setting the chips to 500 on the server makes the player bankrupt.
		Vars("{\"chip\":{\"value\":500}}");
		Assert.True(Data.IsBankruptcy());
		// Each prompt after login must be closed in this order before the next one shows, ending
		// with the bankruptcy shop.
		Engine.Run(1.5f);
		UIWelcomeBonusPop.active.OnOkBtn();
		Engine.Run(1f);
		UIDailyBonusPop.active.OnOkBtn();
		Engine.Run(1f);
		UIEventNewsPop.active.OnCloseBtn();
		Engine.Run(1f);
		UIInviteFBFriendsPop.active.OnCloseBtn();
		Engine.Run(1f);
		UIBankruptcyShopPop pop = UIBankruptcyShopPop.active;
		Assert.True(pop.gameObject.activeInHierarchy, Screen());
		Assert.Equal("+50% bonus chips", pop.txtSale.text);
		Assert.Equal("150,000 Chips", pop.txtTotalAmount.text);
		Assert.Equal("Buy S$ 1.48", pop.txtBuyButton.text);
		pop.OnBuyBtn();
		Engine.Run(0.5f);
		Assert.Equal("The purchase was not completed.", Message(Hub.uiOneBtnMessagePop));
		// The buy button goes through the same google_payload request, naming bankruptcy_1. The
		// unpaid store leaves the chips at 500.
		Assert.Contains("\"id\":\"bankruptcy_1\"", server.Received.Single(r => r.Contains(" google_payload ")));
		Assert.Equal(500, My.chip);
	}

	[Fact]
	public void MailBoxReadsAndDeletesMessagesAndClaimsGiftsOneOrAll()
	{
		LoginAsGuest();
		long chips = My.chip;
		UIMainLobbyView.active.OnBoxBtn();
		Engine.Run(1f);
		// A new guest has one message waiting. Reading it marks it done, and deleting it empties
		// the message list.
		UIBoxMessageListItem msg = Rows<UIBoxMessageListItem>().Single();
		Assert.Contains("The Dealer</b></color> sent you a message", msg.txtContents.text);
		msg.OnReadBtn();
		Engine.Run(0.5f);
		Assert.Equal("Welcome! Your first gifts are waiting in the gift box.", UIBoxMessagePop.active.txtBody.text);
		Assert.True(msg.btnRead_Done.gameObject.activeSelf);
		UIBoxMessagePop.active.OnCloseBtn();
		msg.OnDeleteBtn();
		Engine.Run(0.5f);
		Assert.Empty(Data.myMessageList);
		UIBoxPop.active.tglGift.isOn = true;
		Engine.Run(1f);
		UIBoxGiftListItem[] gifts = Rows<UIBoxGiftListItem>();
		// Three gifts are waiting, in this order. The first pays 20 diamonds and leaves two.
		Assert.Equal(new[] { "A gift for you.", "Andi sent you a gift.", "Weekend bonus" }, gifts.Select(g => g.txtContents.text));
		gifts[0].OnGetBtn();
		Engine.Run(0.5f);
		Assert.Equal(20, My.diamond);
		Assert.Equal(2, Data.myGiftList.Count);
		UIBoxPop.active.uiGiftList.OnGetAllBtn();
		Engine.Run(0.5f);
		Assert.Equal("All gifts received.", Message(Hub.uiOneBtnMessagePop));
		// Get All then adds 20,000 chips and 3 tickets to the 5 the player already had.
		Assert.Equal(chips + 20000, My.chip);
		Assert.Equal(5 + 3, My.ticket);
		Assert.Empty(Rows<UIBoxGiftListItem>());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MailAndGiftsFromOthersArriveAndAGiftPaysOnlyOnce()
	{
		LoginAsGuest();
		// The mail is delivered from the player to the player, and it comes first in the list
		// ahead of the welcome message.
		server.DeliverMail(server.Accounts[Me], server.Accounts[Me], "Hello", "See you at the table");
		Sfs2X.Entities.Data.SFSObject gift = new Sfs2X.Entities.Data.SFSObject();
		gift.PutLong("sender_id", 5);
		gift.PutUtfString("sender_name", "Budi");
		gift.PutUtfString("title_type", "system");
		gift.PutUtfString("content_type", "chip");
		gift.PutLong("content_count", 777);
		// AddDepo returns the id that the claims below use.
		long id = server.AddDepo(Me, "gift", gift);
		long chips = My.chip;
		UIMainLobbyView.active.OnBoxBtn();
		Engine.Run(1f);
		Assert.Equal(2, Rows<UIBoxMessageListItem>().Length);
		Assert.Equal("Hello", Data.myMessageList[0].title);
		UIBoxPop.active.tglGift.isOn = true;
		Engine.Run(1f);
		Assert.Equal("Budi sent you a gift.", Rows<UIBoxGiftListItem>()[0].txtContents.text);
		// The same gift is claimed twice, but the 777 chips are added only once.
		Hub.SendToServer_ReqClaimDepo(id);
		Hub.SendToServer_ReqClaimDepo(id);
		Engine.Run(0.5f);
		Assert.Equal(chips + 777, My.chip);
		// The three gifts of a new guest plus Budi's, less the one claimed.
		Assert.Equal(3, Data.myGiftList.Count);
	}

	[Fact]
	public void MissionsShowByCategoryAndAClaimPaysThenCompletesOrMovesOn()
	{
		LoginAsFacebook();
		long chips = My.chip;
		UIMainLobbyView.active.OnMissionBtn();
		Engine.Run(1.5f);
		Assert.True(UIMissionPop.active.tglPlay.isOn);
		UIMissionListItem[] rows = Rows<UIMissionListItem>();
		Assert.Equal(new[] { "First Steps", "Winner" }, rows.Select(r => r.txtSubject.text));
		Assert.Equal("Win 10 games.", rows[1].txtComment.text);
		// Winner is at 3 of 10, so its row shows no claim button.
		Assert.Equal("3/10", rows[1].txtProgress.text);
		Assert.False(rows[1].btnClaim.gameObject.activeSelf);
		// Claiming First Steps pays 5,000 chips and 50 exp, and the play list moves on to 1002 and
		// 1003.
		rows[0].OnClaimBtn();
		Engine.Run(0.5f);
		Assert.Equal(chips + 5000, My.chip);
		Assert.Equal(50, My.exp);
		Assert.Equal(new[] { 1002, 1003 }, Data.missionPlayList.Select(m => m.quest_id));
		Assert.Equal(5, Data.missionPlayList[0].achv_count);
		// A next mission that is done already can be claimed on the same row.
		Assert.Equal("ok", server.HandIn("user " + Me + " cmd mission_reward {\"category\":\"play\",\"quest_id\":1001,\"next_mission\":{\"quest_id\":1002,\"is_completed\":true}}"));
		Engine.Run(0.5f);
		// The next mission pushed by the server is applied to the same row, and the row offers its
		// claim because that mission is already completed.
		rows[0].OnNextMissionByAni();
		Assert.True(rows[0].btnClaim.gameObject.activeSelf);
		Assert.True(rows[0].btnClaim.interactable);
		UIMissionPop.active.tglOthers.isOn = true;
		Engine.Run(1f);
		rows = Rows<UIMissionListItem>();
		Assert.Equal("Lucky Spin", rows[0].txtSubject.text);
		rows[0].OnClaimBtn();
		Engine.Run(0.5f);
		Assert.True(rows[0].goCompleted.activeSelf);
		Assert.True(Data.missionOthersList[0].is_rewarded);
		// The total counts both claims made in this test.
		Assert.Equal(chips + 10000, My.chip);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ARewardedMissionRowShowsNoClaimButtonWhenTheListReopens()
	{
		LoginAsFacebook();
		// The popup is reopened on every call, so the row returned after closing is a fresh one
		// from the reloaded list.
		UIMissionListItem Spin()
		{
			UIMainLobbyView.active.OnMissionBtn();
			Engine.Run(1.5f);
			UIMissionPop.active.tglOthers.isOn = true;
			Engine.Run(1f);
			return Rows<UIMissionListItem>().Single(r => r.txtSubject.text == "Lucky Spin");
		}
		UIMissionListItem row = Spin();
		Assert.True(row.btnClaim.gameObject.activeInHierarchy);
		row.OnClaimBtn();
		Engine.Run(0.5f);
		UIMissionPop.active.OnCloseBtn();
		Engine.Run(1f);
		row = Spin();
		Assert.True(row.goCompleted.activeSelf);
		Assert.False(row.btnClaim.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ProgressCompletesAQuestWhoseAlarmOpensItsTabAndRewardsAreRefusedUnlessDue()
	{
		LoginAsFacebook();
		// A step of progress on quest 3001 completes it, and its alarm's Go button opens the
		// social tab on the quest's claimable row.
		server.AddMissionProgress(Me, 3001, 1);
		Engine.Run(1.5f);
		Assert.Equal("Mission complete: Friendly", UIAlarmPop.active.txtComment.text);
		UIAlarmPop.active.OnGoBtn();
		Engine.Run(1.5f);
		Assert.True(UIMissionPop.active.tglSocial.isOn);
		Assert.True(Rows<UIMissionListItem>().Single().btnClaim.gameObject.activeSelf);
		int tickets = My.ticket;
		long exp = My.exp;
		long chips = My.chip;
		MissionInfo friendly = Data.missionSocialList[0], spin = Data.missionOthersList[0], winner = Data.missionPlayList.Find(m => m.quest_id == 1003);
		// Duplicate requests and the one for Winner, still at 3 of 10, must add nothing. Only the
		// totals are checked.
		Hub.SendToServer_ReqMissionReward("social", friendly.quest_uuid);
		Hub.SendToServer_ReqMissionReward("social", friendly.quest_uuid);
		Hub.SendToServer_ReqMissionReward("other", spin.quest_uuid);
		Hub.SendToServer_ReqMissionReward("other", spin.quest_uuid);
		Hub.SendToServer_ReqMissionReward("play", winner.quest_uuid);
		Engine.Run(0.5f);
		Assert.Equal(tickets + 2, My.ticket);
		Assert.Equal(exp + 50 + 50, My.exp);
		Assert.Equal(chips + 5000, My.chip);
		// After its reward, the social list moves on to 3002, which is not yet completed.
		Assert.Equal(3002, Data.missionSocialList[0].quest_id);
		Assert.False(Data.missionSocialList[0].is_completed);
	}
}
