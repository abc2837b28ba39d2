/*
 * Shows one chip product and handles its purchase. SetInfo stores the NormalShopInfo, picks the
 * chip sprite and optional tag, fills the amount and price texts and fades the item in.
 * OnPurchaseBtn uses the stored info to open the Facebook alert, a not-enough-diamonds prompt or a
 * purchase confirmation, whose callbacks open the diamond tab or send the buy request by id.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopChipListItem : MonoBehaviour {
    NormalShopInfo	normalShopInfo = null;

    public Text txtTotalAmount;
    public Text txtOrgAmount;
    public Image imgChips;
    public Image imgTag;

    public GameObject goBonus;
    public Text	txtBonus;
    public Text txtPurchaseBtn;

    public void SetInfo(NormalShopInfo nsi){
        normalShopInfo = nsi;

        imgChips.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopChipSprite(nsi.product_image_name);

        // 상점 태그
        if(nsi.status_type == 0) imgTag.gameObject.SetActive(false);
        else
        {
            imgTag.gameObject.SetActive(true);

            // Status types above 3 still show the tag object but leave its sprite as it was.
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

            // With a product_amount of 100,000 and a product_bonus of 20,000, the total reads
            // "$120,000" and the original "$100,000".
            txtTotalAmount.text = "$" + (nsi.product_amount + nsi.product_bonus).ToString("#,##0");
            txtOrgAmount.text = "$" + nsi.product_amount.ToString("#,##0");
            txtBonus.text = "+" + nsi.bonus_rate.ToString();
        }

        // 보너스 율이 없는 경우
        else
        {
            goBonus.SetActive(false);
            txtOrgAmount.gameObject.SetActive(false);

            txtTotalAmount.text = "$" + nsi.product_amount.ToString("#,##0");
        }

        // The price has no "$" prefix; OnPurchaseBtn compares this same product_price with the
        // diamond balance.
        txtPurchaseBtn.text = nsi.product_price.ToString("#,##0");

        // Alpha is set to 0 first so the half-second cross-fade to 1 always starts from invisible.
        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1, 0.5f);
    }








    public void OnPurchaseBtn(){
        // Purchases go ahead only when IsJudgementday is set or the user is a Facebook user;
        // otherwise the Facebook alert popup opens.
        if(BQSingleton<BQDataManager>.Instance.IsJudgementday == true || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(normalShopInfo != null){
                // A balance equal to the price is enough: 50 diamonds against a price of 50 reach
                // the confirmation.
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
