/*
 * Shows the player's diamond count, polling the data manager every 0.1 seconds while enabled and
 * showing 0 until user info exists. Its button opens the shop on the diamond tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGemInfo : MonoBehaviour
{
    public Text txtGem;

    void OnEnable()
    {
        // The first call runs immediately, so the label is current on the first frame; OnDisable
        // stops the polling.
        InvokeRepeating("RefreshInfo", 0.0f, 0.1f);
    }

    void OnDisable()
    {
        CancelInvoke("RefreshInfo");
    }

    void RefreshInfo()
    {
        if (BQSingleton<BQDataManager>.Instance.myUserInfo != null)
        {
            txtGem.text = BQSingleton<BQDataManager>.Instance.myUserInfo.diamond.ToString("#,##0");
        }
        else
        {
            txtGem.text = "0";
        }
    }

    public void OnBtn()
    {
        UIShopPop.active.ActivePop();
        // Opens the popup first, then selects the diamond tab on it.
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_DIAMOND);
    }

}
