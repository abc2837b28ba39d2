/*
 * Shows the player's chips through the gold formatter, polling the data manager every 0.1 seconds
 * while enabled and showing 0 until user info exists. Its button opens the shop on the chip tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoldInfo : MonoBehaviour
{
    public Text txtGold;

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
            txtGold.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.myUserInfo.chip, true);
        }
        else
        {
            txtGold.text = "0";
        }
    }

    public void OnBtn()
    {
        UIShopPop.active.ActivePop();
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_CHIP);
    }

}
