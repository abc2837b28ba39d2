using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Profile tab of my own info popup: the counterpart of UIOtherPlayerInfoPan without its social
/// buttons, since none of them applies to my own profile.
/// </summary>
public class UIPlayerInfoPan : MonoBehaviour {
	public Image imgPortrait;
	public Image imgVipLine;

	public Text txtNickname;
	public Text txtLevel;
	public Text txtRank;
	public Text txtUserId;
	public Text txtFriendsCount;
	public Text txtLikesCount;

	public void SetInfo(FriendInfo frInfo)
	{
		// The default portrait is set first so a failed or slow picture request still leaves a
		// picture in place.
		imgPortrait.sprite = BQDataManager.Instance.spriteSet.defaultPortrait;

		if(frInfo != null)
		{
			txtNickname.text = frInfo.nick;
			txtLevel.text = "Lv." + frInfo.level;
			txtRank.text = BQUtil.GetVipRankString(frInfo.vip_level);
			txtUserId.text = frInfo.account;
			txtFriendsCount.text = frInfo.friend_count.ToString("#,##0");
			txtLikesCount.text = frInfo.like_count.ToString("#,##0");

			// A Facebook account's picture replaces the default once it arrives; FBUser makes the
			// Graph request and BQDataManager waits for it.
			if(frInfo.IsFacebookUser())
			{
				BQDataManager.Instance.SetPortraitImage(new FBUser(frInfo.account), imgPortrait);
			}
			// vip_level is used as an index into profileline, so it must lie within that array's
			// range.
			imgVipLine.sprite = BQDataManager.Instance.spriteSet.profileline[frInfo.vip_level];
		}
		else
		{
			txtNickname.text = "??";
			txtLevel.text = "Lv.??";
			txtRank.text = "??";
			txtUserId.text = "??";
			txtFriendsCount.text = "??";
			txtLikesCount.text = "??";
			imgVipLine.sprite = BQDataManager.Instance.spriteSet.profileline[0];
		}
	}
}
