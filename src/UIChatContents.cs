/*
 * Chat panel with two tabs, a quick message list and a chat log, switched by toggles that show one
 * panel and hide the other. Start fills the quick list with one item per numbered localization
 * key. Each logged message is colored and appended to the log, then the input field is cleared and
 * the raw text goes on to the button pan's preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatContents : MonoBehaviour
{
    public GameObject goQuickWordPan;
    public GameObject goChatLogPan;
    public Text txtChatLog;
    public GameObject goContents;
    public UIQuickWordListItem uiQuickWordListItem;

    public Toggle tglQuickWords;
    public Toggle tglChatLog;

    void Start()
    {
        txtChatLog.text = string.Empty;

        // 빠른 메시지 리스트
        for (int i = 1; i <= 19; i++)
        {
            // Keys run from QuickWords.01 to QuickWords.19, and the 00 format pads single digits,
            // so i = 7 gives QuickWords.07.
            string strLocalKey = "QuickWords." + i.ToString("00");
            UIQuickWordListItem newItem = Instantiate(uiQuickWordListItem);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            newItem.transform.SetParent(goContents.transform, false);
            newItem.transform.localScale = Vector3.one;
            newItem.SetInfo(strLocalKey);
        }

        // Selects the quick message tab at start, because the panels switch only through the
        // toggle handlers.
        tglQuickWords.isOn = true;
    }

    public void AddChatMsgToLog(string strChat, bool bMe)
    {
        string strAdjust = BQUtil.SetNicknameColor(strChat, UIHudView.active.colorWhisperTarget);
        if (bMe == true)
        {
            strAdjust = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                UIHudView.active.colorMyChat.r.ToString("X2"),
                UIHudView.active.colorMyChat.g.ToString("X2"),
                UIHudView.active.colorMyChat.b.ToString("X2"),
                UIHudView.active.colorMyChat.a.ToString("X2"),
                strAdjust);
        }
        else
        {
            strAdjust = string.Format("<color=#{0}{1}{2}{3}>{4}</color>",
                UIHudView.active.colorOtherChat.r.ToString("X2"),
                UIHudView.active.colorOtherChat.g.ToString("X2"),
                UIHudView.active.colorOtherChat.b.ToString("X2"),
                UIHudView.active.colorOtherChat.a.ToString("X2"),
                strAdjust);
        }
        // No separator is added here, so any line break must already be part of the incoming text.
        txtChatLog.text += strAdjust;

        UIHudView.active.uiChatBox.uiChatInputPan.ifChat.text = string.Empty;

        // The uncolored text is passed on, since the preview applies its own coloring.
        UIHudView.active.uiChatButtonPan.SetLastMessage(strChat, bMe);
    }

    private void ShowQuickWordPan()
    {
        goQuickWordPan.SetActive(true);
        goChatLogPan.SetActive(false);
    }

    private void ShowChatLogPan()
    {
        goQuickWordPan.SetActive(false);
        goChatLogPan.SetActive(true);
    }

    public void OnToggleQuickWordsChanged(bool bOn)
    {
        // Only the toggle turning on acts, so the other toggle's off event does not undo the
        // switch.
        if (bOn == true)
        {
            ShowQuickWordPan();
        }
    }

    public void OnToggleChatLogChanged(bool bOn)
    {
        if (bOn == true)
        {
            ShowChatLogPan();
        }
    }
}
