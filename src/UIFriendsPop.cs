/*
 * Hosts four tabbed friend lists: friends, incoming requests, recommendations and invites. Each
 * has its own toggle. A toggle's change handler activates its list and calls its SetInfo when the
 * toggle turns on, or only hides the list when it turns off. SetInfo waits for the popup's tween
 * to end. It then turns the friends toggle on if no toggle is on, or otherwise reloads the list
 * whose toggle is already on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class UIFriendsPop : UIBasePop
{
    /// <summary>
    /// Set in Awake so other code can reach the popup through the class.
    /// </summary>
    public static UIFriendsPop active = null;
    public UIFriendList uiFriendList;
    public UIFriendRequestedList uiFriendRequestedList;
    public UIFriendRecommendList uiFriendRecentlyList;
    public UIFriendInviteList uiFriendInviteList;
    public Toggle tglFriend;
    public Toggle tglFriendRequested;
    public Toggle tglFriendRecently;
    public Toggle tglFriendInvite;

    public int nSearchWordLength = 3;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    private IEnumerator _SetInfo()
    {
        // isTweening comes from the base popup; no list is set up until the tween ends.
        while (isTweening)
        {
            yield return null;
        }

        // With no tab selected, the friends tab is chosen; otherwise the open tab is reloaded.
        if (!tglFriend.isOn && !tglFriendRequested.isOn && !tglFriendRecently.isOn && !tglFriendInvite.isOn)
        {
            tglFriend.isOn = true;
        }
        else
        {
            RefreshList();
        }
    }

    private void ShowFriendList()
    {
        // Activating the list before SetInfo matters because the lists start coroutines, which
        // Unity refuses to start on an inactive object.
        uiFriendList.gameObject.SetActive(true);
        uiFriendList.SetInfo();
    }

    private void ShowFriendRequestedList()
    {
        uiFriendRequestedList.gameObject.SetActive(true);
        uiFriendRequestedList.SetInfo();
    }

    private void ShowFriendRecentlyList()
    {
        uiFriendRecentlyList.gameObject.SetActive(true);
        uiFriendRecentlyList.SetInfo();
    }

    private void ShowFriendInviteList()
    {
        uiFriendInviteList.gameObject.SetActive(true);
        uiFriendInviteList.SetInfo();
    }

    /// <summary>
    /// Checks the toggles in a fixed order (friends, recommendations, requests, invites), and only
    /// the first one that is on gets refreshed.
    /// </summary>
    private void RefreshList()
    {
        if (tglFriend.isOn)
        {
            uiFriendList.SetInfo();
        }
        else if (tglFriendRecently.isOn)
        {
            uiFriendRecentlyList.SetInfo();
        }
        else if (tglFriendRequested.isOn)
        {
            uiFriendRequestedList.SetInfo();
        }
        else if (tglFriendInvite.isOn)
        {
            uiFriendInviteList.SetInfo();
        }
    }

    /// <summary>
    /// Turning a tab off only hides its list; the list's own OnDisable, as in
    /// UIFriendRequestedList, may then clear its rows.
    /// </summary>
    public void OnFriendListValueChanged(bool bOn)
    {
        if (bOn)
            ShowFriendList();
        else
            uiFriendList.gameObject.SetActive(false);
    }

    public void OnFriendRequestedValueChanged(bool bOn)
    {
        if (bOn)
            ShowFriendRequestedList();
        else
            uiFriendRequestedList.gameObject.SetActive(false);
    }

    public void OnFriendRecentlyValueChanged(bool bOn)
    {
        if (bOn)
            ShowFriendRecentlyList();
        else
            uiFriendRecentlyList.gameObject.SetActive(false);
    }

    public void OnFriendInviteValueChanged(bool bOn)
    {
        if (bOn)
            ShowFriendInviteList();
        else
            uiFriendInviteList.gameObject.SetActive(false);
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }

}
