/*
 * Shows one tier of the Facebook invite reward table: how many invites it needs, what it pays, and
 * whether it can be claimed or has already been claimed. SetInfo stores the tier and fills the
 * labels. UpdateReceiveStatus then compares the player's lifetime invite total and claimed rewards
 * in the data manager to pick the button state. The invite popup calls UpdateReceiveStatus on
 * every row to re-evaluate them in place, and OnGetBtn sends the claim for the tier's ind.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UIFriendRewardListItem : MonoBehaviour
{
    private Xl_facebook_invite.Data facebookInviteData = null;

    public Text txtInviteCount;         //. 필요 초대수
    public Text txtRewardCount;         //. 보상수
    public Image imgRewardIcon;         //. 보상아이콘
    public Button btnGet;               //. 보상 버튼
    public Image imgCheck;              //. 보상 완료 체크
    public Text txtGetBtn;              //. 보상버튼의 글자 (but 보상완료시에는 보이지 말아야함으로)
    public Image imgReceiveDone;        //. 보상 완료 표시

    public void SetInfo(Xl_facebook_invite.Data inviteData)
    {
        facebookInviteData = inviteData;

        // The button starts disabled and unchecked; UpdateReceiveStatus below sets the final
        // state.
        btnGet.interactable = false;
        imgCheck.gameObject.SetActive(false);

        if (inviteData != null)
        {
            // Formats the invite requirement with thousands separators, so 1500 shows as "Invite
            // +1,500".
            txtInviteCount.text = "Invite +" + inviteData.invite.ToString("#,##0");
            // Chip rewards go through the gold formatter. Other reward types print the plain
            // count, so 2000 shows as "2,000".
            if (inviteData.type == "chip")
            {
                txtRewardCount.text = BQUtil.ConvertGoldstring(inviteData.count, false);
            }
            else
            {
                txtRewardCount.text = inviteData.count.ToString("#,##0");
            }
            imgRewardIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetFriendRewardSprite(inviteData.product_image_name);
        }
        else
        {
            // Without tier data the row shows placeholders and no icon.
            txtInviteCount.text = "Invite +??";
            txtRewardCount.text = "??";
            imgRewardIcon.sprite = null;
        }

        UpdateReceiveStatus();

        BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
    }

    public void UpdateReceiveStatus()
    {
        if (facebookInviteData != null)
        {
            // A tier is reached once the lifetime invite total is at least its requirement. For
            // example, a total of 10 reaches a tier needing 10 but not one needing 15.
            if (BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total >= facebookInviteData.invite)
            {
                //. Reward 체크해서 보상수령했으면 UI State 체인지
                bool bReceiveDone = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.IsRewardGot(facebookInviteData.ind);
                // Sets the same three objects that the branch below sets again; only the branch
                // also sets the button.
                SetReceiveObjects(bReceiveDone);

                // A reached and claimed tier shows the done mark, the check and a disabled button.
                // A reached but unclaimed tier enables the button.
                if (bReceiveDone)
                {
                    imgReceiveDone.gameObject.SetActive(true);
                    imgCheck.gameObject.SetActive(true);
                    txtGetBtn.gameObject.SetActive(false);
                    btnGet.interactable = false;
                }
                else
                {
                    imgReceiveDone.gameObject.SetActive(false);
                    imgCheck.gameObject.SetActive(false);
                    txtGetBtn.gameObject.SetActive(true);
                    btnGet.interactable = true;
                }
            }
            else
            {
                // A tier not yet reached keeps its button text visible but disables the button.
                imgReceiveDone.gameObject.SetActive(false);
                imgCheck.gameObject.SetActive(false);
                txtGetBtn.gameObject.SetActive(true);
                btnGet.interactable = false;
            }
        }
        else
        {
            imgReceiveDone.gameObject.SetActive(false);
            imgCheck.gameObject.SetActive(false);
            txtGetBtn.gameObject.SetActive(true);
            btnGet.interactable = false;
        }
    }

    private void SetReceiveObjects(bool bReceiveDone)
    {
        imgReceiveDone.gameObject.SetActive(bReceiveDone);
        imgCheck.gameObject.SetActive(bReceiveDone);
        txtGetBtn.gameObject.SetActive(!bReceiveDone);
    }

    public void OnGetBtn()
    {
        if (facebookInviteData != null)
        {
            // Claims by the tier's ind, the same index that IsRewardGot checks.
            UIBaseScene.active.SendToServer_ReqClaimInviteReward(facebookInviteData.ind);
        }
    }

}
