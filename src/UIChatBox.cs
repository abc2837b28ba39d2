/*
 * Drives a chat box that switches between public chat, whisper and emoticon views by activating
 * its own GameObject and then toggling four child panels, so each view shows exactly one content
 * panel.
 */
using UnityEngine;

public class UIChatBox : MonoBehaviour
{
	public UIChatInputPan uiChatInputPan;
	public UIChatContents uiChatContents;
	public UIWhisperContents uiWhisperContents;
	public UIEmoticonContents uiEmoticonContents;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowPublicChat()
	{
		Show();
		uiChatInputPan.gameObject.SetActive(true);
		uiChatContents.gameObject.SetActive(true);
		uiWhisperContents.gameObject.SetActive(false);
		uiEmoticonContents.gameObject.SetActive(false);
	}

	public void ShowPrivateChat()
	{
		Show();
		uiChatInputPan.gameObject.SetActive(true);
		uiChatContents.gameObject.SetActive(false);
		uiWhisperContents.gameObject.SetActive(true);
		// Refreshes the whisper panel only after it has been activated.
		uiWhisperContents.SetInfo();
		uiEmoticonContents.gameObject.SetActive(false);
	}

	public void ShowEmoticon()
	{
		Show();
		// Emoticon mode hides the input pane, unlike both chat modes.
		uiChatInputPan.gameObject.SetActive(false);
		uiChatContents.gameObject.SetActive(false);
		uiWhisperContents.gameObject.SetActive(false);
		uiEmoticonContents.gameObject.SetActive(true);
	}

	public void OnCloseBtn()
	{
		Hide ();
	}
}
