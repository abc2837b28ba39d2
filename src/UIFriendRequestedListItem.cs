/*
 * Shows one incoming friend request, built from a server friend record, with portrait, nickname,
 * chips, level and last login time. The player can accept, reject or view the requester's profile.
 * Accept and reject both send the record's uuid with a true or false answer, while the profile
 * request uses its friend_id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Facebook.Unity;

public class UIFriendRequestedListItem : MonoBehaviour
{
    private FriendInfo friendInfo = null;

    public Image imgPortrait;
    public Image imgVipLine;
    public Text txtNickname;
    public Text txtChips;
    public Text txtLevel;
    public Text txtRoomPot;

    public void SetInfo(FriendInfo fi)
    {
        friendInfo = fi;
        // A null record clears friendInfo, which turns every button handler into a no-op, but the
        // labels are left as they were.
        if (fi == null)
        {
            return;
        }

        // The default portrait stays until the Graph API callback supplies a texture.
        imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
        if (fi.IsFacebookUser())
        {
            FB.API("/" + fi.account + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
        }

        imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

        txtNickname.text = fi.nick;
        txtChips.text = BQUtil.ConvertGoldstring(fi.chip, true);
        txtLevel.text = "Lv." + fi.level;
        // The room-pot label shows how long ago the requester last logged in.
        txtRoomPot.text = BQUtil.GetAgoString(fi.last_login_ago);

        BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
    }

    private void SetProfilePictureCallback(IGraphResult result)
    {
        // A destroyed Image compares equal to null in Unity, so a late callback for a removed row
        // changes nothing.
        if (result.Texture != null && imgPortrait != null)
        {
            imgPortrait.sprite = Sprite.Create(result.Texture,
                new Rect(0.0f, 0.0f, (float)result.Texture.width, (float)result.Texture.height), new Vector2(0.0f, 0.0f));
        }
    }

    public void OnAcceptBtn()
    {
        if (friendInfo != null)
        {
            // The answer is keyed by uuid, not by account or friend_id.
            UIBaseScene.active.SendToServer_ReqFriendAns(true, friendInfo.uuid);
        }
    }

    public void OnRejectBtn()
    {
        if (friendInfo != null)
        {
            UIBaseScene.active.SendToServer_ReqFriendAns(false, friendInfo.uuid);
        }
    }

    public void OnInfoBtn()
    {
        if (friendInfo != null)
        {
            UIBaseScene.active.SendToServer_ReqProfileByFriendId(friendInfo.friend_id);
            UIOtherUserInfoPop.active.ActivePop();
        }
    }

}
