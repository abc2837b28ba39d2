/*
 * Shows two chat preview lines, older above and newest below, plus buttons that open the chat
 * box's public chat or emoticon view. A poll started in Start disables the emoticon button while
 * the game mode reports the local player as a spectator. Each new message is adjusted, its
 * nickname is colored, and it is wrapped in a color tag for own or other chat.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatButtonPan : MonoBehaviour
{
    public Button btnChat;
    public Button btnEmoticon;
    public Text txtChat1;        // 상단
    public Text txtChat2;        // 하단

    void Start()
    {
        txtChat1.text = string.Empty;
        txtChat2.text = string.Empty;

        // Polls every 0.1 seconds starting at once, since nothing here reacts to spectator changes
        // directly.
        InvokeRepeating("UpdateEmoticonButtonStatus", 0.0f, 0.1f);
    }

    void UpdateEmoticonButtonStatus()
    {
        if (BQGameMode.active.IsOwnerSpectator() == true)
        {
            btnEmoticon.interactable = false;
        }
        else
        {
            btnEmoticon.interactable = true;
        }
    }

    public void OnChatBtn()
    {
        UIHudView.active.uiChatBox.ShowPublicChat();
    }

    public void OnEmoticonBtn()
    {
        UIHudView.active.uiChatBox.ShowEmoticon();
    }

    /// <summary>
    /// The upper line is filled first; after that each message goes to the lower line and the old
    /// lower text moves up, so messages A, B, C leave B above and C below.
    /// </summary>
    public void SetLastMessage(string strMsg, bool bMe)
    {
        if (string.IsNullOrEmpty(txtChat1.text) == true)
        {
            txtChat1.text = strMsg;
            BQUtil.AdjustLimitText(txtChat1);
            txtChat1.text = BQUtil.SetNicknameColor(txtChat1.text, UIHudView.active.colorWhisperTarget);

            if (bMe == true)
            {
                // Builds an RGBA hex tag from the integer channels, and X2 pads each one to two
                // digits, so channels 255, 128, 0, 255 give #FF8000FF.
                txtChat1.text = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                    UIHudView.active.colorMyChat.r.ToString("X2"),
                    UIHudView.active.colorMyChat.g.ToString("X2"),
                    UIHudView.active.colorMyChat.b.ToString("X2"),
                    UIHudView.active.colorMyChat.a.ToString("X2"),
                    txtChat1.text);
            }
            else
            {
                txtChat1.text = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                    UIHudView.active.colorOtherChat.r.ToString("X2"),
                    UIHudView.active.colorOtherChat.g.ToString("X2"),
                    UIHudView.active.colorOtherChat.b.ToString("X2"),
                    UIHudView.active.colorOtherChat.a.ToString("X2"),
                    txtChat1.text);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(txtChat2.text) == false)
            {
                // The moved text is already colored, so it is copied as is without wrapping it
                // again.
                txtChat1.text = txtChat2.text;
            }
            txtChat2.text = strMsg;
            // The text adjustment and nickname coloring run on the bare message before the outer
            // color tag is added around it.
            BQUtil.AdjustLimitText(txtChat2);
            txtChat2.text = BQUtil.SetNicknameColor(txtChat2.text, UIHudView.active.colorWhisperTarget);

            if (bMe == true)
            {
                txtChat2.text = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                    UIHudView.active.colorMyChat.r.ToString("X2"),
                    UIHudView.active.colorMyChat.g.ToString("X2"),
                    UIHudView.active.colorMyChat.b.ToString("X2"),
                    UIHudView.active.colorMyChat.a.ToString("X2"),
                    txtChat2.text);
            }
            else
            {
                txtChat2.text = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                    UIHudView.active.colorOtherChat.r.ToString("X2"),
                    UIHudView.active.colorOtherChat.g.ToString("X2"),
                    UIHudView.active.colorOtherChat.b.ToString("X2"),
                    UIHudView.active.colorOtherChat.a.ToString("X2"),
                    txtChat2.text);
            }
        }
    }
}
