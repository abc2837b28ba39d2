/*
 * Shows one emoticon sprite, and a click hides the chat box and sends that emoticon to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEmoticonListItem : MonoBehaviour
{
    public Image imgIcon;

    public void SetInfo(Sprite sp)
    {
        imgIcon.sprite = sp;
    }

    public void OnBtn()
    {
        UIHudView.active.uiChatBox.Hide();

        if (imgIcon != null && imgIcon.sprite != null)
        {
            Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
            // Cuts the name at its last underscore, so a sprite named smile_01 sends smile; with
            // no underscore LastIndexOf returns -1 and Remove throws.
            sfso.PutUtfString("emo_string", imgIcon.sprite.name.Remove(imgIcon.sprite.name.LastIndexOf('_')));

            BQSingleton<BQNetManager>.Instance.smartFox.Send(new Sfs2X.Requests.ExtensionRequest("emoticon", sfso));
        }
        
    }
}
