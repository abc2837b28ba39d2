/*
 * Whisper target list. SetInfo rebuilds one item per user in the current game room, leaving out
 * this client. The back button returns the chat box to public chat.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIWhisperContents : MonoBehaviour
{
	public GameObject goContents;
	public UIWhisperUserListItem uiWhisperUserListItem;


	//--------------------------------------------------------------------------------------------------
	public void SetInfo ()
	{
		BQUtil.RemoveAllChildren (goContents);
		
		// With no current room, the list stays empty after clearing.
		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
		{
			List<UserInfo> userinfo_lt = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfoList ();
			if (userinfo_lt != null)
			{
				for (int i = 0; i < userinfo_lt.Count; i++) {
					// The local user is skipped, so no one can pick themselves as a whisper
					// target.
					if (userinfo_lt[i].IsItMe) {
						continue;
					}

					UIWhisperUserListItem uiTmpItem = Instantiate (uiWhisperUserListItem);
					uiTmpItem.transform.SetParent (goContents.transform, false);
					uiTmpItem.transform.localScale = Vector3.one;

					uiTmpItem.SetInfo(userinfo_lt[i].nickname);
				}
			}
		}
	}

	//--------------------------------------------------------------------------------------------------
	// 귓속말 대상자 선택화면 Return 버튼
	public void OnBackBtn ()
	{
		UIHudView.active.uiChatBox.ShowPublicChat();
	}
}
