using UnityEngine;

/// <summary>
/// Panel for inviting a friend to an empty seat at the table, opened from the empty seat.
/// </summary>
public class UIInvitePlayerPan : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnCloseBtn()
	{
		Hide();
	}
}
