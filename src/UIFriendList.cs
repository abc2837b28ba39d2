/*
 * Shows the friend list, filtered by three toggles (Online, Active and All), and keeps the three
 * count labels current. The list is rebuilt one item per frame whenever a toggle turns on. Each
 * rebuild first stops any build still running, so only the newest filter fills the list. Search
 * hides every item whose nickname lacks the typed text and reports how many items matched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class UIFriendList : MonoBehaviour {
	public GameObject goFriendList;
	public UIFriendListItem uiFriendListItem;
	public Toggle tglOnline;
	public Toggle tglActive;
	public Toggle tglAll;
	public Text txtOnlineCount;
	public Text txtActiveCount;
	public Text txtAllCount;
	public Text txtNoFriends;
	private bool bListing = false;
	public InputField ifSearch;

	public void SetInfo ()
	{
		// With no filter on, setting All on raises that toggle's change event rather than starting
		// a build here.
		if (tglOnline.isOn == false && tglActive.isOn == false && tglAll.isOn == false) {
			tglAll.isOn = true;
		} else {
			StartCoroutine (_SetInfo ());
		}
		UpdateFriendCount ();
	}

	private void OnDisable ()
	{
		bListing = false;
		BQUtil.RemoveAllChildren (goFriendList);
	}

	private void UpdateFriendCount ()
	{
		txtOnlineCount.text = string.Format ("Online ({0})", BQSingleton<BQDataManager>.Instance.GetOnlineFriendCount ());
		txtActiveCount.text = string.Format ("Active ({0})", BQSingleton<BQDataManager>.Instance.GetActiveFriendCount ());
		txtAllCount.text = string.Format ("All ({0}/100)", BQSingleton<BQDataManager>.Instance.friendList.Count);
	}

	public void OnOnlineValueChanged (bool bOn)
	{
		if (bOn == true) {
			StartCoroutine (_SetInfo ());
		}
	}

	public void OnActiveValueChanged (bool bOn)
	{
		if (bOn == true) {
			StartCoroutine (_SetInfo ());
		}
	}

	public void OnAllValueChanged (bool bOn)
	{
		if (bOn == true) {
			StartCoroutine (_SetInfo ());
		}
	}

	private IEnumerator _SetInfo ()
	{
		BQPlugin.ShowProgress (true);
		yield return null;
		// A list still being built for the previous filter is stopped, so the new one replaces it.
		StopAllCoroutines ();
		// The stopped build never reached its own reset, so the flag is cleared here; otherwise
		// the new build would exit at once.
		bListing = false;
		StartCoroutine (UpdateFriendListbox ());
		BQPlugin.ShowProgress (false);
	}

	private IEnumerator UpdateFriendListbox ()
	{
		if (bListing == true) {
			yield break;
		}

		bListing = true;

		BQUtil.RemoveAllChildren (goFriendList);
		foreach(KeyValuePair<string, FriendInfo> item in BQSingleton<BQDataManager>.Instance.friendList) {
			FriendInfo fi = item.Value;

			// A friend is shown when Online is on and the friend is online, when Active is on and
			// the friend is offline with last_login_ago at most 2592000, or whenever All is on.
			if ((tglOnline.isOn == true && item.Value.is_online == true) ||
			    (tglActive.isOn == true && item.Value.last_login_ago <= 2592000 && item.Value.is_online == false) ||
			    tglAll.isOn == true) {
				UIFriendListItem listItem = Instantiate (uiFriendListItem);
				listItem.transform.SetParent (goFriendList.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo (item.Value);
				// The coroutine yields only after creating an item, so friends that are filtered
				// out cost no frame.
				yield return null;
			}
		}

		if (goFriendList.transform.childCount == 0) {
			txtNoFriends.gameObject.SetActive (true);
		} else {
			txtNoFriends.gameObject.SetActive (false);
		}

		UpdateFriendCount ();

		bListing = false;
	}

	public void OnSearchBtn ()
	{
		// The minimum length is checked on the raw text, while matching uses the trimmed,
		// lower-cased text.
		if (ifSearch.text.Length >= UIFriendsPop.active.nSearchWordLength) {
			int nCount = 0;
			// Inactive items are included so that a new search can show items an earlier search
			// hid.
			UIFriendListItem[] uiFriendListItems = goFriendList.GetComponentsInChildren<UIFriendListItem> (true);
			if (uiFriendListItems != null && uiFriendListItems.Length > 0) {
				for( int i = 0; i < uiFriendListItems.Length; i++) {
					if (uiFriendListItems [i].GetNickname ().ToLower ().Contains (ifSearch.text.ToLower ().Trim ())) {
						uiFriendListItems [i].gameObject.SetActive (true);
						nCount++;
					} else {
						uiFriendListItems [i].gameObject.SetActive (false);
					}
				}
				// The result popup appears only when the list holds at least one item.
				UIBaseScene.active.ActiveMessagePop (string.Format (
					LanguageManager.Instance.GetTextValue ("FriendsPop.Search.Result"), 
					nCount));
			}
		} else {
			UIBaseScene.active.ActiveOneBtnMessagePop (string.Format (
				LanguageManager.Instance.GetTextValue ("FriendsPop.Search.Warning"),
				UIFriendsPop.active.nSearchWordLength));
		}
	}
}
