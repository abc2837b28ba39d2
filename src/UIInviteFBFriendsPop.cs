/*
 * Runs the Facebook friend-invite popup: a reward table built from the invite data, plus up to 50
 * invitable Facebook friends, all preselected. SetInfo does this only for Facebook users. It
 * starts both list coroutines and polls every 0.1 seconds to enable the invite button while any
 * row is checked. Inviting collects the checked ids, warns first when today's invites have reached
 * the daily maximum, sends one Facebook app request and clears the checks. The callback then
 * records the invited names, reports the count to the server and closes the popup; closing after
 * an automatic showing starts the lobby tutorial check.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SmartLocalization;

public class UIInviteFBFriendsPop : UIBasePop
{
    public static UIInviteFBFriendsPop active = null;

    /// <summary>
    /// True when the popup was opened automatically; ClearPop then asks the lobby to check the
    /// tutorial.
    /// </summary>
    private bool bAutoShow = false;
    public GameObject goFriendRewardList;
    public UIFriendRewardListItem uiFriendRewardListItem;
    public GameObject goFriendInviteList;
    public UIFriendInviteListItem uiFriendInviteListItem;
    public Button btnInvite;
    public Text txtSelectAllBtn;    //. All -> None로 변경

    /// <summary>
    /// Tracks which action the select-all button performs next. It starts true because SetInfo
    /// selects every row.
    /// </summary>
    private bool bSelectedAll = false;
    /// <summary>
    /// Rows beyond this count are never created, so one request can target at most 50 friends.
    /// </summary>
    private int nMaxLimit = 50; //. 페북 초대시 50이 한계
    /// <summary>
    /// Ids of the last send, which the callback records, since the rows are cleared before it runs.
    /// </summary>
    private List<string> listInviteTargets = new List<string>();

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void SetInfo(bool bAuto)
    {
        bAutoShow = bAuto;

        // Non-Facebook users get no lists and no polling of the invite button.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            StartCoroutine(UpdateRewardListbox());
            StartCoroutine(UpdateInviteListbox());
            bSelectedAll = true;
            txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue("FriendsPop.SelectNone");

            InvokeRepeating("UpdateInviteBtnStatus", 0.0f, 0.1f);
        }
    }

    public void OnDisable()
    {
        // Hides the progress indicator in case the invite list was still loading, and stops the
        // polling.
        BQPlugin.ShowProgress(false, string.Empty);
        CancelInvoke("UpdateInviteBtnStatus");
    }

    public void UpdateRewardButtonStatus()
    {
        // Re-evaluates each reward row's claim state in place without rebuilding the rows.
        UIFriendRewardListItem[] allListItems = goFriendRewardList.GetComponentsInChildren<UIFriendRewardListItem>();
        if (allListItems != null)
        {
            for (int i = 0; i < allListItems.Length; i++)
            {
                allListItems[i].UpdateReceiveStatus();
            }
        }
    }

    private IEnumerator UpdateRewardListbox()
    {
        //. 예전 Item들 정리
        BQUtil.RemoveAllChildren(goFriendRewardList);

        // Adds one row per invite tier, one per frame.
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count; i++)
        {
            UIFriendRewardListItem listItem = Instantiate(uiFriendRewardListItem);
            listItem.transform.SetParent(goFriendRewardList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo(BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i]);

            yield return null;
        }
    }

    private IEnumerator UpdateInviteListbox()
    {
        // The progress indicator stays up for the whole build; it is hidden at the end or in
        // OnDisable.
        BQPlugin.ShowProgress(true, string.Empty);

        //. 예전 Item들 정리
        BQUtil.RemoveAllChildren(goFriendInviteList);

        int nCount = 0;
        foreach (KeyValuePair<string, FBUser> pair in BQSingleton<BQDataManager>.Instance.invitableFBFriendList)
        {
            UIFriendInviteListItem listItem = Instantiate(uiFriendInviteListItem);
            listItem.transform.SetParent(goFriendInviteList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo(pair.Value);
            // Rows start checked, matching bSelectedAll being true.
            listItem.Select();

            nCount++;
            // The break comes before the yield, so the 50th row is added and the loop ends at
            // once. The dictionary's enumeration order decides which friends get rows.
            if (nCount >= nMaxLimit)
            {
                break;
            }
            yield return null;
        }

        BQPlugin.ShowProgress(false, string.Empty);
    }

    private void UpdateInviteBtnStatus()
    {
        bool bActiveInvite = false;
        // Enabled when at least one row is checked; scanning stops at the first checked row.
        UIFriendInviteListItem[] allListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
        if (allListItems != null)
        {
            for (int i = 0; i < allListItems.Length; i++)
            {
                if (allListItems[i].tglCheck.isOn == true)
                {
                    bActiveInvite = true;
                    break;
                }
            }
        }

        btnInvite.interactable = bActiveInvite;
    }

    private List<string> GetInviteTargets()
    {
        List<string> temp = new List<string>();

        UIFriendInviteListItem[] allListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
        if (allListItems != null)
        {
            for (int i = 0; i < allListItems.Length; i++)
            {
                if (allListItems[i].tglCheck.isOn == true)
                {
                    // Rows with no id are skipped even when checked.
                    string szId = allListItems[i].GetId();
                    if (!string.IsNullOrEmpty(szId))
                    {
                        temp.Add(szId);
                    }
                }
            }
        }

        return temp;
    }

    private void SelectAllInviteList()
    {
        UIFriendInviteListItem[] allListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
        if (allListItems != null)
        {
            for (int i = 0; i < allListItems.Length; i++)
            {
                allListItems[i].Select();
            }
        }
    }

    private void UnselectAllInviteList()
    {
        UIFriendInviteListItem[] allListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
        if (allListItems != null)
        {
            for (int i = 0; i < allListItems.Length; i++)
            {
                allListItems[i].Unselect();
            }
        }
    }

    public void OnSelectAllBtn()
    {
        // Switches between selecting and clearing every row, and changes the label to name the
        // next action.
        if (bSelectedAll == true)
        {
            UnselectAllInviteList();
            bSelectedAll = false;

            txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue("FriendsPop.SelectAll");
        }
        else
        {
            SelectAllInviteList();
            bSelectedAll = true;

            txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue("FriendsPop.SelectNone");
        }
    }

    public void OnInviteBtn()
    {
        // At or over the daily maximum, for example 20 of 20, the player must confirm in a
        // two-button popup before DoInvite runs; otherwise it runs at once.
        if (BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_today >= BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.daily_max_invite)
        {
            UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("FriendsPop.InviteDailyLimitWarning"), DoInvite, true);
        }
        else
        {
            DoInvite();
        }
    }

    private void DoInvite()
    {
        // Replaces the previous send's ids. An empty selection sends nothing.
        listInviteTargets = GetInviteTargets();

        if (listInviteTargets.Count > 0)
        {
            //. Invite
            FB.AppRequest(
                "Come play this great game!",
                listInviteTargets,
                null,
                null,
                null,
                null, null,
                InviteCallback);

            UnselectAllInviteList();    //. Send Request 하면 일단 다 Unselect되는 것으로 보임 (Unity-iOS)
        }
    }

    private void InviteCallback(IResult result)
    {
        // Null, error, cancelled and empty results are only logged; nothing is recorded or
        // reported.
        if (result == null)
        {
            BQUtil.DebugLog("Null Response");
            return;
        }
        if (!string.IsNullOrEmpty(result.Error))
        {
            BQUtil.DebugLog(result.Error);
        }
        else if (result.Cancelled)
        {
            BQUtil.DebugLog(result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            BQUtil.DebugLog(result.RawResult);

            // Counts the rows that were sent to; DoInvite cleared their checkboxes before this ran.
            UIFriendInviteListItem[] allListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
            int nInviteCount = 0;
            // Rows are matched by id against the sent list, and a matched row counts only if it
            // has a name. For example, 5 ids with one nameless row report 4.
            if (allListItems != null && allListItems.Length > 0)
            {
                for (int i = 0; i < allListItems.Length; i++)
                {
                    // Each recorded invite gets the local current time as a string.
                    string szTime = System.DateTime.Now.ToString();
                    if (listInviteTargets.Contains(allListItems[i].GetId()))
                    {
                        string szName = allListItems[i].GetName();
                        if (!string.IsNullOrEmpty(szName))
                        {
                            BQSingleton<BQDataManager>.Instance.AddInvitedFBFriend(szName, szTime);
                            nInviteCount++;
                        }
                    }
                }
                // Saving, reporting and closing happen only when the invite list has rows.
                BQSingleton<BQDataManager>.Instance.SaveInvitedFBFriends();

                UIBaseScene.active.SendToServer_ReqReportFriendInvite(nInviteCount);
                ClearPop();
            }
        }
        else
        {
            BQUtil.DebugLog("Empty Response");
        }
    }

    public void OnInviteListScrollbarValueChanged(float fVal)
    {
    }

    public void OnUnselectBtn()
    {
        UnselectAllInviteList();
    }

    /// <summary>
    /// Extends the base close with the tutorial check for automatic showings.
    /// </summary>
    public override void ClearPop()
    {
        base.ClearPop();

        //. 서버 튜토리얼 정보에 기반해서 튜토리얼 시작
        if (bAutoShow)
        {
            UIMainLobbyView.active.CheckTutorial();
        }
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }

}
