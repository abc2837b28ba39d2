/*
 * Keeps txtTicket showing the user's ticket count, refreshed every 0.1 seconds while enabled, with
 * "0" when there is no user info; the button opens the shop popup and then selects its ticket tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITicketInfo : MonoBehaviour {
    public Text		txtTicket;

    void OnEnable()
    {
        InvokeRepeating("RefreshInfo", 0, 0.1f);
    }

    void OnDisable()
    {
        CancelInvoke("RefreshInfo");
    }


    void RefreshInfo()
    {
        if(BQSingleton<BQDataManager>.Instance.myUserInfo != null) txtTicket.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString("#,##0");
        else txtTicket.text = "0";
    }

    public void OnBtn(){
        UIShopPop.active.ActivePop();
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_TICKET);
    }
}
