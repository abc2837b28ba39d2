using UnityEngine;

/// <summary>
/// HUD of the game table: the chat box, the last-message panel, the invite-player panel and the
/// chat colours. BQTutorialHudView is its tutorial counterpart.
/// </summary>
public class UIHudView : UIBaseView
{
	public static UIHudView active;

	// Colours of chat lines, written as <color=#RRGGBBAA> tags, and of the "@nickname" whisper
	// target inside a line.
	public Color32 colorMyChat = BQGlobal.fntColorYellow2;
	public Color32 colorOtherChat = new Color32(255, 255, 255, 255);
	public Color32 colorWhisperTarget = BQGlobal.fntColorGreen1;

	public UIChatButtonPan uiChatButtonPan;
	public UIChatBox uiChatBox;
	public UIInvitePlayerPan uiInvitePlayerPan;

	void Awake()
	{
		active = this;
	}

	void Start()
	{
		// Show runs before Hide, so whatever Show sets up is done while the chat box still starts
		// hidden.
		uiChatBox.Show();
		uiChatBox.Hide();
	}
}
