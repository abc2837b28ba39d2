/*
 * Slide-in banner for a friend's room invitation. SetInfo fills it and tweens the frame down with
 * a bounce, and the accept and refuse buttons stay disabled until ShowComplete starts a per-second
 * countdown. A timeout or refuse slides the frame back up, and HideComplete clears bWorking so
 * another invitation can be shown. Accepting stores the room in BQDataManager and changes to the
 * Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SmartLocalization;

public class UIInviteRoomPop : MonoBehaviour
{
    public static UIInviteRoomPop active;

    public RectTransform rtFrame;
    public Image imgPortrait;
    public Image imgPortraitFrame;
    public Text txtLevel;
    public Text txtTitle;
    public Text txtRoomInfo;
    public Text txtSecs;

    public Button btnAccept;
    public Button btnRefuse;

    public int nDuration = 15;

    FriendInfo friendInfo = null;
    RoomInfo roomInfo = null;
    
    bool bWorking = false;

    Vector3 posOrg;
    Vector3 posTarget;

    int nElapsedTime = 0;

    void Awake()
    {
        active = this;

        posOrg = rtFrame.anchoredPosition3D;
        // The shown position is the resting position moved down by the frame height plus 5 units;
        // for a height of 100 the frame slides 105 units.
        posTarget = rtFrame.anchoredPosition3D - new Vector3(0f, rtFrame.sizeDelta.y + 5f, 0f);
    }

    public void SetInfo(FriendInfo frInfo, RoomInfo rmInfo)
    {
        // While an invitation is showing or sliding, new invitations are dropped, not queued.
        if (bWorking == true)
            return;

        // Both fields are stored even when null, but the banner only appears when both are
        // present.
        this.friendInfo = frInfo;
        this.roomInfo = rmInfo;

        if (frInfo != null && rmInfo != null)
        {
            imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
            if (frInfo.IsFacebookUser())
            {
                FB.API("/" + frInfo.account + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
            }
            // vip_level is used directly as an index into the profileline sprites.
            imgPortraitFrame.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[frInfo.vip_level];
            txtTitle.text = string.Format(LanguageManager.Instance.GetTextValue("InviteRoomPop.Title"), frInfo.nick);
            txtSecs.text = nDuration.ToString() + "s";
            txtLevel.text = "Lv." + frInfo.level.ToString();
            txtRoomInfo.text = BQUtil.GetSimpleRoomInfoString(rmInfo);

            // Buttons stay off during the slide-in and are turned on by ShowComplete.
            this.ActiveButtons(false);

            nElapsedTime = 0;

            bWorking = true;
            LeanTween.move(rtFrame, posTarget, 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowComplete);
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_top_small_message");
        }
    }

    private void SetProfilePictureCallback(IGraphResult result)
    {
        if (result.Texture != null && imgPortrait != null)
        {
            imgPortrait.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
        }
    }

    private void ActiveButtons(bool bFlag)
    {
        btnAccept.interactable = bFlag;
        btnRefuse.interactable = bFlag;
    }

    public void ShowComplete()
    {
        this.ActiveButtons(true);

        InvokeRepeating("WaitingTick", 1f, 1f);
    }

    private void WaitingTick()
    {
        nElapsedTime++;
        txtSecs.text = (nDuration - nElapsedTime).ToString() + "s";

        // With nDuration 15 the text counts 14s down to 0s, and the banner hides at the 15th tick.
        if (nElapsedTime == nDuration)
        {
            this.Hide();
        }
    }

    public void Hide()
    {
        // Cancelling first means a refuse during the countdown does not leave ticks running behind
        // the hide tween.
        CancelInvoke("WaitingTick");
        this.ActiveButtons(false);
        LeanTween.move(rtFrame, posOrg, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(HideComplete);
    }

    public void HideComplete()
    {
        bWorking = false;
    }

    public void OnAcceptBtn()
    {
        if (roomInfo != null)
        {
            // Prepares to join the invited room as a player rather than create one; the banner is
            // not hidden before the scene changes.
            BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
            BQSingleton<BQDataManager>.Instance.curGameRoomInfo = roomInfo;
            BQSingleton<BQDataManager>.Instance.bAsSpectator = false;
            BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
        }
        else
        {
            // Reached when the invitation carried no room.
            UIBaseScene.active.ActiveOneBtnMessagePop("You can not enter the room.");
        }
    }

    public void OnRefuseBtn()
    {
        this.Hide();
    }
}
