/*
 * Shows one diamond product. SetInfo stores the CashShopInfo, sets the sprite, the tag for status
 * types 1 to 3, the amounts with or without bonus and a price string, then fades the item in;
 * OnPurchaseBtn sends the payment-payload request for the stored id, or opens the Facebook alert
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopDiamondListItem : MonoBehaviour {
    CashShopInfo	cashShopInfo = null;

    public Text txtTotalAmount;
    public Text txtOrgAmount;
    public Image imgDiamonds;
    public Image imgTag;
    
    public GameObject goBonus;
    public Text	txtBonus;
    public Text txtPurchaseBtn;
    
    public void SetInfo(CashShopInfo csi){
        cashShopInfo = csi;

        imgDiamonds.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopDiamondSprite(csi.product_image_name);

        // 상점 태그
        if(csi.status_type == 0) imgTag.gameObject.SetActive(false);
        else
        {
            imgTag.gameObject.SetActive(true);
            
            switch(csi.status_type)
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
        if(!string.IsNullOrEmpty(csi.bonus_rate))
        {
            goBonus.SetActive(true);
            txtOrgAmount.gameObject.SetActive(true);

            // Unlike the chip item, amounts carry no "$" prefix: 100 plus a bonus of 10 shows
            // "110", with "100" as the original.
            txtTotalAmount.text = (csi.product_amount + csi.product_bonus).ToString("#,##0");
            txtOrgAmount.text = csi.product_amount.ToString("#,##0");
            txtBonus.text = "+" + csi.bonus_rate;
        }

        // 보너스 율이 없는 경우
        else
        {
            goBonus.SetActive(false);
            txtOrgAmount.gameObject.SetActive(false);

            txtTotalAmount.text = csi.product_amount.ToString("#,##0");
        }

        
        // The button shows a price string picked by the language option: list_price_idr when it is
        // "id", list_price_sgd for every other value.
        txtPurchaseBtn.text = ((BQOption.strLanguage == "id") ? csi.list_price_idr : csi.list_price_sgd);

        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1, 0.5f);
    }








    public void OnPurchaseBtn(){
        if(BQSingleton<BQDataManager>.Instance.IsJudgementday == true || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(cashShopInfo != null){
                // No balance check or confirmation comes first; the request carries only the
                // product id.
                UIBaseScene.active.SendToServer_ReqGooglePayload(cashShopInfo.id);
            }
        }
        else{
            UIFacebookAlertPop.active.ActivePop();
        }
    }
}
