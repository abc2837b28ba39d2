/*
 * One row of the friend list. SetInfo shows the friend's portrait, nickname, chips, level and
 * current location. It enables Play only when the friend is online in a game room, and Ticket only
 * when the friend data allows sending one. Play Now looks the room up again and checks the
 * player's chips against the room type table. It then joins as a player, reports a full room, or
 * offers to join anyway as a spectator. The remaining buttons pass the friend's ids to server
 * requests on UIBaseScene.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using SmartLocalization;

public class UIFriendListItem : MonoBehaviour {
	private FriendInfo friendInfo;
	public Image imgPortrait;
	public Image imgVipLine;
	public Text txtNickname;
	public Text txtChips;
	public Text txtLevel;
	public Text txtRoomPot;
	public Button btnPlay;
	public Button btnSendTicket;

	private RoomInfo roomInfo;
	private bool bPlayable = false;

	public void SetInfo (FriendInfo fi)
	{
		friendInfo = fi;
		// A null friend is still stored and the row's fields are left unchanged, so GetNickname
		// then returns an empty string.
		if (fi == null) {
			return;
		}

		// The default portrait shows until the Graph request for a 128 by 128 square picture
		// returns and its callback replaces it.
		imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
		if (fi.IsFacebookUser ()) {
			FB.API ("/" + fi.account + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
		}

		imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline [0];
		txtNickname.text = fi.nick;
		txtChips.text = BQUtil.ConvertGoldstring (fi.chip);
		txtLevel.text = "Lv." + fi.level.ToString ();

		// Play starts disabled and is enabled only in the branch for an online friend who is in a
		// game room.
		btnPlay.interactable = false;
		if (fi.is_online == true) {
			Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById (fi.friend_room_id);
			if (room != null) {
				if (room.IsGame == true) {
					// When the room has no buy_in object, the label shows a buy-in of 0.
					long nBuyIn = 0;
					ISFSObject buyin = room.GetVariable ("buy_in").GetSFSObjectValue ();
					if (buyin != null) {
						nBuyIn = buyin.GetLong ("value");
					}
					txtRoomPot.text = BQUtil.ConvertGoldstring (nBuyIn) + " Room";
					btnPlay.interactable = true;
				} else {
					txtRoomPot.text = "LOBBY";
				}
			} else {
				txtRoomPot.text = "LOBBY";
			}
		} else {
			txtRoomPot.text = BQUtil.GetAgoString (fi.last_login_ago);
		}

		if (fi.is_sendable_ticket == true) {
			btnSendTicket.interactable = true;
		} else {
			btnSendTicket.interactable = false;
		}

		BQUtil.SetAlphaAllUIChildren (gameObject, 0f);
		BQUtil.CrossFadeAlphaAllUIChildren (gameObject, 1f, 0.5f, false);
	}

	public string GetNickname ()
	{
		string nickname = string.Empty;
		if (friendInfo != null) {
			nickname = friendInfo.nick;
		}

		return nickname;
	}

	private void SetProfilePictureCallback (IGraphResult result)
	{
		// The image check skips the update when the row's image is already gone by the time the
		// response arrives.
		if (result.Texture != null && imgPortrait != null) {
			imgPortrait.sprite = Sprite.Create (result.Texture, new Rect (0, 0, result.Texture.width, result.Texture.height), new Vector2 ());
		}
	}

	public void OnInfoBtn ()
	{
		if (friendInfo != null) {
			UIBaseScene.active.SendToServer_ReqProfileByFriendId (friendInfo.friend_id);
			UIOtherUserInfoPop.active.ActivePop ();
		}
	}

	public void OnPlayNowBtn ()
	{
		// If the room is not found locally, the press does nothing.
		Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById (friendInfo.friend_room_id);
		roomInfo = null;
		bPlayable = false;

		if (room != null) {
			roomInfo = new RoomInfo (room);

			// A room type row accepts the player when their chips are at least min_chip and at
			// most max_chip, where a max_chip of 0 means no upper limit. For example, min_chip
			// 1000 and max_chip 0 accept 5000 chips. The room is playable only if such a row's id
			// matches the room's type.
			for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; i++) {
				if (BQSingleton<BQDataManager>.Instance.xlRoomType.data [i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
					if (BQSingleton<BQDataManager>.Instance.xlRoomType.data [i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data [i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
						if (BQSingleton<BQDataManager>.Instance.xlRoomType.data [i].roomtype_id == roomInfo.room_type) {
							bPlayable = true;
							break;
						}
					}
				}
			}

			if (bPlayable == true) {
				// A full room shows a message only and never leads to GoToGame.
				if (roomInfo.userCount < roomInfo.max_player) {
					GoToGame ();
				} else {
					bPlayable = false;
					UIBaseScene.active.ActiveOneBtnMessagePop (
						LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.FullPlayer"));
				}
			} else {
				// When no row matched, the popup's confirm still calls GoToGame, and because
				// bPlayable is false the player enters as a spectator. If neither chip check
				// fails, no popup appears.
				Xl_RoomType.Data typeData = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData (roomInfo.room_type);
				if (typeData != null) {
					if (typeData.min_chip > BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
						UIBaseScene.active.ActiveTwoBtnMessagePop (
							LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.TooLittleChips"),
							GoToGame,
							true);
					} else if (typeData.max_chip != 0 && typeData.max_chip < BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
						UIBaseScene.active.ActiveTwoBtnMessagePop (
							LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.TooMuchChips"),
							GoToGame,
							true);
					}
				}
			}
		}
	}

	private void GoToGame ()
	{
		BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
		// GoToGame reads roomInfo and bPlayable as OnPlayNowBtn left them, so it must run after
		// that method has set them.
		BQSingleton<BQDataManager>.Instance.curGameRoomInfo = roomInfo;
		BQSingleton<BQDataManager>.Instance.bAsSpectator = !bPlayable;
		BQSingleton<BQSceneManager>.Instance.ChangeScene ("Game");
	}

	public void OnTicketBtn ()
	{
		if (friendInfo != null) {
			UIBaseScene.active.SendToServer_ReqSendFriendTicket (friendInfo.uuid);
		}
	}
}
