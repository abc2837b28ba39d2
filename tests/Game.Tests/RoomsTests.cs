/*
 * Tests the room list, joining, making a room and Play Now for a logged-in guest, against the
 * server that Play starts. The tests also reach that server directly. Other opens separate
 * SmartFox connections as other players, MakeRoom sends make_room on such a connection, and HandIn
 * changes room or user variables or pushes commands. The first room made during a test is expected
 * to be room 8. Rows are read back from the list popup and compared by their room id text.
 */
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

/// Rooms (the seed: 1 rookie normal 7, 2 rookie 101020 fast 5, 3 rookie fast 5, 4 expert without spectators,
/// 5 expert, 6 master, 7 a non-game room): the list, joining, make room and play now.
public class RoomsTests : Play
{
	BQDataManager Data { get { return BQSingleton<BQDataManager>.Instance; } }

	void OpenList()
	{
		LoginAsGuest();
		UIMainLobbyView.active.OnRoomListBtn();
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Only list items under the popup's room list container are collected, in the order that
	/// GetComponentsInChildren returns them.
	/// </summary>
	static UIRoomListItem[] Rows() { return UIRoomListPop.active.goRoomList.GetComponentsInChildren<UIRoomListItem>(); }
	static string Ids() { return string.Join(",", Rows().Select(r => r.txtRoomId.text)); }
	/// <summary>
	/// First throws if no row shows that id, so a missing room fails the test at this call.
	/// </summary>
	static UIRoomListItem Row(int id) { return Rows().First(r => r.txtRoomId.text == id.ToString()); }

	void AssertInGame(string info)
	{
		// Callers invoke this right after the action that joins, so the half-second wait lets the
		// Game scene load first.
		Engine.Run(0.5f);
		Assert.True(Loaded("Game"), Screen());
		Assert.Contains("txtRoomInfo \"" + info + "\"", Screen());
	}

	/// Another player on a connection of its own: signed up with its own device, logged in to the game zone.
	SmartFox Other(string device)
	{
		ISFSObject p = new SFSObject();
		p.PutUtfString("device_id", device);
		SmartFox sfs = new SmartFox();
		sfs.Connect("127.0.0.1", 9933);
		// Sign-up happens in the "BQSignup" zone, with only the device id to tell this player
		// apart.
		sfs.Send(new LoginRequest("", "", "BQSignup", p));
		sfs.Send(new ExtensionRequest("sign_up", new SFSObject()));
		sfs.Disconnect();
		sfs.Connect("127.0.0.1", 9933);
		// The second login, to the "BQServer" zone, uses the account name the server recorded for
		// this device. First fails if sign-up stored none.
		sfs.Send(new LoginRequest(server.Accounts.Values.First(a => a.DeviceId == device).Name, "", "BQServer"));
		return sfs;
	}

	static void MakeRoom(SmartFox sfs, string speed, int maxPlayer)
	{
		ISFSObject p = new SFSObject();
		// Every room made here uses the same stakes: room type 101010, blind 100 and buy-in 2,000.
		// Only the speed and the seat count vary.
		p.PutInt("room_type", 101010);
		p.PutInt("blind_amount", 100);
		p.PutLong("buy_in", 2000);
		p.PutUtfString("speed", speed);
		p.PutInt("max_player", maxPlayer);
		sfs.Send(new ExtensionRequest("make_room", p));
	}

	[Fact]
	public void RoomListShowsTheTierSortsAndRefreshes()
	{
		OpenList();
		// The list opens on the rookie tier and shows rooms 1 to 3. The expert rooms and the
		// non-game room are not listed.
		Assert.Equal("1,2,3", Ids());
		Assert.Contains("txtPlayers \"0/5\"", Screen());

		// Turning on the expert tab turns the rookie tab off.
		UIRoomListPop.active.tglExpert.isOn = true;
		Engine.Run(0.5f);
		Assert.False(UIRoomListPop.active.tglRookie.isOn);
		Assert.Equal("4,5", Ids());

		// Each press of the room id sort flips the order: the first press gives 5,4, the second
		// gives 4,5 and shows ▲.
		UIRoomListPop.active.OnSortRoomIdBtn();
		Engine.Run(0.5f);
		Assert.Equal("5,4", Ids());
		UIRoomListPop.active.OnSortRoomIdBtn();
		Engine.Run(0.5f);
		Assert.Equal("4,5", Ids());
		Assert.Equal("Room▲", UIRoomListPop.active.txtRoomIdSortBtn.text);

		// The buy-in is changed on the server only. The row shows the new value after Refresh,
		// formatted as $45,000.
		Assert.Equal("ok", server.HandIn("room 5 vars {\"buy_in\": {\"value\": 45000}}"));
		UIRoomListPop.active.OnRefreshBtn();
		Engine.Run(0.5f);
		Assert.Equal("$45,000", Row(5).txtBlindBuyIn.text);
	}

	[Fact]
	public void FullTableInTheListIsWatchedAsSpectator()
	{
		// The other player makes a room with one seat, so it already shows 1/1 when the list
		// opens.
		MakeRoom(Other("other-1"), "normal", 1);
		OpenList();
		Assert.Equal("1/1", Row(8).txtPlayers.text);

		// Tapping a full room asks first through the two-button popup. OK then joins as a
		// spectator, which the server records once.
		Row(8).OnBtn();
		Assert.Contains(SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListItem.Popup.FullPlayer"), Screen());
		UIBaseScene.active.uiTwoBtnMessagePop.OnOkBtn();
		AssertInGame("Room 8 - Buy-in $2,000 - Normal (spectator)");
		Assert.Single(server.FindRoom(8).Spectators);
	}

	[Fact]
	public void FriendsRoomIsJoinedFromTheFriendList()
	{
		LoginAsGuest();
		UIFriendListItem item = new GameObject("friend").AddComponent<UIFriendListItem>();
		// The item sits on a bare GameObject outside any list. An online friend with a room id
		// gets an active play button, which joins that room.
		item.SetInfo(new FriendInfo { nick = "Pal", is_online = true, friend_room_id = 3 });
		Assert.True(item.btnPlay.interactable);

		item.OnPlayNowBtn();
		AssertInGame("Room 3 - Buy-in $2,000 - Fast");
		Assert.Single(server.FindRoom(3).Players);
	}

	[Fact]
	public void RefusedJoinOrMakeGoesBackToTheLobbyWithEnterRoomFail()
	{
		OpenList();
		UIRoomListPop.active.tglExpert.isOn = true;
		Engine.Run(0.5f);
		// Room 4 takes no spectators. After OK the join is refused, the player is back in Main
		// with IsRoomJoinError set, and the EnterRoom.Fail text is shown.
		Row(4).OnBtn();
		UIBaseScene.active.uiTwoBtnMessagePop.OnOkBtn();
		Engine.Run(0.5f);
		Assert.True(Loaded("Main"));
		Assert.True(Data.IsRoomJoinError);
		string fail = SmartLocalization.LanguageManager.Instance.GetTextValue("EnterRoom.Fail");
		Assert.Contains("\"" + fail + "\"", Screen());

		// A room with no room type is not made.
		Data.bMakeGameRoom = true;
		// A Game scene change with bMakeGameRoom set tries to make a room of this type. Type 0
		// leaves the server with its seven seeded rooms and brings back the same failure text.
		Data.nMakeGameRoomType = 0;
		BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
		Engine.Run(0.5f);
		Assert.True(Loaded("Main"));
		Assert.Equal(7, server.Rooms.Count);
		Assert.Contains("\"" + fail + "\"", Screen());

		// Chips below every room type leave no buy-in to pick when Play Now offers a table: none is asked for.
		string me = Data.myUserInfo.user_account;
		// The chips are lowered on the server, and quick_join_room with room id -1 is pushed to
		// this user. The test then expects the make-room popup, and making a room reports "Not
		// enough chips".
		server.HandIn("user " + me + " vars {\"chip\":{\"value\":500}}");
		server.HandIn("user " + me + " cmd quick_join_room {\"room_id\":-1}");
		Engine.Run(0.5f);
		UIRoomMakePop.active.OnMakeRoomBtn();
		Engine.Run(0.5f);
		Assert.Contains("txtMessage \"Not enough chips\"", Screen());
	}

	[Fact]
	public void MakeRoomCreatesTheChosenTableAndJoinsIt()
	{
		OpenList();
		UIRoomListPop.active.OnMakeRoomBtn();
		UIRoomMakePop pop = UIRoomMakePop.active;
		// The second buy-in item stands for a 4,000 buy-in, which the server stores as type 101020
		// with blind 200.
		pop.goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>()[1].OnBtn();
		pop.tglFast.isOn = true;
		pop.tgl5Players.isOn = true;
		pop.OnMakeRoomBtn();
		AssertInGame("Room 8 - Buy-in $4,000 - Fast");

		Server.ServerRoom made = server.FindRoom(8);
		Assert.Equal(5, made.MaxUsers);
		// The room's variables are read back from the server to check what make_room sent. The
		// same choice of type and speed is also kept in BQOption.
		Assert.Equal("101020 200 4000 fast 5", string.Join(" ", made.Vars.GetInt("room_type"), made.Vars.GetInt("blind_amount"),
			made.Vars.GetSFSObject("buy_in").GetLong("value"), made.Vars.GetUtfString("speed"), made.Vars.GetInt("max_player")));
		Assert.Single(made.Players);
		Assert.Equal(101020, BQOption.nRoomType);
		Assert.Equal("fast", BQOption.strRoomSpeed);
	}

	[Fact]
	public void PlayNowOptionsSaveTheKindThatPlayNowJoinsOrOffersToMake()
	{
		LoginAsGuest();
		UIMainLobbyView.active.OnPlayNowOptionBtn();
		// Saving the second buy-in stores room type 101020 in BQOption and shows $4,000 in the
		// lobby.
		UIPlayNowOptionPop.active.goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>()[1].OnBtn();
		UIPlayNowOptionPop.active.OnOkBtn();
		Assert.Equal(101020, BQOption.nRoomType);
		Assert.Equal("$4,000", UIMainLobbyView.active.txtSavedBuyin.text);

		// With that type saved, Play Now joins no table. It opens the make-room popup with its
		// not-available note.
		UIMainLobbyView.active.OnPlayNowBtn();
		Engine.Run(0.5f);
		Assert.True(UIRoomMakePop.active.gameObject.activeInHierarchy);
		Assert.True(UIRoomMakePop.active.txtNotAvailable.gameObject.activeInHierarchy);

		UIMainLobbyView.active.OnPlayNowOptionBtn();
		// Switching back to the first buy-in lets Play Now join room 1.
		UIPlayNowOptionPop.active.goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>()[0].OnBtn();
		UIPlayNowOptionPop.active.OnOkBtn();
		UIMainLobbyView.active.OnPlayNowBtn();
		AssertInGame("Room 1 - Buy-in $2,000 - Normal");
	}

	[Fact]
	public void QuickJoinTakesTheFullestFreeTableOfTheKind()
	{
		// Room 8 (fast, 2 seats) is full, room 3 (fast, 5 seats) has one player, room 1 (normal, 7 seats) none.
		MakeRoom(Other("a"), "fast", 2);
		// Player b fills room 8, and player c becomes the only player in room 3.
		Other("b").Send(new JoinRoomRequest(8));
		Other("c").Send(new JoinRoomRequest(3));
		LoginAsGuest();
		// Speed "any" and a max player count of 0 are set here, and Play Now joins room 3 rather
		// than the empty room 1.
		BQOption.strRoomSpeed = "any";
		BQOption.nRoomMaxPlayer = 0;
		UIMainLobbyView.active.OnPlayNowBtn();
		AssertInGame("Room 3 - Buy-in $2,000 - Fast");
		// Room 3 now holds player c and the guest.
		Assert.Equal(2, server.FindRoom(3).Players.Count);
	}
}
