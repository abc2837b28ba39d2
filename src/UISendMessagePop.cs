/*
 * Mail composer popup that shows the recipient and sends a title and body to the stored friend
 * through UIBaseScene, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISendMessagePop : UIBasePop {

	private FriendInfo friendInfo;
	public Text txtReceiver;
	public InputField ifTitle;
	public InputField ifBody;

	public void SetInfo(FriendInfo frInfo)
	{
		friendInfo = frInfo;
		if(frInfo != null)
		{
			txtReceiver.text = frInfo.nick + "(" + frInfo.account + ")";
		}
		else
		{
			txtReceiver.text = "??(??)";
		}
	}

	public void OnSendBtn()
	{
		// If the recipient is missing or either field is empty, nothing is sent and the popup
		// stays open.
		if(friendInfo != null && !string.IsNullOrEmpty(ifTitle.text) && !string.IsNullOrEmpty(ifBody.text))
		{
			UIBaseScene.active.SendToServer_ReqSendMailByFriendId(friendInfo.friend_id, ifTitle.text, ifBody.text);
			ClearPop();
		}
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}

	public override void ClearPop ()
	{
		base.ClearPop ();
		// Closing also scales the popup down after the base cleanup.
		ScaleDown();
	}
}
