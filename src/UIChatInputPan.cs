/*
 * Chat input bar whose text field is disabled in Awake, with a click opening a native edit box
 * instead. Text from the send button or the native callback is sent as a public message only when
 * it is not empty, and the chat box is hidden first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatInputPan : MonoBehaviour
{
    public InputField ifChat;

    void Awake()
    {
        ifChat.enabled = false;
    }

    public void OnWhisperBtn()
    {
        UIHudView.active.uiChatBox.ShowPrivateChat();
    }

    public void SetMessageToInputField(string strMsg)
    {
        ifChat.text = strMsg;
    }

    public void OnInputFieldClick()
    {
        BQPlugin.ShowEditText(string.Empty);
    }

    public void OnSendBtn()
    {
        if (string.IsNullOrEmpty(ifChat.text) == false)
        {
            SendChatMessage(ifChat.text);
        }
    }

    public void OnNativeSendBtn(string str)
    {
        if (string.IsNullOrEmpty(str) == false)
        {
            SendChatMessage(str);
        }
    }

    private void SendChatMessage(string str)
    {
        UIHudView.active.uiChatBox.Hide();
        UIBaseScene.active.SendToServer_PublicMessage(str);
    }
}
