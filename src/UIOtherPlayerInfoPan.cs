/*
 * Fills a profile panel for another player from a FriendInfo and turns button presses into server
 * requests through UIBaseScene. SetInfo stores the info and the block state, which the button
 * handlers read later. UpdateFriendStatus writes is_friend back into the stored info and relabels
 * the add button, so the same button switches between sending a friend request and confirming an
 * unfriend. Each action handler first checks that the local user is a Facebook user; otherwise it
 * asks UIOtherUserInfoPop to show a guest alert at the pressed button's height.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SmartLocalization;
using Stores;

public class UIOtherPlayerInfoPan : MonoBehaviour {
	public Image imgPortrait;
	public Image imgVipLine;

	public Text txtNickname;
	public Text txtLevel;
	public Text txtRank;
	public Text txtUserId;
	public Text txtFriendsCount;
	public Text txtLikesCount;
	public Text txtAddBtn;
	public Text txtBlockBtn;

	public Button btnAdd;
	public Button btnLike;
	public Button btnWrite;
	public Button btnBlock;
	public Button btnReport;

	public GameObject goContentsList;

	private FriendInfo friendInfo;
	/// <summary>
	/// Set only by SetInfo; OnBlockBtn reads it to choose between a block and an unblock request.
	/// </summary>
	private bool bBlocked = false;

	public void SetInfo(FriendInfo frInfo)
	{
		friendInfo = frInfo;
		if(frInfo != null)
		{
			txtNickname.text = frInfo.nick;
			txtLevel.text = "Lv." + frInfo.level;
			txtRank.text = BQUtil.GetVipRankString(frInfo.vip_level);
			txtUserId.text = frInfo.account;
			txtFriendsCount.text = frInfo.friend_count.ToString("#,##0");
			txtLikesCount.text = frInfo.like_count.ToString("#,##0");

			// Also sets the add button label and the stored is_friend.
			UpdateFriendStatus(frInfo.is_friend);

			if(frInfo.is_blocked)
			{
				txtBlockBtn.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.UnblockButton");
				bBlocked = true;
			}
			else
			{
				txtBlockBtn.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.BlockButton");
				bBlocked = false;
			}

			if(frInfo.is_likeable)
			{
				btnLike.interactable = true;
			}
			else
			{
				btnLike.interactable = false;
			}


			// The default portrait goes in first, so a previous player's picture is not left
			// showing while the Graph API request runs or if it returns no texture.
			imgPortrait.sprite = BQDataManager.Instance.spriteSet.defaultPortrait;
			if(friendInfo.IsFacebookUser())
			{
				// Asks the Graph API for a 128x128 square picture of the account; the result
				// arrives later in SetProfilePictureCallback.
				FB.API("/" + frInfo.account + "/picture?type=square&height=128&width=128", Facebook.Unity.HttpMethod.GET, SetProfilePictureCallback);
			}
			// vip_level indexes the profile line sprites directly, so it must lie within that
			// array.
			imgVipLine.sprite = BQDataManager.Instance.spriteSet.profileline[frInfo.vip_level];
		}
		else
		{
			// With no info the panel shows placeholders and friendInfo stays null, so the action
			// handlers send nothing for a Facebook user.
			txtNickname.text = "??";
			txtLevel.text = "Lv.??/??";
			txtUserId.text = "??";
			txtFriendsCount.text = "??";
			txtLikesCount.text = "??";
			imgPortrait.sprite = BQDataManager.Instance.spriteSet.defaultPortrait;
			imgVipLine.sprite = BQDataManager.Instance.spriteSet.profileline[0];
		}
	}

	private void SetProfilePictureCallback(IGraphResult result)
	{
		if(result.Texture != null)
		{
			// Checks the image is still alive, because the response can arrive after the panel is
			// destroyed.
			if(imgPortrait != null)
			{
				// The sprite covers the whole texture, with its pivot at the bottom-left corner.
				imgPortrait.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
			}
		}
	}

	public void UpdateFriendStatus(bool bFriend)
	{
		// Without stored info nothing changes, not even the label.
		if(friendInfo != null)
		{
			friendInfo.is_friend = bFriend;

			if(bFriend)
			{
				txtAddBtn.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.UnfriendButton");
			}
			else
			{
				txtAddBtn.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.AddFriendButton");
			}
		}
	}

	public void OnAddBtn()
	{
		if(BQDataManager.Instance.myUserInfo.IsFacebookUser())
		{
			if(friendInfo != null)
			{
				if(friendInfo.IsFacebookUser())
				{
					// A friend gets a confirmation popup whose OK leads to OnUnfriendOk; anyone
					// else gets a friend request right away and the popup closes.
					if(friendInfo.is_friend)
					{
						string strMessage = string.Format(LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.ConfirmUnfriend"), friendInfo.nick);
						UIBaseScene.active.ActiveTwoBtnMessagePop(strMessage, OnUnfriendOk, true);
					}
					else
					{
						UIBaseScene.active.SendToServer_ReqFriendReq(friendInfo.account);
						UIOtherUserInfoPop.active.ClearPop();
					}
				}
				else
				{
					// The target is not a Facebook user, so the alert is shown without the guest
					// flag and uses the second alert text.
					UIOtherUserInfoPop.active.ShowFacebookAlert(btnAdd.gameObject.GetComponent<RectTransform>().position.y);
				}
			}
		}
		else
		{
			UIOtherUserInfoPop.active.ShowFacebookAlert(btnAdd.gameObject.GetComponent<RectTransform>().position.y, true);
		}
	}

	public void OnUnfriendOk()
	{
		// The unfriend request needs the uuid from the local friend list, so an account missing
		// from that list sends nothing.
		if(friendInfo != null && BQDataManager.Instance.friendList.ContainsKey(friendInfo.account))
		{
			UIBaseScene.active.SendToServer_ReqUnfriend(BQDataManager.Instance.friendList[friendInfo.account].uuid);
		}
	}

	public void OnLikeBtn()
	{
		if(BQDataManager.Instance.myUserInfo.IsFacebookUser())
		{
			if(friendInfo != null)
			{
				UIBaseScene.active.SendToServer_ReqLikeUserByFriendId(friendInfo.friend_id);
			}
		}
		else
		{
			UIOtherUserInfoPop.active.ShowFacebookAlert(btnLike.gameObject.GetComponent<RectTransform>().position.y, true);
		}
	}

	public void OnWriteBtn()
	{
		if(BQDataManager.Instance.myUserInfo.IsFacebookUser())
		{
			if(friendInfo != null)
			{
				UIBaseScene.active.ActiveSendMessagePop(friendInfo);
			}
		}
		else
		{
			UIOtherUserInfoPop.active.ShowFacebookAlert(btnWrite.gameObject.GetComponent<RectTransform>().position.y, true);
		}
	}

	public void OnBlockBtn()
	{
		if(BQDataManager.Instance.myUserInfo.IsFacebookUser())
		{
			if(friendInfo != null)
			{
				if(bBlocked)
				{
					UIBaseScene.active.SendToServer_ReqUnblock(friendInfo.friend_id);
				}
				else
				{
					UIBaseScene.active.SendToServer_ReqBlock(friendInfo.friend_id);
				}
			}
		}
		else
		{
			UIOtherUserInfoPop.active.ShowFacebookAlert(btnBlock.gameObject.GetComponent<RectTransform>().position.y, true);
		}
	}

	public void OnReportBtn()
	{
		if(BQDataManager.Instance.myUserInfo.IsFacebookUser())
		{

		}
		else
		{
			UIOtherUserInfoPop.active.ShowFacebookAlert(btnReport.gameObject.GetComponent<RectTransform>().position.y, true);
		}
	}
}
