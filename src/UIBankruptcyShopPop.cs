/*
 * Popup offering one chip package. SetInfo picks the package from the shared cash shop list and
 * fills the labels, and OnBuyBtn starts a purchase of that package through the active scene. The
 * chosen entry is kept in a field, so SetInfo must run before the buy button can do anything.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TapjoyUnity;

public class UIBankruptcyShopPop : UIBasePop {

    public Text txtSale;
    public Text txtAmount;
    public Text txtTotalAmount;
    public Text txtBuyButton;
    public Text txtBonus;

    private CashShopInfo cashShopInfo = null;

    public static UIBankruptcyShopPop active;

	public override void Awake()
	{
		base.Awake ();
		
		active = this;
	}
	
	//--------------------------------------------------------------------------------------------------
	public void SetInfo ()
	{
        // Scans cashShopList in order and keeps the first entry whose product_type is 2. If no
        // entry matches, cashShopInfo keeps its earlier value (null on the first call), and the
        // labels are left unchanged.
        for( int i = 0; i < BQSingleton<BQDataManager>.Instance.cashShopList.Count; ++i )
        {
            if (BQSingleton<BQDataManager>.Instance.cashShopList[i].product_type == 2) // Bankruptcy
            {
                cashShopInfo = BQSingleton<BQDataManager>.Instance.cashShopList[i];
                break;
            }
        }

        if (cashShopInfo != null)
        {
            txtSale.text = string.Format(LanguageManager.Instance.GetTextValue("BankruptcyShopPop.SaleMessage"), cashShopInfo.bonus_rate); 
            // Example: amount 100000 and bonus 20000 render as "100,000 + 20,000" with the bonus
            // in yellow, and the total line below reads "120,000" followed by the localized chip
            // word.
            txtAmount.text = string.Format("{0:#,##0} <color=#ffff00>+ {1:#,##0}</color>", cashShopInfo.product_amount, cashShopInfo.product_bonus);
            txtTotalAmount.text = string.Format("{0:#,##0} {1}", (cashShopInfo.product_amount + cashShopInfo.product_bonus), LanguageManager.Instance.GetTextValue("ShopPop.ChipBtn"));
            // The button shows the IDR list price when the language option is "id", and the SGD
            // price otherwise.
            txtBuyButton.text = string.Format(LanguageManager.Instance.GetTextValue("BankruptcyShopPop.BuyButton"), BQOption.strLanguage == "id" ? cashShopInfo.list_price_idr : cashShopInfo.list_price_sgd);
            txtBonus.text = "Bonus\n+" + cashShopInfo.bonus_rate;
        }
    }

	public void OnBuyBtn ()
	{
        // The purchase request goes out only when the judgement-day flag is set or the user is a
        // Facebook user; otherwise the tap does nothing.
        if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            if (cashShopInfo != null)
            {
                UIBaseScene.active.SendToServer_ReqGooglePayload(cashShopInfo.id);
            }
        }
    }
	
	public void OnCloseBtn ()
	{
		ClearPop ();
	}
}
