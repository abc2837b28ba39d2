/*
 * Shows one ticket product and handles its purchase with diamonds. SetInfo stores the
 * NormalShopInfo, picks the ticket sprite and optional tag, fills the amounts and price and fades
 * the item in; OnPurchaseBtn then opens the Facebook alert, a not-enough-diamonds prompt leading
 * to the diamond tab, or a confirmation that sends the buy request with the product id.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopTicketListItem : MonoBehaviour {
    NormalShopInfo	normalShopInfo = null;

    public Text txtTotalAmount;
    public Text txtOrgAmount;
    public Image imgTickets;
    public Image imgTag;

    public GameObject goBonus;
    public Text	txtBonus;
    public Text txtPurchaseBtn;

    public void SetInfo(NormalShopInfo nsi){
        normalShopInfo = nsi;

        imgTickets.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopTicketSprite(nsi.product_image_name);

        // 상점 태그
        if(nsi.status_type == 0) imgTag.gameObject.SetActive(false);
        else
        {
            imgTag.gameObject.SetActive(true);

            // Status types above 3 show the tag object but keep whatever sprite it already had.
            switch(nsi.status_type)
            {
            case 1:
                imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_new;
                break;

            case 2:
                imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_hot;
                break;

            case 3:
                imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_event;
                break;
            }
        }

        // 보너스율이 있는 경우
        if(!string.IsNullOrEmpty(nsi.bonus_rate))
        {
            goBonus.SetActive(true);
            txtOrgAmount.gameObject.SetActive(true);

            // Amounts carry no "$" prefix: 10 tickets with a bonus of 2 show "12", with "10" as
            // the original.
            txtTotalAmount.text = (nsi.product_amount + nsi.product_bonus).ToString("#,##0");
            txtOrgAmount.text = nsi.product_amount.ToString("#,##0");
            txtBonus.text = "+" + nsi.bonus_rate.ToString();
        }

        // 보너스 율이 없는 경우
        else
        {
            goBonus.SetActive(false);
            txtOrgAmount.gameObject.SetActive(false);

            txtTotalAmount.text = nsi.product_amount.ToString("#,##0");
        }
        
        txtPurchaseBtn.text = nsi.product_price.ToString("#,##0");

        // Alpha drops to 0 before the half-second fade to 1, so each new item fades in from
        // invisible.
        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1, 0.5f);
    }








    public void OnPurchaseBtn(){
        if(BQSingleton<BQDataManager>.Instance.IsJudgementday == true || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(normalShopInfo != null){
                // The diamond balance is compared with product_price, the value shown on the
                // button; 30 diamonds against a price of 30 reach the confirmation.
                if(BQSingleton<BQDataManager>.Instance.myUserInfo.diamond < normalShopInfo.product_price){
                    BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("InsuffDia");

                    UIBaseScene.active.ActiveTwoBtnMessagePop(
                        LanguageManager.Instance.GetTextValue("NotEnoughDiamond")
                        , NotEnoughDiamondPopupOKCallback
                    );
                }
                else{
                    // Line breaks in the total become spaces, keeping the amount on one line above
                    // the question.
                    UIBaseScene.active.ActiveTwoBtnMessagePop(
                        txtTotalAmount.text.Replace('\n', ' ') + "\n" + LanguageManager.Instance.GetTextValue("DoYouWantToBuy")
                        , DouYouWantToBuyPopupOKCallback
                    );
                }
            }
        }
        else
        {
            UIFacebookAlertPop.active.ActivePop();
        }
    }


    public void NotEnoughDiamondPopupOKCallback()
    {
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_DIAMOND);
    }

    public void DouYouWantToBuyPopupOKCallback()
    {
        UIBaseScene.active.SendToServer_ReqBuyShop(normalShopInfo.id);
    }
}
