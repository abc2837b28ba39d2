/*
 * Drives the friends features end to end. Each test signs in with Facebook, presses popup buttons
 * by calling their handlers and lets Engine.Run advance game time. It then checks the Screen()
 * dump, the lists kept in BQDataManager and the replies a second client has received. Phone opens
 * that second client under another account on the same server, so requests, answers, invitations
 * and mail can pass between two players. The constructor puts three Facebook friends in
 * BQ_FB_FRIENDS before any login, and Dispose clears the variable and fails the test when the
 * engine logged errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

/// Friends between this player (the Facebook user of the settings) and the seed's players, each of whom a test may
/// bring online as a second phone.
public class FriendsTests : Play
{
	/// <summary>
	/// Accounts of this player and of three seed players; Me is what Dana's phone reads back as her
	/// new friend's account after she accepts.
	/// </summary>
	const string Me = "100000000000001", Bella = "100000000000002", Carlos = "100000000000003", Dana = "100000000000004";
	/// <summary>
	/// Short path to the game's data-manager singleton, whose lists the assertions read directly.
	/// </summary>
	static BQDataManager Data { get { return BQSingleton<BQDataManager>.Instance; } }

	/// Another player's phone: a plain client in the game zone, its replies and pushes kept in order.
	class Phone
	{
		/// <summary>
		/// With ThreadSafeMode off, SmartFox dispatches events as they arrive instead of queueing
		/// them for ProcessEvents, so this phone needs no update loop to fill got.
		/// </summary>
		readonly SmartFox sfs = new SmartFox { ThreadSafeMode = false };
		/// <summary>
		/// Every extension reply and push in arrival order, as command name and parameters; several
		/// entries for one command can pile up.
		/// </summary>
		public readonly List<KeyValuePair<string, ISFSObject>> got = new List<KeyValuePair<string, ISFSObject>>();
		public Phone(Server.GameServer server, string account)
		{
			// Only extension responses are recorded, as (cmd, params); login, room joins and other
			// SmartFox events are not kept.
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => got.Add(new KeyValuePair<string, ISFSObject>((string)e.Params["cmd"], (ISFSObject)e.Params["params"])));
			sfs.Connect(server.Host, server.Port);
			// Logs into the BQServer zone with the account as user name, a null password and empty
			// parameters.
			sfs.Send(new LoginRequest(account, null, "BQServer", new SFSObject()));
		}
		/// <summary>
		/// The parameters are written as JSON text and turned into an SFSObject by the server's
		/// converter.
		/// </summary>
		public void Send(string cmd, string json) { sfs.Send(new ExtensionRequest(cmd, Server.SfsJson.ToSFSObject(json))); }
		public void Join(int roomId) { sfs.Send(new JoinRoomRequest(roomId)); }
		/// <summary>
		/// Latest reply or push for cmd; when none has arrived, LastOrDefault yields a default pair
		/// whose Value is null, so the caller's next member access throws.
		/// </summary>
		public ISFSObject Last(string cmd) { return got.LastOrDefault(x => x.Key == cmd).Value; }
		/// <summary>
		/// The user id the server gave this connection; sfs.MySelf is only set once the login has
		/// gone through.
		/// </summary>
		public int UserId { get { return sfs.MySelf.Id; } }
	}

	public FriendsTests()
	{
		// Three Facebook friends as comma-separated account:name pairs; Dana is among them, which
		// is why the Facebook recommendations later count 3. One test replaces this list with 101
		// friends before it logs in.
		Environment.SetEnvironmentVariable("BQ_FB_FRIENDS", "100000000000004:Dana,100000000000005:Evan,100000000000006:Fay");
		ForgetPopups();
	}

	// A fresh player has no popups yet; Engine.Reset leaves the last one's looking alive.
	static void ForgetPopups() { UIFriendsPop.active = null; UIInviteFBFriendsPop.active = null; UIOtherUserInfoPop.active = null; UIInviteRoomPop.active = null; }

	/// <summary>
	/// Errors are copied before base.Dispose so the check sees what the test itself left, and the
	/// assertion comes after it so a failing check cannot skip the base teardown.
	/// </summary>
	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("BQ_FB_FRIENDS", null);
		Exception[] errors = Engine.errors.ToArray();
		base.Dispose();
		Assert.Empty(errors);
	}


	/// <summary>
	/// Opens the friends popup from the lobby, then switches on the toggle the optional selector
	/// picks, with one second of game time after each step; setting isOn to true raises
	/// onValueChanged only if the toggle was off.
	/// </summary>
	void OpenFriends(Func<UIFriendsPop, UnityEngine.UI.Toggle> tab = null)
	{
		UIMainLobbyView.active.OnFriendBtn();
		Engine.Run(1f);
		if (tab != null)
			tab(UIFriendsPop.active).isOn = true;
		Engine.Run(1f);
	}

	/// <summary>
	/// Builds {"account": "&lt;id&gt;"} by plain concatenation without escaping, which fits the
	/// digit-only account ids used here.
	/// </summary>
	static string To(string account) { return "{\"account\": \"" + account + "\"}"; }

	/// <summary>
	/// First component of type T under the open friends popup that matches; First throws when no
	/// row matches, so a missing row fails the test at that point.
	/// </summary>
	static T Row<T>(Func<T, bool> which) where T : Component
	{
		return UIFriendsPop.active.GetComponentsInChildren<T>().First(which);
	}

	/// <summary>
	/// Bella's phone online gives Online (1); Carlos waits in the requests tab and Dana among the
	/// recommendations; once accepted, Carlos should be the only row under the Active filter.
	/// </summary>
	[Fact]
	public void FriendButtonShowsFriendsWithCountsAndTheRequestsTab()
	{
		LoginAsFacebook();
		new Phone(server, Bella);
		OpenFriends();
		string screen = Screen();
		// The dump quotes each label, so matching the quoted text finds a label that reads exactly
		// Bella and not one that merely contains it.
		foreach (string text in new[] { "Online (1)", "Active (0)", "All (1/100)", "Bella", "2.5M", "Lv.12" })
			Assert.Contains("\"" + text + "\"", screen);
		Assert.Equal("Carlos", Data.friendRequestedList.Single().nick);
		Assert.Equal("Dana", Data.friendRecentlyList.Single().nick);
		UIFriendsPop.active.tglFriendRequested.isOn = true;
		Engine.Run(0.5f);
		Assert.Contains("\"Carlos\"", Screen());
		// While the requests tab is on, the friend list panel must be hidden.
		Assert.False(UIFriendsPop.active.uiFriendList.gameObject.activeInHierarchy);
		Row<UIFriendRequestedListItem>(r => true).OnAcceptBtn();
		Engine.Run(0.5f);
		UIFriendsPop.active.tglFriend.isOn = true;
		Engine.Run(1 / 30f);
		UIFriendsPop.active.uiFriendList.tglActive.isOn = true;
		Engine.Run(0.5f);
		// Bella was counted Online but never Active, so the accepted Carlos is the only Active
		// row.
		Assert.Equal(new[] { "Carlos" }, UIFriendsPop.active.GetComponentsInChildren<UIFriendListItem>().Select(r => r.GetNickname()));
	}

	/// <summary>
	/// A request from the Facebook recommendations reaches Dana's phone as a friend_requested push
	/// carrying a uuid; her friend_answer with that uuid must complete the friendship on both
	/// sides.
	/// </summary>
	[Fact]
	public void RequestFromTheRecommendationsReachesTheOtherWhoAcceptsAndBothListsFollow()
	{
		LoginAsFacebook();
		var dana = new Phone(server, Dana);
		OpenFriends(p => p.tglFriendRecently);
		UIFriendsPop.active.uiFriendRecentlyList.tglFacebook.isOn = true;
		Engine.Run(0.5f);
		// Three, one for each friend listed in BQ_FB_FRIENDS.
		Assert.Contains("\"Facebook (3)\"", Screen());
		Row<UIFriendRecommendListItem>(r => r.GetNickname() == "Dana").OnRequestBtn();
		Engine.Run(0.5f);
		Assert.True(Data.requestedAccountList.ContainsKey(Dana));
		// The row is looked up again after sending, and its request button must now be disabled.
		Assert.False(Row<UIFriendRecommendListItem>(r => r.GetNickname() == "Dana").btnRequest.interactable);
		ISFSObject asked = dana.Last("friend_requested");
		// The push names the sender by this player's nickname, Facebook User.
		Assert.Equal("Facebook User", asked.GetUtfString("nick"));
		dana.Send("friend_answer", "{\"accept\": true, \"uuid\": \"" + asked.GetUtfString("uuid") + "\"}");
		Engine.Run(0.5f);
		Assert.True(Data.friendList.ContainsKey(Dana));
		// The accepted request leaves requestedAccountList, so no pending request remains.
		Assert.Empty(Data.requestedAccountList);
		// Dana's own reply lists her friends, and the first is this player's account.
		Assert.Equal(Me, dana.Last("friend_answer").GetSFSArray("friends").GetSFSObject(0).GetUtfString("account"));
	}

	/// <summary>
	/// Dana's request is sent before the popup opens, so it shows as an alarm; after accepting it
	/// there, the one row left in the requests tab is rejected, and neither Carlos nor any request
	/// must remain.
	/// </summary>
	[Fact]
	public void RequestsToMeAreAnsweredFromTheAlarmAndTheRequestsTab()
	{
		LoginAsFacebook();
		new Phone(server, Dana).Send("friend_request", To(Me));
		OpenFriends(p => p.tglFriendRequested);
		Assert.Contains("\"Dana sent you a friend request.\"", Screen());
		UIAlarmPop.active.OnAcceptBtn();
		Engine.Run(1f);
		Assert.True(Data.friendList.ContainsKey(Dana));
		Row<UIFriendRequestedListItem>(r => true).OnRejectBtn();
		Engine.Run(1f);
		Assert.Empty(Data.friendRequestedList);
		Assert.False(Data.friendList.ContainsKey(Carlos));
		Assert.DoesNotContain("\"Carlos\"", Screen());
	}

	/// <summary>
	/// Bella's profile from her row: the like count reads 8 before and 9 after one like, and Add
	/// followed by the confirmation removes her, leaving no friends at all.
	/// </summary>
	[Fact]
	public void ProfileFromAFriendRowLikesBlocksAndUnfriends()
	{
		LoginAsFacebook();
		OpenFriends();
		Row<UIFriendListItem>(r => r.GetNickname() == "Bella").OnInfoBtn();
		Engine.Run(1f);
		string screen = Screen();
		foreach (string text in new[] { "Bella", "Lv.12", "Silver", Bella, "8", "Unfriend", "Block" })
			Assert.Contains("\"" + text + "\"", screen);
		// No Engine.Run follows the switch, so the play-record texts must be on screen as soon as
		// the toggle turns on.
		UIOtherUserInfoPop.active.tglPlayRecord.isOn = true;
		foreach (string text in new[] { "420", "31%", "$186,000" })
			Assert.Contains("\"" + text + "\"", Screen());
		UIOtherPlayerInfoPan pan = UIOtherUserInfoPop.active.uiOtherPlayerInfoPan;
		// Like and block are pressed back to back and settled by a single half second of game
		// time.
		pan.OnLikeBtn();
		pan.OnBlockBtn();
		Engine.Run(0.5f);
		Assert.Equal("9", pan.txtLikesCount.text);
		Assert.False(pan.btnLike.interactable);
		Assert.Equal("Unblock", pan.txtBlockBtn.text);
		// On a friend the add button unfriends after the two-button confirmation; its label then
		// turns back to Add friend.
		pan.OnAddBtn();
		UIBaseScene.active.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(0.5f);
		Assert.Equal("Add friend", pan.txtAddBtn.text);
		Assert.Empty(Data.friendList);
	}

	/// <summary>
	/// The profile is requested by the SmartFox user id of Dana's connection, not by her account;
	/// she is no friend, so the profile offers Add friend.
	/// </summary>
	[Fact]
	public void SeatProfileShowsTheOtherPlayer()
	{
		LoginAsFacebook();
		var dana = new Phone(server, Dana);
		UIBaseScene.active.SendToServer_ReqProfileByUserId(dana.UserId);
		UIOtherUserInfoPop.active.ActivePop();
		Engine.Run(1f);
		Assert.Contains("\"Dana\"", Screen());
		Assert.Contains("\"Add friend\"", Screen());
	}

	/// <summary>
	/// The row's ticket button sends once and is then disabled; a second ticket to Bella's uuid
	/// goes straight through the scene, yet her mailbox must hold exactly one gift from this
	/// player.
	/// </summary>
	[Fact]
	public void TicketAndMessageToAFriendArriveInTheirMailBoxOncePerDayForTickets()
	{
		LoginAsFacebook();
		OpenFriends();
		Row<UIFriendListItem>(r => r.GetNickname() == "Bella").OnTicketBtn();
		Engine.Run(1f);
		Assert.False(Row<UIFriendListItem>(r => r.GetNickname() == "Bella").btnSendTicket.interactable);
		UIBaseScene.active.SendToServer_ReqSendFriendTicket(Data.friendList[Bella].uuid);
		Row<UIFriendListItem>(r => r.GetNickname() == "Bella").OnInfoBtn();
		Engine.Run(1f);
		UIOtherUserInfoPop.active.uiOtherPlayerInfoPan.OnWriteBtn();
		UISendMessagePop pop = UIBaseScene.active.uiSendMessagePop;
		// The receiver reads nickname followed by account in parentheses.
		Assert.Equal("Bella(" + Bella + ")", pop.txtReceiver.text);
		pop.ifTitle.text = "Hi";
		pop.ifBody.text = "Rematch tonight?";
		pop.OnSendBtn();
		Engine.Run(0.5f);
		// Bella comes online only after everything was sent, so the message and gift are read from
		// her stored mailbox through depo_list.
		var bella = new Phone(server, Bella);
		bella.Send("depo_list", "");
		ISFSObject box = bella.Last("depo_list");
		Assert.Equal("Hi", box.GetSFSArray("message_list").GetSFSObject(0).GetUtfString("title"));
		ISFSArray gifts = box.GetSFSArray("gift_list");
		// Counts the gifts whose sender_name is Facebook User over indexes 0 to Size() - 1.
		Assert.Equal(1, Enumerable.Range(0, gifts.Size()).Count(i => gifts.GetSFSObject(i).GetUtfString("sender_name") == "Facebook User"));
	}

	[Fact]
	public void FacebookRecommendationsPageOnAndInvitesCountTowardsRewards()
	{
		// Accounts 300000000000000 to 300000000000100 named Friend 0 to Friend 100; set before
		// login, it replaces the constructor's three friends.
		Environment.SetEnvironmentVariable("BQ_FB_FRIENDS", string.Join(",", Enumerable.Range(0, 101).Select(i => (300000000000000L + i) + ":Friend " + i)));
		LoginAsFacebook();
		Assert.Equal(101, Data.invitableFBFriendList.Count);
		OpenFriends(p => p.tglFriendRecently);
		UIFriendRecommendList recommend = UIFriendsPop.active.uiFriendRecentlyList;
		recommend.tglFacebook.isOn = true;
		Engine.Run(1f);
		// A scroll bar value of 0 asks for more; the count label reads 100 after the first page
		// and 1 after the second, the last of the 101.
		recommend.OnRecommendListScrollbarValueChanged(0f);
		Engine.Run(4f);
		Assert.Equal("Facebook (100)", recommend.txtFacebookCount.text);
		recommend.OnRecommendListScrollbarValueChanged(0f);
		Engine.Run(0.5f);
		Assert.Equal("Facebook (1)", recommend.txtFacebookCount.text);
		// Switching to Recently and back reloads the Facebook list from its start, so Friend 0
		// shows again.
		recommend.tglRecently.isOn = true;
		recommend.tglFacebook.isOn = true;
		Engine.Run(1f);
		Assert.Contains("\"Friend 0\"", Screen());
		recommend.tglRecently.isOn = true;
		Engine.Run(4f);
		Assert.Equal(new[] { "Dana" }, UIFriendsPop.active.GetComponentsInChildren<UIFriendRecommendListItem>().Select(r => r.GetNickname()));

		UIFriendsPop.active.tglFriendInvite.isOn = true;
		Engine.Run(2.5f);
		// One press invites 50 friends: the total and its label both become 50, Friend 0 is among
		// them, and the invited names are saved under invited_fb_friends in PlayerPrefs.
		UIFriendsPop.active.uiFriendInviteList.OnInviteBtn();
		Engine.Run(0.5f);
		Assert.Equal(50, Data.fbFriendInviteBonusInfo.invite_count_total);
		Assert.Equal("50", UIFriendsPop.active.uiFriendInviteList.txtTotalInviteCount.text);
		Assert.True(Data.invitedFBFriends.ContainsKey("Friend 0") && PlayerPrefs.GetString("invited_fb_friends") != "");
		long chips = Data.myUserInfo.chip;
		// The Invite +5 reward pays 10000 chips once and disables its button, while the Invite +60
		// row keeps its get-button text shown.
		Row<UIFriendRewardListItem>(r => r.txtInviteCount.text == "Invite +5").OnGetBtn();
		Engine.Run(0.5f);
		Assert.Equal(chips + 10000, Data.myUserInfo.chip);
		Assert.False(Row<UIFriendRewardListItem>(r => r.txtInviteCount.text == "Invite +5").btnGet.interactable);
		Assert.True(Row<UIFriendRewardListItem>(r => r.txtInviteCount.text == "Invite +60").txtGetBtn.gameObject.activeSelf);
		// A fresh start on the same phone: after Engine.Reset the scenes are registered again and
		// the popup references cleared before Intro starts; with the 50 invited names saved, 101 -
		// 50 = 51 friends remain invitable.
		Engine.Reset();
		Scenes.Register();
		ForgetPopups();
		Engine.Start("Intro");
		Engine.Run(3f);
		Assert.True(Loaded("Main"));
		Assert.Equal(51, Data.invitableFBFriendList.Count);
	}

	/// <summary>
	/// Bella joins the first game room and invites this player twice; refusing disables accept and
	/// slides the frame back to the anchored origin, and accepting the second invitation makes that
	/// room the current game room as a player, not a spectator.
	/// </summary>
	[Fact]
	public void RoomInvitationIsRefusedThenAcceptedIntoTheRoom()
	{
		LoginAsFacebook();
		var bella = new Phone(server, Bella);
		Server.ServerRoom room = server.Rooms.First(r => r.IsGame);
		bella.Join(room.Id);
		bella.Send("invite_room", To(Me));
		Engine.Run(1f);
		UIInviteRoomPop pop = UIInviteRoomPop.active;
		Assert.Equal("Bella invites you to a table.", pop.txtTitle.text);
		// The room line starts with the room id, then the buy-in.
		Assert.StartsWith("Room " + room.Id + " - Buy-in", pop.txtRoomInfo.text);
		pop.OnRefuseBtn();
		Engine.Run(1f);
		Assert.False(pop.btnAccept.interactable);
		Assert.Equal(Vector3.zero, pop.rtFrame.anchoredPosition3D);
		bella.Send("invite_room", To(Me));
		Engine.Run(1f);
		// No Engine.Run before the checks: accepting must set curGameRoomInfo and bAsSpectator at
		// once.
		pop.OnAcceptBtn();
		Assert.Equal(room.Id, Data.curGameRoomInfo.room_id);
		Assert.False(Data.bAsSpectator);
	}
}
