/*
 * Shows one message row from a BoxContentInfo and keeps that record for matching by depo_id.
 * SetInfo writes a rich-text caption and the age text, shows one of two read-state buttons, and
 * fades the row in. OnReadBtn sends a read request only while the row still shows as unread, then
 * opens UIBoxMessagePop with the record. OnDeleteBtn sends a claim request for the record. The
 * list then calls PlayDeleteAni, and the animation's end event destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxMessageListItem : MonoBehaviour
{
    // data
    private BoxContentInfo boxContentInfo;

    // share
    public Text txtContents;
    public Text txtSendAgo;

    // btn
    public Button btnRead_NotYet;
    public Button btnRead_Done;

    // delete ani
    public Animator animDelete;
    
    public void SetInfo(BoxContentInfo bci)
    {
        // data
        boxContentInfo = bci;

        // Rich text: the sender name and the quoted title are bold white, with the localized
        // sent-you-message phrase between them.
        txtContents.text = string.Format("<color=#FFFFFFFF><b>{0}</b></color> {1} <color=#FFFFFFFF><b>\"{2}\"</b></color>", bci.sender_name, LanguageManager.Instance.GetTextValue("BoxMessageListItem.SentYouMessage"), bci.title);

        txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);

        // The read state is shown only by which of the two buttons is active, and OnReadBtn reads
        // it back from there.
        if (bci.read_check)
        {
            btnRead_NotYet.gameObject.SetActive(false);
            btnRead_Done.gameObject.SetActive(true);
        }
        else
        {
            btnRead_NotYet.gameObject.SetActive(true);
            btnRead_Done.gameObject.SetActive(false);
        }

        // 생성될 때 알파값 0으로 세팅 후 0.5초 동안 애니메이션으로 알파값 1로
        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1f, 0.5f);
    }

    public BoxContentInfo GetBoxContentInfo()
    {
        return boxContentInfo;
    }

    public void OnReadBtn()
    {
        if (boxContentInfo != null)
        {
            // A row that already shows as read sends no request. The popup opens in both cases.
            if (btnRead_NotYet.gameObject.activeInHierarchy)
            {
                UIBaseScene.active.SendToServer_ReqSetReadCheck(boxContentInfo.depo_id);
            }

            // The popup is activated before SetInfo fills its fields.
            UIBoxMessagePop.active.ActivePop();
            UIBoxMessagePop.active.SetInfo(boxContentInfo);
        }
    }

    public void OnDeleteBtn()
    {
        if (boxContentInfo != null)
        {
            // Deleting a message uses the same claim request by depo_id that gift rows use.
            UIBaseScene.active.SendToServer_ReqClaimDepo(boxContentInfo.depo_id);
        }
    }

    public void PlayDeleteAni()
    {
        // 2. 깜박이는 이미지를 삭제하고 사라지는 애니메이터 사용
        animDelete.enabled = true;
    }

    // call by delete ani
    public void OnDeleteAniFinished()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Also sets read_check on the kept record, so a later SetInfo with that same record shows it
    /// as read.
    /// </summary>
    public void SetReadCheck()
    {
        btnRead_NotYet.gameObject.SetActive(false);
        btnRead_Done.gameObject.SetActive(true);

        if (boxContentInfo != null)
        {
            boxContentInfo.read_check = true;
        }
    }
}
