/*
 * Drives the main lobby screen: it refreshes lobby widgets when the view becomes active, routes
 * button presses to popups or server requests, and runs the entry sequence of automatic popups.
 * The entry sequence starts 1.5 seconds after NotifyActive and passes through welcome bonus, daily
 * bonus, event news, friend invite, tutorial and bankruptcy checks. Each check either shows its
 * popup and stops, or hands off to the next check. Most state lives in the shared BQDataManager
 * singleton and in PlayerPrefs keys. The third-party payment button takes two HTTP round trips:
 * the first fetches a token, and the second builds the payment page URL from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using SmartLocalization;

public class UIMainLobbyView : UIBaseView
{
    /// <summary>
    /// Static handle assigned in Awake so other code can reach the lobby. If several instances
    /// wake, the last one to wake wins.
    /// </summary>
    public static UIMainLobbyView active;
    public Text txtSavedBuyin;
    public Text txtSavedSpeed;
    public UIEventBox uiEventBox;
    public UITimeBonusButton uiTimeBonusButtonInLeftMenu;
    public UITimeBonusButton uiTimeBonusButtonInEventMenu;
    public Button btnGuestToFacebook;
    public Button btnThirdPartyPayment;
    public Color32 colorPlayNowNormal = new Color32(255, 255, 255, 255);
    public Color32 colorPlayNowPressed = new Color32(200, 200, 200, 255);
    public Text txtTimeBonusReward;
    public Animator aniMenu;
    public Animator aniLeftMent;
    public CanvasGroup cvLeftMenuContents;
    public GameObject goPlayNowImages;
    public Text txtVersion;

    private void Awake()
    {
        active = this;
    }

    public override void NotifyActive()
    {
        base.NotifyActive();
        // The menu animator is re-enabled on each activation and switched off again by
        // DisableAniMenu after the delayed Invoke.
        aniMenu.enabled = true;

        SetSavedBuyin();
        SetSavedSpeed();

        // Facebook users see the time bonus button in the left menu. Guests see the conversion
        // button in its place.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            btnGuestToFacebook.gameObject.SetActive(false);
            uiTimeBonusButtonInLeftMenu.gameObject.SetActive(true);
        }
        else
        {
            btnGuestToFacebook.gameObject.SetActive(true);
            uiTimeBonusButtonInLeftMenu.gameObject.SetActive(false);
        }

        //  임시로 항상 디세블
        btnThirdPartyPayment.gameObject.SetActive(false);

        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterLobby");
        txtVersion.text = "Ver " + BQSingleton<BQDataManager>.Instance.configData.clientVersion;

        // Clears the tutorial-reward flag on every lobby entry. CheckTutorial sets it back to 1
        // only when it asks the server to finish the tutorial.
        PlayerPrefs.SetInt("CheckTutorialReward", 0);

        //  방입장 실패에 따른 팝업
        if (BQSingleton<BQDataManager>.Instance.IsRoomJoinError)
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("EnterRoom.Fail"));
        }

        // The string name must match the DisableAniMenu method exactly, because Invoke resolves
        // the method by name. That method is where the automatic popup sequence begins.
        Invoke("DisableAniMenu", 1.5f);
    }

    void DisableAniMenu()
    {
        // 로비는 좌측 메뉴 열어준체로 유지
        aniLeftMent.SetTrigger("open");

        aniMenu.enabled = false;

        CheckWelcomeBonus();

        // 서버 셋팅
        CheckThirdpartyPaymentCallback(BQSingleton<BQDataManager>.Instance.IsXimpayOn);

        // Sets the button's children fully transparent and then fades them to opaque over one
        // second, so the button appears gradually once it is shown.
        BQUtil.SetAlphaAllUIChildren(btnThirdPartyPayment.gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(btnThirdPartyPayment.gameObject, 1f, 1f, false);
    }

    /// <summary>
    /// First link of the entry chain. A pending welcome bonus is consumed (the flag is cleared
    /// before the popup opens), so it shows only once, and the chain stops there.
    /// </summary>
    public void CheckWelcomeBonus()
    {
        if (BQSingleton<BQDataManager>.Instance.HasWelcomeBonus)
        {
            BQSingleton<BQDataManager>.Instance.HasWelcomeBonus = false;
            UIWelcomeBonusPop.active.ActivePop();
            UIWelcomeBonusPop.active.SetInfo(true);
        }
        else
        {
            CheckDailyBonus();
        }
    }

    public void CheckDailyBonus()
    {
        // Reads 0 when the key has never been saved. For example, a stored 3 against a server
        // last_weekly_bonus_idx of 4 opens the daily bonus popup after 0.5 seconds and stops the
        // chain. Equal values fall through to CheckEventNews.
        int nDailyIndex = PlayerPrefs.GetInt("daily_bonus_index");
        // Only users who pass the IsJudgementday or Facebook check are offered the daily bonus.
        // Other users skip straight to event news.
        if (BQSingleton<BQDataManager>.Instance.IsJudgementday
            || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            if (nDailyIndex != BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx)
            {
                LeanTween.delayedCall(0.5f, delegate ()
                {
                    UIDailyBonusPop.active.ActivePop();
                    UIDailyBonusPop.active.SetInfo(true);
                });

                return;
            }
        }

        CheckEventNews();
    }

    public void CheckEventNews()
    {
        // 신규 유저의 경우 tutosc이 열리고 그 이후 중지된 기본 로직 재개
        if (SceneManager.GetSceneByName("Tutorial").isLoaded)
            return;

        // The 0.5 second delay matches the one before the daily bonus popup. The argument true
        // marks this as the automatic path, which can continue on to CheckFBInvite.
        LeanTween.delayedCall(0.5f, delegate ()
        {
            ActiveEventNewsPop(true);
        });
    }

    public void CheckFBInvite()
    {
        // Shows the friend invite popup once per first login for Facebook users. Clearing
        // IsFirstLogin prevents it from opening again, and the chain ends there.
        if (BQSingleton<BQDataManager>.Instance.IsFirstLogin
            && BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            BQSingleton<BQDataManager>.Instance.IsFirstLogin = false;
            UIInviteFBFriendsPop.active.ActivePop();
            UIInviteFBFriendsPop.active.SetInfo(true);

            return;
        }

        CheckTutorial();
    }

    public void CheckTutorial()
    {
        //  튜토리얼
        int nTutorialDone = PlayerPrefs.GetInt("TutorialDone", 0);

        // Case order matters. A local TutorialDone of 1 while the server still reports the
        // tutorial unfinished makes the client only report completion to the server. Otherwise an
        // unfinished, unskipped tutorial is played. In every other case the bankruptcy check runs.
        if (BQSingleton<BQDataManager>.Instance.is_tutorial_done == false && nTutorialDone == 1)
        {
            PlayerPrefs.SetInt("CheckTutorialReward", 1);
            UIBaseScene.active.SendToServer_ReqFinishTutorial();
        }
        else
        {
            //  튜토리얼 건너 뛰기 클릭하지 않았다면 튜토리얼 수행
            if (BQSingleton<BQDataManager>.Instance.is_tutorial_done == false && PlayerPrefs.GetInt("TutorialSkipped", 0) == 0)
            {
                DoTutorial();
            }
            else
            {
                CheckBankruptcy();
            }
        }
    }

    void CheckBankruptcy()
    {
        // Last link of the chain. Nothing happens when the user is not bankrupt or fails the
        // Judgementday/Facebook check.
        if (BQSingleton<BQDataManager>.Instance.IsBankruptcy())
        {
            if (BQSingleton<BQDataManager>.Instance.IsJudgementday
            || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
            {
                UIBankruptcyShopPop.active.ActivePop();
                UIBankruptcyShopPop.active.SetInfo();
            }
        }
    }

    public void DoTutorial()
    {
        // 튜토리얼은 UIBaseScene 액티브 후 보이도록. async기능에 메인 로비와 겹치거나 발생되는 경우가 있어서 지연시킴..
        SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);
        StartCoroutine(CheckTutorialSceneloadedCrtn(SceneManager.GetSceneByName("Tutorial")));
    }

    IEnumerator CheckTutorialSceneloadedCrtn(Scene tutorialsc)
    {
        // Polls once per frame until the scene finishes loading. SetActiveScene cannot take a
        // scene that is not yet loaded.
        while (!tutorialsc.isLoaded)
            yield return null;

        SceneManager.SetActiveScene(tutorialsc);
    }

    public void OnMyinfoBtn()
    {
        UIBaseScene.active.SendToServer_ReqProfileByUserId(BQSingleton<BQDataManager>.Instance.myUserInfo.user_id);
        UIMyInfoSlidingPop.active.ActivePop();
    }

    public void OnTournamentBtn()
    {
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("ClickTour");

        UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Coming.Soon"));
    }

    public void OnPlayNowBtnDown()
    {
        BQUtil.SetColorAllUiChildren(goPlayNowImages, colorPlayNowPressed);
    }

    public void OnPlayNowBtnUp()
    {
        BQUtil.SetColorAllUiChildren(goPlayNowImages, colorPlayNowNormal);
    }

    public void OnPlayNowBtn()
    {
        var roomTypeData = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(BQOption.nRoomType);
        // The user's chip count must lie within the saved room type's range, and a max_chip of 0
        // means there is no upper bound. For example, with min 1000 and max 0, a user holding 500
        // chips gets the message, while one holding 5000 chips sends a quick join request.
        if (roomTypeData != null &&
            roomTypeData.min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip &&
            (roomTypeData.max_chip == 0 || roomTypeData.max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip))
        {
            UIBaseScene.active.SendToServer_ReqQuickJoinRoom();
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("MainLobbyView.CannotPlayNow"));
        }
    }

    public void OnPlayNowOptionBtn()
    {
        UIPlayNowOptionPop.active.ActivePop();
        UIPlayNowOptionPop.active.SetInfo();
    }

    public void OnRoomListBtn()
    {
        UIRoomListPop.active.ActivePop();
        UIRoomListPop.active.SetInfo();
    }

    public void OnEventBtn()
    {
        uiEventBox.gameObject.SetActive(true);
    }

    public void OnShopBtn()
    {
        UIShopPop.active.ActivePop();
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_NONE);
    }

    public void OnBoxBtn()
    {
        UIBaseScene.active.SendToServer_ReqDepoList();
        UIBoxPop.active.ActivePop();
    }

    public void OnRankingBtn()
    {
    }
    public void OnTestBtn()
    {
    }

    public void OnTwoButtonOk()
    {
        // Wipes every PlayerPrefs key, including the tutorial, daily bonus and event news values
        // used by the entry chain.
        PlayerPrefs.DeleteAll();
    }

    public void OnFriendBtn()
    {
        // Facebook users request their friend list from the server before the popup opens. Guests
        // get the popup filled locally through SetInfo.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            UIBaseScene.active.SendToServer_ReqFriendList();
            UIFriendsPop.active.ActivePop();
        }
        else
        {
            UIFriendsPop.active.ActivePop();
            UIFriendsPop.active.SetInfo();
        }
    }

    public void OnMissionBtn()
    {
        if(BQSingleton<BQDataManager>.Instance.IsJudgementday
            || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            UIMissionPop.active.strStartCategory = string.Empty;
            UIBaseScene.active.SendToServer_ReqMissionList();
            UIMissionPop.active.ActivePop();
        }
        else
        {
            UIFacebookAlertPop.active.ActivePop();
            return;
        }
    }

    public void OnOptionBtn()
    {
        UIBaseScene.active.ActiveOptionPop();
    }

    public void OnThirdPartyPaymentBtn()
    {
        // The token request is made only when a business token is present. With an empty or null
        // token, the button does nothing.
        if (string.IsNullOrEmpty(BQSingleton<BQDataManager>.Instance.myTokenForBusiness) == false)
        {
            ReqestThirdPartyDeviceToken();
        }
    }

    public void ReqestThirdPartyDeviceToken()
    {
        // The progress indicator stays up until ResponseThirdPartyDeviceToken receives the reply
        // and hides it.
        BQPlugin.ShowProgress(true, string.Empty);

        string strUrl = BQSingleton<BQNetManager>.Instance.strXimpayUrl
            + "getToken4Payment.php?params="
            + WWW.EscapeURL(string.Format("-||{0}||-||-||-||-||-||{1}||-||-",
            BQSingleton<BQDataManager>.Instance.myTokenForBusiness,
            BQPlugin.GetDeviceID()));

        Debug.Log("ReqestThirdPartyDeviceToken : " + BQSingleton<BQNetManager>.Instance.strXimpayUrl);

        WWW www = new WWW(strUrl);
        StartCoroutine(ResponseThirdPartyDeviceToken(www));
    }

    IEnumerator ResponseThirdPartyDeviceToken(WWW www)
    {
        Debug.Log("== ResponseThirdPartyDeviceToken");

        // Yielding the WWW object suspends the coroutine until the request completes, whether it
        // succeeds or fails.
        yield return www;
        BQPlugin.ShowProgress(false, string.Empty);

        Debug.Log(" -- isDone : " + www.isDone.ToString());
        Debug.Log(" -- error : " + www.error);

        if (www.responseHeaders != null && www.responseHeaders.Count > 0)
        {
            foreach (KeyValuePair<string, string> item in www.responseHeaders)
            {

                Debug.Log(" -- responseHeaders[" + item.Key + "] : " + item.Value);
            }
        }

        if (www.error == null) // success
        {
            string strVia = "APP";

            string strResponsedToken = www.text;

            BQUtil.DebugLog("=== ThirdPartyResponsedToken received");

            // Reuses the same field layout as the token request and appends the response body as
            // an eleventh field. The resulting URL is handed to the payment popup.
            string strUrl = BQSingleton<BQNetManager>.Instance.strXimpayUrl
                + "payments.html?params="
                + WWW.EscapeURL(string.Format("-||{0}||-||-||-||-||-||{1}||-||-||{2}",
                BQSingleton<BQDataManager>.Instance.myTokenForBusiness,
                BQPlugin.GetDeviceID(),
                strResponsedToken))
                + "&svcCd=domino99&via=" + strVia;

            UIThirdPartyPaymentPop.active.ActivePop();
            UIThirdPartyPaymentPop.active.SetInfo(strUrl);
        }
        else
        {
            BQUtil.DebugLog("=== ResponseThirdPartyDeviceToken Error : " + www.error);
        }
        
        // Dispose runs on both the success and error paths. The error path only logs, so the user
        // sees nothing besides the progress indicator closing.
        www.Dispose();
    }


    public void SetSavedBuyin()
    {
        var roomTypeData = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(BQOption.nRoomType);
        if(roomTypeData != null)
        {
            txtSavedBuyin.text = BQUtil.ConvertGoldstring(roomTypeData.buyin, true);
        }
        else
        {
            // Placeholder text used when the saved room type index has no matching data row.
            txtSavedBuyin.text = "$ ??";
        }
    }

    void CheckThirdpartyPaymentCallback(bool bOn)
    {
        btnThirdPartyPayment.gameObject.SetActive(bOn);
    }

    public void SetSavedSpeed()
    {
        txtSavedSpeed.text = BQUtil.UppercaseFirst(BQOption.strRoomSpeed);
    }

    public void StartTimeBonusRefresh()
    {
        uiTimeBonusButtonInLeftMenu.StartRefreshInfo();
        uiTimeBonusButtonInEventMenu.StartRefreshInfo();
    }

    public void TimeBonusResult(long nRewardAmount)
    {
        // strTimeBonusClaimBtn records which of the two buttons made the claim, so the result
        // appears on that button. Any other value shows no result.
        if(BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn == "event")
        {
            uiTimeBonusButtonInEventMenu.ShowClaimResult(nRewardAmount);
        }
        else if(BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn == "left")
        {
            uiTimeBonusButtonInLeftMenu.ShowClaimResult(nRewardAmount);
        }
    }

    public void OnGuestToFacebookBtn()
    {
        // Login is attempted only when the SDK is initialized and no user is logged in. Otherwise
        // the tap is ignored.
        if (FB.IsLoggedIn == false && FB.IsInitialized)
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, FacebookAuthCallback);
        }
    }

    void FacebookAuthCallback(ILoginResult result)
    {
        // On success, the current access token string is sent so the server can convert the guest
        // account. A cancelled or failed login is only logged.
        if (FB.IsLoggedIn)
        {
            AccessToken aat = AccessToken.CurrentAccessToken;
            UIBaseScene.active.SendToServer_ReqGuestToFacebook(aat.TokenString);
        }
        else
        {
            BQUtil.DebugLog("User cancelled login");
        }
    }

    public void ActiveEventNewsPop(bool bAuto)
    {
        // A manual open (bAuto false) always displays the popup. An automatic open is suppressed
        // only when the "don't show today" flag is set and the saved date equals today's short
        // date string, and in that case the chain moves on to CheckFBInvite instead.
        bool DisplayNow = false;
        
        if (bAuto)
        {
            int dont_show_today = PlayerPrefs.GetInt("event_news_dont_show_today");
            if (dont_show_today == 0)
                DisplayNow = true;
            else
            {
                string today_date = DateTime.Now.ToShortDateString();
                string saved_date = PlayerPrefs.GetString("event_news_last_date");
                
                // A changed date clears the flag so the popup appears again. The comparison uses
                // culture-formatted date text, so both strings must be produced in the same
                // format.
                if (string.Compare(today_date, saved_date) != 0)
                {
                    DisplayNow = true;
                    // 날짜가 다르므로 다시 표시..
                    PlayerPrefs.SetInt("event_news_dont_show_today", 0);
                }
                else CheckFBInvite();
            }
        }
        else
        {
            DisplayNow = true;
        }

        if (DisplayNow)
        {
            UIEventNewsPop.active.ActivePop();
            UIEventNewsPop.active.SetInfo(bAuto);
        }
    }
}
