using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for inviting a friend to an empty seat at the table, opened from the empty seat: one row
/// for each friend, whose button (enabled while the friend is online) sends the invitation.
/// </summary>
public class UIInvitePlayerPan : MonoBehaviour
{
	public GameObject goContents;

	private int nShownCount = -1;

	/// <summary>
	/// Opens on the friends known now and asks for the list again; the rows follow when it comes.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		nShownCount = -1;
		UIBaseScene.active.SendToServer_ReqFriendList();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnCloseBtn()
	{
		Hide();
	}

	void Update()
	{
		if (BQSingleton<BQDataManager>.Instance.friendList.Count != nShownCount)
			SetInfo();
	}

	void SetInfo()
	{
		BQUtil.RemoveAllChildren(goContents);
		nShownCount = BQSingleton<BQDataManager>.Instance.friendList.Count;

		foreach (FriendInfo friend in BQSingleton<BQDataManager>.Instance.friendList.Values)
		{
			string strAccount = friend.account;
			GameObject row = new GameObject(strAccount);
			row.transform.SetParent(goContents.transform, false);
			row.AddComponent<Text>().text = friend.nick;
			Button btn = row.AddComponent<Button>();
			btn.interactable = friend.is_online;
			btn.onClick.AddListener(() => OnInviteBtn(strAccount));
		}
	}

	/// <summary>
	/// A row's button: the friend is asked to this table.
	/// </summary>
	public void OnInviteBtn(string strAccount)
	{
		UIBaseScene.active.SendToServer_InviteRoom(strAccount);
		Hide();
	}
}
