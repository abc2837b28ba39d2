/*
 * Fills one row of the friend recommendation list from either a Facebook user or a server friend
 * record, then fades the row in and disables its request button when a request to that id was
 * already sent. Each SetInfo overload sets only its own source field and never clears the other.
 * OnRequestBtn and GetNickname therefore prefer fbUser, while OnInfoBtn prefers friendInfo.
 * Portraits arrive asynchronously, through a WWW download for Facebook users or a Graph API call
 * for Facebook-linked friend records, and replace the current sprite only when they succeed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class UIFriendRecommendListItem : MonoBehaviour
{
    /// <summary>
    /// Set by SetInfo(FBUser), and checked first by OnRequestBtn and GetNickname.
    /// </summary>
    private FBUser fbUser = null;
    /// <summary>
    /// Set by SetInfo(FriendInfo), even to null, and checked first by OnInfoBtn.
    /// </summary>
    private FriendInfo friendInfo = null;

    public Image imgPortrait;
    public Image imgVipLine;
    public Text txtNickname;
    public Text txtChips;
    public Text txtLevel;
    public Text txtRoomPot;
    public Button btnRequest;                               //. 친구요청 버튼
    public Image imgRequestedBtn;                           //. 친구요청 신청한 상태일때

    public void SetInfo(FBUser fbUsr)
    {
        fbUser = fbUsr;

        BQSingleton<BQDataManager>.Instance.SetPortraitImage(fbUser, imgPortrait);
        imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

        txtNickname.text = fbUser.name;

        // A Facebook user carries no chip, level or login data, so those labels are hidden instead
        // of filled.
        txtChips.gameObject.SetActive(false);
        txtLevel.gameObject.SetActive(false);
        txtRoomPot.gameObject.SetActive(false);

        // Starts after SetPortraitImage, so a successful download replaces whatever sprite that
        // call put in place.
        StartCoroutine(SetProfilePicture());

        //. 이미 요청한 친구에 대한 예외처리
        if (BQSingleton<BQDataManager>.Instance.requestedAccountList.ContainsKey(fbUser.userId))
        {
            // The list is keyed by the Facebook user id here. A row whose id is already in it
            // shows the requested mark and a disabled button.
            btnRequest.interactable = false;
            imgRequestedBtn.gameObject.SetActive(true);
        }
        else
        {
            btnRequest.interactable = true;
            imgRequestedBtn.gameObject.SetActive(false);
        }

        // All children start fully transparent and fade to opaque over 0.5 seconds.
        BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
    }

    private IEnumerator SetProfilePicture()
    {
        if (fbUser == null)
            yield break;

        if (string.IsNullOrEmpty(fbUser.profilePicUrl))
            yield break;

        // The coroutine resumes once the download ends. On an error the portrait keeps its current
        // sprite, and the request is still disposed.
        WWW www = new WWW(fbUser.profilePicUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            // The sprite covers the whole texture, with its pivot at the bottom-left corner (0,
            // 0).
            imgPortrait.sprite = Sprite.Create(texture,
                new Rect(0.0f, 0.0f, (float)texture.width, (float)texture.height), new Vector2(0.0f, 0.0f));
        }
        www.Dispose();
    }

    public void SetInfo(FriendInfo fi)
    {
        friendInfo = fi;
        // A null record is still stored, which clears friendInfo, but every UI element is left as
        // it was.
        if (fi == null)
        {
            return;
        }

        // The default portrait goes in first, so the row shows something until the Graph API
        // callback supplies a texture, or if it never does.
        imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
        if (fi.IsFacebookUser())
        {
            // Asks the Graph API for a 128x128 square picture of the record's account id.
            FB.API("/" + fi.account + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
        }

        imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];

        txtNickname.text = fi.nick;
        txtChips.text = BQUtil.ConvertGoldstring(fi.chip, true);
        txtLevel.text = "Lv." + fi.level;
        // The room-pot label is reused to show how long ago the friend last logged in.
        txtRoomPot.text = BQUtil.GetAgoString(fi.last_login_ago);

        //. 이미 요청한 친구에 대한 예외처리
        if (BQSingleton<BQDataManager>.Instance.requestedAccountList.ContainsKey(fi.account))
        {
            btnRequest.interactable = false;
            imgRequestedBtn.gameObject.SetActive(true);
        }
        else
        {
            btnRequest.interactable = true;
            imgRequestedBtn.gameObject.SetActive(false);
        }

        BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
    }

    private void SetProfilePictureCallback(IGraphResult result)
    {
        // A destroyed Image compares equal to null in Unity, so a callback that arrives after the
        // row is gone changes nothing.
        if (result.Texture != null && imgPortrait != null)
        {
            imgPortrait.sprite = Sprite.Create(result.Texture,
                new Rect(0.0f, 0.0f, (float)result.Texture.width, (float)result.Texture.height), new Vector2(0.0f, 0.0f));
        }
    }

    public void OnRequestBtn()
    {
        if (fbUser != null)
        {
            // Sends the same id that SetInfo checked against requestedAccountList: the Facebook
            // user id, or else the record's account.
            UIBaseScene.active.SendToServer_ReqFriendReq(fbUser.userId);
        }
        else if (friendInfo != null)
        {
            UIBaseScene.active.SendToServer_ReqFriendReq(friendInfo.account);
        }
    }

    public string GetNickname()
    {
        // Returns an empty string when neither source is set.
        string szName = string.Empty;
        if (fbUser != null)
        {
            szName = fbUser.name;
        }
        else if (friendInfo != null)
        {
            szName = friendInfo.nick;
        }

        return szName;
    }

    public void OnInfoBtn()
    {
        if (friendInfo != null)
        {
            // When a friend record is present, the profile is requested by friend_id; otherwise it
            // is requested by account using the Facebook user id. The popup opens without waiting
            // for the reply.
            UIBaseScene.active.SendToServer_ReqProfileByFriendId(friendInfo.friend_id);
            UIOtherUserInfoPop.active.ActivePop();
        }
        else if (fbUser != null)
        {
            UIBaseScene.active.SendToServer_ReqProfileByAccount(fbUser.userId);
            UIOtherUserInfoPop.active.ActivePop();
        }
    }

}
