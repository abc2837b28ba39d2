/*
 * Fills the recommendation list from one of two sources chosen by toggles. One is the locally held
 * recently-played list. The other is the player's Facebook friends, fetched from the Graph API in
 * pages of up to nMaxLimit and leaving out anyone already in the friend list. Both sources build
 * one item per frame into the same container, with bListing blocking a second build, and turning a
 * toggle off stops the builds and clears the container. Scrolling to the bottom requests the next
 * Graph page through the stored paging URL, while bFetching blocks a second request. Search hides
 * items whose nickname lacks the typed text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SFSLitJson;
using SmartLocalization;

public class UIFriendRecommendList : MonoBehaviour {
	public GameObject goFriendRecommendList;
	public UIFriendRecommendListItem uiFriendRecommendListItem;
	public Toggle tglRecently;
	public Toggle tglFacebook;
	public Text txtFacebookCount;
	public Text txtRecentCount;
	/// <summary>
	/// The first request uses the friends edge with a limit query; later pages use the absolute
	/// next URL from each response as it stands.
	/// </summary>
	private string strFirstUrl = "/me/friends";
	private string strNextUrl = string.Empty;
	private int nMaxLimit = 100;
	/// <summary>
	/// True from sending a Graph request until its callback runs, so scrolling cannot start another
	/// request meanwhile.
	/// </summary>
	private bool bFetching = false;

	public InputField ifSearch;
	private bool bListing = false;

	public void SetInfo ()
	{
		// Non-Facebook players get no list, but both counts are still reset to 0.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser () == true) {
			if (tglRecently.isOn == true) {
				StartCoroutine (UpdateRecentlyListbox ());
			} else if (tglFacebook.isOn == true) {
				GetPlayingFBFriendListFirstPage ();
			} else {
				// With neither source selected, setting Recently on raises its change event
				// instead of building here.
				tglRecently.isOn = true;
			}
		}
		// The counts read 0 until a build finishes and sets the real number.
		SetFacebookCount (0);
		SetRecentlyCount (0);
	}

	private void OnDisable ()
	{
		bListing = false;
		BQUtil.RemoveAllChildren (goFriendRecommendList);
	}

	public void OnRecentlyValueChanged (bool bOn)
	{
		if (bOn == true) {
			StartCoroutine (UpdateRecentlyListbox ());
		} else {
			// Turning a source off stops any build in progress, so its flag is reset here so that
			// the other source's build can start.
			StopAllCoroutines ();
			bListing = false;
			BQUtil.RemoveAllChildren (goFriendRecommendList);
		}
	}

	public void OnFacebookValueChanged (bool bOn)
	{
		if (bOn == true) {
			GetPlayingFBFriendListFirstPage ();
		} else {
			StopAllCoroutines ();
			bListing = false;
			BQUtil.RemoveAllChildren (goFriendRecommendList);
		}
	}

	private void GetPlayingFBFriendListFirstPage ()
	{
		BQPlugin.ShowProgress (true);
		BQUtil.RemoveAllChildren (goFriendRecommendList);
		bFetching = true;
		FB.API (
			strFirstUrl + "?limit=" + nMaxLimit.ToString (), 
			HttpMethod.GET, 
			PlayingFBFriendsCallback
		);
	}

	private void GetPlayingFBFriendListNextPage ()
	{
		// An empty URL means the last response had no next page, so further scrolling does
		// nothing.
		if (string.IsNullOrEmpty (strNextUrl)) {
			return;
		}

		BQPlugin.ShowProgress (true);
		bFetching = true;
		FB.API (
			strNextUrl,
			HttpMethod.GET,
			PlayingFBFriendsCallback
		);
	}

	private void PlayingFBFriendsCallback (IGraphResult result)
	{
		BQUtil.DebugLog (result.RawResult);
		bFetching = false;
		// Any error leaves responseObject null, so nothing is listed or paged, but the progress
		// indicator still closes below.
		JsonData responseObject = string.IsNullOrEmpty (result.Error) ? JsonMapper.ToObject (result.RawResult) : null;
		if (responseObject != null) {
			int nInvitableFriendCount = 0;
			if (responseObject.Keys.Contains ("data")) {
				List<FBUser> playingFBFriendList = new List<FBUser> ();
				JsonData data = responseObject ["data"];
				nInvitableFriendCount = data.Count;
				System.DateTime curTime = System.DateTime.Now;
				for (int i = 0; i < data.Count; i++) {
					string userId = string.Empty;
					string userName = string.Empty;

					JsonData element = data [i];
					if (element.Keys.Contains ("id")) {
						userId = element ["id"].ToString ();
					}
					if (element.Keys.Contains ("name")) {
						userName = element ["name"].ToString ();
					}
					if (!string.IsNullOrEmpty (userId) && !string.IsNullOrEmpty (userName)) {
						// 이미 친구상태인 경우는 제외하고 넣는다
						if (BQSingleton<BQDataManager>.Instance.friendList.ContainsKey (userId) == false) {
							playingFBFriendList.Add (new FBUser (userId, userName));
						}
					}
				}
				// Each page replaces the list instead of adding to it, because
				// UpdateFacebookListbox clears the container first. If a build is still running,
				// this page is not shown.
				StartCoroutine (UpdateFacebookListbox (playingFBFriendList));
			}
			// A response without paging keeps the earlier next URL. A paging object without next
			// clears it, which ends further paging.
			if (responseObject.Keys.Contains ("paging")) {
				JsonData paging = responseObject ["paging"];
				if (paging.Keys.Contains ("next")) {
					strNextUrl = paging ["next"].ToString ();
				} else {
					strNextUrl = string.Empty;
				}
			}
		}

		BQPlugin.ShowProgress (false);
	}

	private IEnumerator UpdateFacebookListbox (List<FBUser> playingFBFriendList)
	{
		if (bListing == true) {
			yield break;
		}

		bListing = true;

		BQUtil.RemoveAllChildren (goFriendRecommendList);
		for (int i = 0; i < playingFBFriendList.Count; i++) {
			UIFriendRecommendListItem listItem = Instantiate (uiFriendRecommendListItem);
			listItem.transform.SetParent (goFriendRecommendList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo (playingFBFriendList [i]);
			yield return null;
		}

		bListing = false;
		// The count shown is the number of items from the latest page only.
		SetFacebookCount (goFriendRecommendList.transform.childCount);
	}

	private IEnumerator UpdateRecentlyListbox ()
	{
		if (bListing == true) {
			yield break;
		}

		bListing = true;

		// Both builds clear the shared container first, so it only ever holds one source's items.
		BQUtil.RemoveAllChildren (goFriendRecommendList);
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRecentlyList.Count; i++) {
			UIFriendRecommendListItem listItem = Instantiate (uiFriendRecommendListItem);
			listItem.transform.SetParent (goFriendRecommendList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo (BQSingleton<BQDataManager>.Instance.friendRecentlyList [i]);
			yield return null;
		}

		SetRecentlyCount (goFriendRecommendList.transform.childCount);
		bListing = false;
	}

	/// <summary>
	/// Scroll value 0 is the bottom of a vertical list; this triggers loading the next page unless
	/// a request is pending or a list is still being built.
	/// </summary>
	public void OnRecommendListScrollbarValueChanged (float fVal)
	{
		if (bFetching == false && bListing == false) {
			if (fVal == 0) {
				GetPlayingFBFriendListNextPage ();
			}
		}
	}

	private void SetRecentlyCount (int nCount)
	{
		txtRecentCount.text = string.Format (
			LanguageManager.Instance.GetTextValue ("FriendsPop.RecentlyPlayed"), nCount);
	}

	private void SetFacebookCount (int nCount)
	{
		txtFacebookCount.text = string.Format ("Facebook ({0})", nCount);
	}

	public void OnSearchBtn ()
	{
		if (ifSearch.text.Length >= UIFriendsPop.active.nSearchWordLength) {
			int nCount = 0;
			UIFriendRecommendListItem[] uiFriendRecommendListItems = goFriendRecommendList.GetComponentsInChildren<UIFriendRecommendListItem> (true);
			if (uiFriendRecommendListItems != null && uiFriendRecommendListItems.Length > 0) {
				for( int i = 0; i < uiFriendRecommendListItems.Length; i++) {
					if (uiFriendRecommendListItems [i].GetNickname ().ToLower ().Contains (ifSearch.text.ToLower ().Trim ())) {
						uiFriendRecommendListItems [i].gameObject.SetActive (true);
						nCount++;
					} else {
						uiFriendRecommendListItems [i].gameObject.SetActive (false);
					}
				}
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
