/*
 * Shows queued alarms from BQDataManager.alarmList one at a time as a timed popup. CheckAlarm
 * polls every 0.1 s. Once the list is non-empty and the scene allows it, polling stops and the
 * popup is filled from the head entry (mission, friend request or level up), shown, and given a
 * per-second countdown. The head entry stays in the list while the popup is up, so OnGoBtn can
 * read it. OnAlarmPopHide cancels the countdown, removes the head entry and restarts polling,
 * which brings up the next alarm.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SmartLocalization;

public class UIAlarmPop : MonoBehaviour
{
    /// <summary>
    /// Set only for mission and level-up alarms, and reset to AT_NONE on hide; OnGoBtn acts only on
    /// AT_MISSION.
    /// </summary>
    BQGlobal.eAlarmType curAlarmType = BQGlobal.eAlarmType.AT_NONE;

    public GameObject goPortrait;
    public Image imgPortrait;
    public Image imgPortraitFrame;

    public Image imgAlarmIcon;
    public Text txtTitle;
    public Text txtComment;
    public Text txtSecs;

    public Button btnAccept;
    public Button btnGo;

    /// <summary>
    /// Countdown length in whole seconds.
    /// </summary>
    public int nDuration = 4;
    public Animator anim;

    public static UIAlarmPop active;

    string strCurUuid;

    int nElapsedTime = 0;

    void Awake()
    {
        active = this;
    }

	// Use this for initialization
	void Start () 
    {
	    gameObject.SetActive(false);
        InvokeRepeating("CheckAlarm", 1f, 0.1f);
	}

    private void CheckAlarm()
    {
        if (BQSingleton<BQDataManager>.Instance.alarmList.Count > 0)
        {
            // 게임중이면 받고, 메인화면일 경우 돌림판이 아닐경우
            if (BQSingleton<BQSceneManager>.Instance.IsGameScene() ||
                (BQSingleton<BQSceneManager>.Instance.IsMainScene() && UIMinigameWheelPop.active.gameObject.activeInHierarchy == false))
            {
                // Polling stops so a second alarm cannot overwrite the one on screen;
                // OnAlarmPopHide restarts it.
                CancelInvoke("CheckAlarm");

                AlarmInfo info = BQSingleton<BQDataManager>.Instance.alarmList[0];
                switch (info.alarmType)
                {
                    case BQGlobal.eAlarmType.AT_MISSION:
                        goPortrait.SetActive(false);
                        imgAlarmIcon.gameObject.SetActive(true);
                        imgAlarmIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.alarmicon_mission;
                        txtTitle.text = BQSingleton<BQLangManager>.Instance.GetMissionName(info.missionData.ind);
                        txtComment.text = string.Format(LanguageManager.Instance.GetTextValue("AlarmPop.MissionComment"), txtTitle.text);
                        curAlarmType = info.alarmType;
                        this.btnAccept.gameObject.SetActive(false);
                        this.btnGo.gameObject.SetActive(true);
                        break;

                    case BQGlobal.eAlarmType.AT_REQUEST_FRIEND:
                        goPortrait.SetActive(true);
                        imgAlarmIcon.gameObject.SetActive(false);
                        // The default portrait shows immediately; for Facebook users it is
                        // replaced when the asynchronous picture request returns a texture.
                        imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
                        if (info.friendInfo.IsFacebookUser())
                        {
                            // Graph API request for the friend's square 128×128 profile picture.
                            FB.API("/" + info.friendInfo.account + "/picture?type=square&height=128&width=128", HttpMethod.GET, SetProfilePictureCallback);
                        }
                        // vip_level is used directly as an index into the profileline sprites.
                        imgPortraitFrame.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[info.friendInfo.vip_level];
                        txtTitle.text = "Friend Request!";
                        txtComment.text = string.Format(LanguageManager.Instance.GetTextValue("AlarmPop.FriendComment"), info.friendInfo.nick);
                        strCurUuid = info.friendInfo.uuid;
                        this.btnAccept.gameObject.SetActive(true);
                        this.btnGo.gameObject.SetActive(false);

                        // If the friends popup is open on the main screen, the friend list is
                        // requested again so the new request appears there.
                        if (BQSingleton<BQSceneManager>.Instance.IsMainScene() == true &&
                            UIFriendsPop.active.gameObject.activeInHierarchy == true)
                        {
                            UIBaseScene.active.SendToServer_ReqFriendList();
                        }
                        break;

                    case BQGlobal.eAlarmType.AT_LEVELUP:
                        goPortrait.SetActive(false);
                        imgAlarmIcon.gameObject.SetActive(true);
                        imgAlarmIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.alarmicon_lvup;
                        txtTitle.text = "Level Up!";
                        txtComment.text = string.Format(LanguageManager.Instance.GetTextValue("AlarmPop.LevelupComment"), info.nReachedLevel);
                        curAlarmType = info.alarmType;
                        this.btnAccept.gameObject.SetActive(false);
                        this.btnGo.gameObject.SetActive(false);
                        break;
                }

                // With the default nDuration of 4 the popup starts at "4s".
                txtSecs.text = nDuration.ToString() + "s";

                nElapsedTime = 0;
                
                // In a game scene the Go button stays hidden whatever the alarm type.
                if (BQSingleton<BQSceneManager>.Instance.IsGameScene())
                    this.btnGo.gameObject.SetActive(false);

                this.gameObject.SetActive(true);

                // With nDuration 4 the ticks show 3s, 2s, 1s and 0s at one-second intervals, then
                // stop. The countdown does not close the popup itself; OnAlarmPopHide does that.
                InvokeRepeating("WaitingTick", 1f, 1f);

                BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_top_small_message");
            }
        }
    }

    private void SetProfilePictureCallback(IGraphResult result)
    {
        if (result.Texture != null && imgPortrait != null)
        {
            imgPortrait.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
        }
    }

    private void WaitingTick()
    {
        nElapsedTime++;
        txtSecs.text = (nDuration - nElapsedTime).ToString() + "s";

        if (nElapsedTime == nDuration)
        {
            CancelInvoke("WaitingTick");
        }
    }

    public void OnGoBtn()
    {
        switch (curAlarmType)
        {
            case BQGlobal.eAlarmType.AT_MISSION:
                // alarmList[0] is still the alarm on screen, because it is only removed in
                // OnAlarmPopHide.
                AlarmInfo info = BQSingleton<BQDataManager>.Instance.alarmList[0];
                UIMissionPop.active.strStartCategory = info.missionData.catagory;
                UIBaseScene.active.SendToServer_ReqMissionList();
                UIMissionPop.active.ActivePop();
                break;
        }
    }

    public void OnAcceptBtn()
    {
        if (string.IsNullOrEmpty(strCurUuid) == false)
        {
            UIBaseScene.active.SendToServer_ReqFriendAns(true, strCurUuid);
        }
    }

    public void OnAlarmPopShow()
    {
        // Starts the animator's move-up transition.
        anim.SetTrigger("AlarmMoveUp");
    }

    public void OnAlarmPopHide()
    {
        // The countdown is cancelled even when the list is empty.
        CancelInvoke("WaitingTick");

        // If the list is already empty, the popup is neither deactivated nor is polling restarted.
        if (BQSingleton<BQDataManager>.Instance.alarmList.Count > 0)
        {
            this.gameObject.SetActive(false);
            curAlarmType = BQGlobal.eAlarmType.AT_NONE;
            strCurUuid = string.Empty;

            BQSingleton<BQDataManager>.Instance.alarmList.RemoveAt(0);
            InvokeRepeating("CheckAlarm", 0f, 0.1f);
        }
    }
}
