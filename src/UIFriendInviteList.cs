/*
 * Builds the Facebook invite tab. For a Facebook user it fills two lists: a reward list from the
 * invite reward table, and an invite list of up to nMaxLimit invitable friends, each already
 * checked. A check repeating every 0.1 seconds keeps the invite button enabled only while at least
 * one friend is checked. Pressing invite sends a Facebook app request to the checked ids, and
 * first asks for confirmation when today's invite count has reached the daily maximum. A
 * successful response records each checked friend's name with the current time, saves them and
 * reports the count to the server. OnDisable undoes SetInfo: it clears both lists, resets the
 * listing flags and stops the repeating check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SmartLocalization;
using SFSLitJson;

public class UIFriendInviteList : MonoBehaviour {
	public GameObject goFriendRewardList;
	public UIFriendRewardListItem uiFriendRewardListItem;
	public GameObject goFriendInviteList;
	public UIFriendInviteListItem uiFriendInviteListItem;
	public Slider slInvite;
	public Text txtTotalInviteCount;
	public GameObject goFacebookAlert;
	public Button btnInvite;
	public Text txtSelectAllBtn;

	/// <summary>
	/// Mirrors the select-all button: true means its next press clears every check. SetInfo sets it
	/// true because every newly built invite item starts checked.
	/// </summary>
	private bool bSelectedAll = false;
	/// <summary>
	/// Each flag stops a second run of its list-building coroutine from starting while one is still
	/// filling its list.
	/// </summary>
	private bool bRewardListing = false;
	private bool bInviteListing = false;
	/// <summary>
	/// Upper bound on the number of invite items created per build.
	/// </summary>
	private int nMaxLimit = 50;

	public void SetInfo ()
	{
		// Non-Facebook users only see the alert, and no list or repeating check is started.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser ()) {
			goFacebookAlert.SetActive (false);
			SetInviteStatus ();
			StartCoroutine (UpdateRewardListbox ());
			StartCoroutine (UpdateInviteListbox ());
			bSelectedAll = true;
			txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue ("FriendsPop.SelectNone");
			// The button state is polled rather than tied to toggle events, so checks changed by
			// an item, by select-all or by the list builder are all picked up within 0.1 seconds.
			InvokeRepeating ("UpdateInviteBtnStatus", 0f, 0.1f);
		} else {
			goFacebookAlert.SetActive (true);
		}
	}

	private void OnDisable ()
	{
		BQPlugin.ShowProgress (false);
		bRewardListing = false;
		bInviteListing = false;
		BQUtil.RemoveAllChildren (goFriendRewardList);
		BQUtil.RemoveAllChildren (goFriendInviteList);
		CancelInvoke ("UpdateInviteBtnStatus");
	}

	public void SetInviteStatus ()
	{
		// Starting at 1 keeps the divisor above zero when the table is empty or holds no invite
		// value above 1.
		int nInviteMax = 1;
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count; i++) {
			if (BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data [i].invite > nInviteMax) {
				nInviteMax =  BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data [i].invite;
			}
		}

		// The slider fills as total invites over the largest invite threshold. For example,
		// thresholds 5, 10 and 20 with 7 invites give 7 / 20 = 0.35.
		slInvite.value = (float)BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total / (float)nInviteMax;
		txtTotalInviteCount.text = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total.ToString ("#,##0");
	}

	public void UpdateRewardButtonStatus ()
	{
		// Existing reward items are refreshed in place rather than rebuilt.
		UIFriendRewardListItem[] uiFriendRewardListItems = goFriendRewardList.GetComponentsInChildren<UIFriendRewardListItem> ();
		if (uiFriendRewardListItems != null) {
			for (int i = 0; i < uiFriendRewardListItems.Length; i++) {
				uiFriendRewardListItems [i].UpdateReceiveStatus ();
			}
		}
	}

	private IEnumerator UpdateRewardListbox ()
	{
		if (bRewardListing == true) {
			yield break;
		}
		bRewardListing = true;

		BQUtil.RemoveAllChildren (goFriendRewardList);
		// The table is walked from its last row to its first, so the last row becomes the first
		// child in the list.
		for (int i = BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count - 1; i >= 0; i--) {
			UIFriendRewardListItem listItem = Instantiate (uiFriendRewardListItem);
			listItem.transform.SetParent (goFriendRewardList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo (BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data [i]);
			// Creating one item per frame spreads the instantiation cost instead of stalling a
			// single frame.
			yield return null;
		}
		bRewardListing = false;
	}

	private IEnumerator UpdateInviteListbox ()
	{
		if (bInviteListing == true) {
			yield break;
		}
		BQPlugin.ShowProgress (true);
		bInviteListing = true;

		BQUtil.RemoveAllChildren (goFriendInviteList);
		int nCount = 0;
		foreach(KeyValuePair<string, FBUser> item in BQSingleton<BQDataManager>.Instance.invitableFBFriendList) {
			UIFriendInviteListItem listItem = Instantiate (uiFriendInviteListItem);
			listItem.transform.SetParent (goFriendInviteList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo (item.Value);
			// Each item starts checked, matching the select-all state that SetInfo sets.
			listItem.Select ();
			nCount++;
			// The count is tested before the yield, so the 50th item ends the loop at once and the
			// progress indicator closes in that same frame.
			if (nCount >= nMaxLimit) {
				break;
			}
			yield return null;
		}

		bInviteListing = false;
		BQPlugin.ShowProgress (false);
	}

	private void UpdateInviteBtnStatus ()
	{
		bool bPlayerSelected = false;
		UIFriendInviteListItem[] uiFriendInviteListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem> ();
		if (uiFriendInviteListItems != null) {
			for (int i = 0; i < uiFriendInviteListItems.Length; i++) {
				if (uiFriendInviteListItems [i].tglCheck.isOn == true) {
					bPlayerSelected = true;
					break;
				}
			}
		}

		btnInvite.interactable = bPlayerSelected;
	}

	private List<string> GetInviteTargets ()
	{
		List<string> targets = new List<string> ();
		UIFriendInviteListItem[] uiFriendInviteListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem> ();
		if (uiFriendInviteListItems != null) {
			for (int i = 0; i < uiFriendInviteListItems.Length; i++) {
				if (uiFriendInviteListItems [i].tglCheck.isOn == true) {
					string id = uiFriendInviteListItems [i].GetId ();
					if (!string.IsNullOrEmpty (id)) {
						targets.Add (id);
					}
				}
			}
		}
		return targets;
	}

	private void SelectAllInviteList ()
	{
		UIFriendInviteListItem[] uiFriendInviteListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem> ();
		if (uiFriendInviteListItems != null) {
			for (int i = 0; i < uiFriendInviteListItems.Length; i++) {
				uiFriendInviteListItems [i].Select ();
			}
		}
	}

	private void UnselectAllInviteList ()
	{
		UIFriendInviteListItem[] uiFriendInviteListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem> ();
		if (uiFriendInviteListItems != null) {
			for (int i = 0; i < uiFriendInviteListItems.Length; i++) {
				uiFriendInviteListItems [i].Unselect ();
			}
		}
	}

	public void OnSelectAllBtn ()
	{
		if (bSelectedAll == true) {
			UnselectAllInviteList ();
			bSelectedAll = false;
			txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue ("FriendsPop.SelectAll");
		} else {
			SelectAllInviteList ();
			bSelectedAll = true;
			txtSelectAllBtn.text = LanguageManager.Instance.GetTextValue ("FriendsPop.SelectNone");
		}
	}

	public void OnInviteBtn ()
	{
		// At or past the daily maximum the player must confirm in a popup whose confirm action is
		// DoInvite. Below it the request goes out at once.
		if (BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_today >= BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.daily_max_invite) {
			UIBaseScene.active.ActiveTwoBtnMessagePop (
				LanguageManager.Instance.GetTextValue ("FriendsPop.InviteDailyLimitWarning"),
				DoInvite,
				true);
		} else {
			DoInvite ();
		}
	}

	private void DoInvite ()
	{
		List<string> targets = GetInviteTargets ();
		// When no checked item has a non-empty id, nothing is sent and no callback follows.
		if (targets.Count > 0) {
			// Only the message, the recipient ids and the callback are given; the other request
			// options are passed as null.
			FB.AppRequest ("Come play this great game!",
				targets,
				null,
				null,
				null,
				null,
				null,
				InviteCallback);
		}
	}

	private void InviteCallback (IResult result)
	{
		if (result == null) {
			BQUtil.DebugLog ("Null Response");
			return;
		}
		if (!string.IsNullOrEmpty (result.Error)) {
			BQUtil.DebugLog (result.Error);
		} else if (result.Cancelled) {
			BQUtil.DebugLog (result.RawResult);
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			BQUtil.DebugLog (result.RawResult);

			// The names recorded come from the items checked when the response arrives, not from
			// the id list that was sent.
			UIFriendInviteListItem[] uiFriendInviteListItems = goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem> ();
			int nInviteCount = 0;
			if (uiFriendInviteListItems != null && uiFriendInviteListItems.Length > 0) {
				for (int i = 0; i < uiFriendInviteListItems.Length; i++) {
					// The time is the device's local time in its default string format.
					string strDate = System.DateTime.Now.ToString ();
					if (uiFriendInviteListItems [i].tglCheck.isOn == true) {
						string name = uiFriendInviteListItems [i].GetName ();
						if (!string.IsNullOrEmpty (name)) {
							BQSingleton<BQDataManager>.Instance.AddInvitedFBFriend (name, strDate);
							nInviteCount++;
						}
					}
				}
				// Saving and reporting happen whenever the list holds at least one item, so a
				// response with no item still checked reports 0.
				BQSingleton<BQDataManager>.Instance.SaveInvitedFBFriends ();
				UIBaseScene.active.SendToServer_ReqReportFriendInvite (nInviteCount);
			}
		} else {
			BQUtil.DebugLog ("Empty Response");
		}
	}

	public void OnInviteListScrollbarValueChanged (float fVal)
	{

	}

	public void OnFacebookBtn ()
	{
		// Resets the data manager, deletes the saved "bq_account" preference and logs out of
		// Facebook before the Intro scene loads.
		BQSingleton<BQDataManager>.Instance.InitData ();
		PlayerPrefs.DeleteKey ("bq_account");
		FB.LogOut ();
		BQSingleton<BQSceneManager>.Instance.ChangeScene ("Intro");
	}
}
