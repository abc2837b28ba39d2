/*
 * Shop popup with chip, diamond and ticket tabs. SetInfo sends a placement request, makes the
 * requested tab visible and refreshed, and sets the third-party payment button from the data
 * manager's flag. Each tab's Show method activates its list, starts its build and, while the
 * matching shop alert flag is set, tells the server that tab's alert was seen; the toggle handlers
 * show or hide the lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopPop : UIBasePop {
    public static UIShopPop active = null;

    public Toggle		tglChip;
    public Toggle		tglDiamond;
    public Toggle		tglTicket;

    public Button		btnThirdPartyPayment;

    public UIShopChipList		uiShopChipList;
    public UIShopDiamondList	uiShopDiamondList;
    public UIShopTicketList		uiShopTicketList;


    public override void Awake()
    {
        base.Awake();

        active = this;
    }
    
    
    public void SetInfo(BQGlobal.eShopTabType tabType)
    {
        // Sent on every SetInfo call, including the switch to the diamond tab from an item's
        // not-enough-diamonds prompt.
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterShop");

        switch(tabType)
        {
        // Setting isOn to the value it already has raises no change event, so an already-on tab is
        // refreshed by calling its Show method directly; otherwise turning the toggle on leaves
        // the refresh to its change handler.
        case BQGlobal.eShopTabType.STT_CHIP:
            if(tglChip.isOn == true) ShowChipList();
            else tglChip.isOn = true;
            break;
            
        case BQGlobal.eShopTabType.STT_DIAMOND:
            if(tglDiamond.isOn == true) ShowDiamondList();
            else tglDiamond.isOn = true;
            break;
            
        case BQGlobal.eShopTabType.STT_TICKET:
            if(tglTicket.isOn == true) ShowTicketList();
            else tglTicket.isOn = true;
            break;

        default:
            // Any other tab type refreshes whichever tab is on, checking chip first, or turns the
            // chip tab on when none is.
            if(tglChip.isOn == false && tglDiamond.isOn == false && tglTicket.isOn == false)
            {
                tglChip.isOn = true;
            }
            else if(tglChip.isOn ==true) ShowChipList();
            else if(tglDiamond.isOn == true) ShowDiamondList();
            else if(tglTicket.isOn == true) ShowTicketList();
            break;
        }


        
        // The button's visibility ends up equal to the data manager's third-party payment flag,
        // read once per SetInfo call.
        btnThirdPartyPayment.gameObject.SetActive(false);
        CheckThirdpartyPaymentCallback(BQSingleton<BQDataManager>.Instance.IsXimpayOn);
    }
    
    void CheckThirdpartyPaymentCallback(bool bOn)
    {
        btnThirdPartyPayment.gameObject.SetActive(bOn);
    }





    private void ShowChipList()
    {
        uiShopChipList.gameObject.SetActive(true);
        uiShopChipList.SetInfo();

        if(BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_chip_shop_alert == true){
            UIBaseScene.active.SendToServer_ReqShopAlertChecked("chip");
        }
    }

    /// <summary>
    /// Turning the toggle off only hides the list; the list's OnDisable then removes its items.
    /// </summary>
    public void OnChipValueChanged(bool bOn)
    {
        if(bOn) ShowChipList();
        else uiShopChipList.gameObject.SetActive(false);
    }
    
    
    
    
    
    
    private void ShowDiamondList()
    {
        uiShopDiamondList.gameObject.SetActive(true);
        uiShopDiamondList.SetInfo();

        if(BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_dia_shop_alert == true){
            UIBaseScene.active.SendToServer_ReqShopAlertChecked("diamond");
        }
    }
    
    public void OnDiamondValueChanged(bool bOn)
    {
        if(bOn) ShowDiamondList();
        else uiShopDiamondList.gameObject.SetActive(false);
    }
    
    
    
    
    
    
    
    private void ShowTicketList()
    {
        uiShopTicketList.gameObject.SetActive(true);
        uiShopTicketList.SetInfo();
        
        if(BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_ticket_shop_alert == true){
            UIBaseScene.active.SendToServer_ReqShopAlertChecked("ticket");
        }
    }
    
    public void OnTicketValueChanged(bool bOn)
    {
        if(bOn) ShowTicketList();
        else uiShopTicketList.gameObject.SetActive(false);
    }
    
    




    public void OnThirdPartyPaymentBtn()
    {
        UIMainLobbyView.active.ReqestThirdPartyDeviceToken();
    }
    
    
    
    
    
    
    
    
    
    
    public void OnCloseBtn()
    {
        ClearPop();
    }
}
