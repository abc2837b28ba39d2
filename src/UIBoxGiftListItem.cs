/*
 * Shows one gift row built from a BoxContentInfo and keeps that record, so the list can match the
 * row by depo_id and the row can claim it. SetInfo chooses the caption by title_type, formats the
 * amount, sets the age text and picks the icon by content_type, then fades the row in. OnGetBtn
 * sends the claim request. PlayDeleteAni hands a copy of the icon to UIBoxPop to fly to the top
 * bar and enables the delete animator, whose end event destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxGiftListItem : MonoBehaviour
{
    // data
    private BoxContentInfo boxContentInfo;
    
    // share
    public Text txtContents;
    public Text txtSendAgo;
    public Text txtAmount;
    public Image imgIcon;

    // cash
    public Animator animDelete;

    public void SetInfo(BoxContentInfo bci)
    {
        // data
        boxContentInfo = bci;

        // A custom title is shown as given. A system title is localized, and any other title_type
        // shows a placeholder.
        if (bci.title_type == "custom")
        {
            txtContents.text = bci.title;
        }
        else if (bci.title_type == "system")
        {
            // A positive sender_id puts sender_name into the localized sent-you-gifts text.
            // Otherwise title itself is used as the localization key.
            if (bci.sender_id > 0)
            {
                txtContents.text = string.Format(LanguageManager.Instance.GetTextValue("BoxGiftListItem.SentYouGifts"), bci.sender_name);
            }
            else
            {
                // 25만 칩 <SM 아이템 타이틀 키로 조회>
                txtContents.text = LanguageManager.Instance.GetTextValue(bci.title);
            }
        }
        else
        {
            txtContents.text = "??";
        }

        // The format "#,##0" groups thousands and shows no decimals, so 250000 displays as
        // 250,000.
        txtAmount.text = bci.content_count.ToString("#,##0");

        txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);

        // Any content_type other than these three leaves the icon sprite as it was.
        switch (bci.content_type)
        {
            case "chip":
                imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.chip_icon;
                break;
            case "diamond":
                imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.diamond_icon;
                break;
            case "ticket":
                imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.ticket_icon;
                break;
        }

        // 생성될 때 알파값 0으로 세팅 후 0.5초 동안 애니메이션으로 알파값 1로
        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1f, 0.5f);
    }

    public BoxContentInfo GetBoxContentInfo()
    {
        return boxContentInfo;
    }

    public void OnGetBtn()
    {
        if (boxContentInfo != null)
        {
            UIBaseScene.active.SendToServer_ReqClaimDepo(boxContentInfo.depo_id);
        }
    }

    public void PlayDeleteAni()
    {
        // 아이템 삭제 애니메이션
        // 1. 클론 이미지 생성
        Image imgClone = Instantiate(imgIcon, imgIcon.transform.position, imgIcon.transform.rotation);
        UIBoxPop.active.MoveIcon(imgClone);

        // 2. 깜박이는 이미지를 삭제하고 사라지는 애니메이터 사용
        animDelete.enabled = true;
    }

    // calld by delete ani
    public void OnDeleteAniFinished()
    {
        // Runs as the animation event at the end of the delete animation, which removes the row
        // and lets the empty-label check see the lower child count.
        Destroy(this.gameObject);
    }
}
