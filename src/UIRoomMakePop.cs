/*
 * Room-creation popup: SetInfo shows the chip balance, restores the saved speed and seat toggles
 * from BQOption, rebuilds the buy-in list from the room types the balance allows and reselects the
 * saved type. Selection lives only in the list items and is read back by finding the first item
 * whose goSelected object is active. OnMakeRoomBtn writes the choices to BQOption, copies them to
 * the data manager's make-room fields and loads the Game scene.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class UIRoomMakePop : UIBasePop
{
    public static UIRoomMakePop active = null;

    public Text		txtMyChips;

    public ScrollRect	scrollRect;

    public GameObject	goBuyinListContents;
    public UIBuyinListItem	uiBuyinListItem;

    public Toggle	tglNormal;
    public Toggle	tglFast;
    public Toggle	tgl7Players;
    public Toggle	tgl5Players;

    public Text		txtNotAvailable;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }


    public void SetInfo(bool bQuickJoinFailed)
    {
        txtMyChips.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.myUserInfo.chip, true);

        // The "any" value shares the normal toggle; an unmatched string leaves the speed toggles
        // as they were.
        switch(BQOption.strRoomSpeed)
        {
        case "any":
        case "normal":
            tglNormal.isOn = true;
            break;
            
        case "fast":
            tglFast.isOn = true;
            break;
        }

        // A saved 0 shows the 7-player toggle just as 7 does; other unmatched values change
        // neither toggle.
        switch(BQOption.nRoomMaxPlayer)
        {
        case 5:
            tgl5Players.isOn = true;
            break;
            
        case 7:
        case 0:
            tgl7Players.isOn = true;
            break;
        }

        SetBuyinList();


        if(bQuickJoinFailed == true) txtNotAvailable.gameObject.SetActive(true);
        else txtNotAvailable.gameObject.SetActive(false);
    }


    private void SetBuyinList(){
        BQUtil.RemoveAllChildren(goBuyinListContents);

        // A type is listed only when the balance lies within its limits, and a max_chip of 0 means
        // no upper limit: at 50,000 chips, min 10,000 with max 0 is listed, while min 100,000 or
        // max 20,000 is skipped.
        for(int i=0; i<BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; i++){
            // remove not available room types
            if(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip > BQSingleton<BQDataManager>.Instance.myUserInfo.chip) continue;
            if(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip != 0 && BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip < BQSingleton<BQDataManager>.Instance.myUserInfo.chip) continue;

            UIBuyinListItem uiBuyinListItemNew = Instantiate(uiBuyinListItem);
            uiBuyinListItemNew.transform.SetParent(goBuyinListContents.transform, false);
            uiBuyinListItemNew.transform.localScale = Vector3.one;
            uiBuyinListItemNew.SetInfo(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i]);
        }

        SelectSavedBuyin();
    }

    private void SelectSavedBuyin()
    {
        UIBuyinListItem[]	arrUIBuyinListItem = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
        bool bSelected = false;

        if(arrUIBuyinListItem != null && arrUIBuyinListItem.Length > 0)
        {
            for(int i=0; i<arrUIBuyinListItem.Length; i++)
            {
                if(arrUIBuyinListItem[i].GetRoomTypeId() == BQOption.nRoomType)
                {
                    arrUIBuyinListItem[i].Select();
                    bSelected = true;

                    // The first item scrolls to 0 and any other to (i+1)/count, so the third of
                    // five items (i = 2) gives 0.6.
                    if(i == 0) scrollRect.horizontalNormalizedPosition = 0;
                    else scrollRect.horizontalNormalizedPosition = (float)(i+1)/(float)arrUIBuyinListItem.Length;
                }
                else
                {
                    arrUIBuyinListItem[i].Unselect();
                }
            }

            // If the saved type is not among the listed items, the last item is selected and the
            // list is scrolled fully right.
            if(!bSelected)
            {
                arrUIBuyinListItem[arrUIBuyinListItem.Length-1].Select();

                scrollRect.horizontalNormalizedPosition = 1;
            }
        }
    }


    void SelectLastBuyin()
    {
    }


    /// <summary>
    /// After this, GetSelectedRoomType and GetSelectedRoomBlind return 0 until an item is selected
    /// again.
    /// </summary>
    public void UnselectAllBuyinItem()
    {
        UIBuyinListItem[]	arrUIBuyinListItem = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();

        if(arrUIBuyinListItem != null && arrUIBuyinListItem.Length > 0)
        {
            for(int i=0; i<arrUIBuyinListItem.Length; i++)
            {
                arrUIBuyinListItem[i].Unselect();
            }
        }
    }





    /// <summary>
    /// The blind check uses the selected item. If nothing is selected, the blind is 0 and no room
    /// is made.
    /// </summary>
    public void OnMakeRoomBtn()
    {
        long nMyChip = BQSingleton<BQDataManager>.Instance.myUserInfo.chip;
        long nBlind = GetSelectedRoomBlind();

        // An equal balance is enough; 5,000 chips against a selected blind of 10,000 opens the
        // message and saves nothing.
        if (nBlind > 0 && nMyChip >= nBlind)
        {
            SaveSettings();

            BQSingleton<BQDataManager>.Instance.bMakeGameRoom = true;
            BQSingleton<BQDataManager>.Instance.nMakeGameRoomType = GetSelectedRoomType();
            // Only the normal toggle being on gives "normal" and only the 7-player toggle gives 7;
            // every other state becomes "fast" or 5.
            BQSingleton<BQDataManager>.Instance.strMakeGameRoomSpeed = (tglNormal.isOn == true) ? "normal" : "fast";
            BQSingleton<BQDataManager>.Instance.nMakeGameRoomMaxPlayer = (tgl7Players.isOn == true) ? 7 : 5;
            BQSingleton<BQDataManager>.Instance.curGameRoomInfo = null;

            BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop("Not enough chips", null, true);
        }
    }

    /// <summary>
    /// Returns the room type id of the first item with an active goSelected object, or 0;
    /// activeInHierarchy is also false while the list itself is inactive.
    /// </summary>
    private int GetSelectedRoomType()
    {
        int nSelectedRoomType = 0;
        UIBuyinListItem[]	arrUIBuyinListItem = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
        
        for(int i=0; i<arrUIBuyinListItem.Length; i++)
        {
            if(arrUIBuyinListItem[i].goSelected.activeInHierarchy == true)
            {
                nSelectedRoomType = arrUIBuyinListItem[i].GetRoomTypeId();
                break;
            }
        }

        return nSelectedRoomType;
    }

    private int GetSelectedRoomBlind()
    {
        int nSelectedRoomBlind = 0;
        UIBuyinListItem[]	arrUIBuyinListItem = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
        
        for(int i=0; i<arrUIBuyinListItem.Length; i++)
        {
            if(arrUIBuyinListItem[i].goSelected.activeInHierarchy == true)
            {
                nSelectedRoomBlind = arrUIBuyinListItem[i].GetRoomBlind();
                break;
            }
        }

        return nSelectedRoomBlind;
    }

    protected void SaveSettings()
    {
        // Each option changes only when one of its toggles is on, and each lobby refresh call
        // comes after its option is written.
        if(tglNormal.isOn == true) BQOption.strRoomSpeed = "normal";
        else if(tglFast.isOn == true) BQOption.strRoomSpeed = "fast";

        UIMainLobbyView.active.SetSavedSpeed();
        
		if(tgl7Players.isOn == true) BQOption.nRoomMaxPlayer = 7;
		else if(tgl5Players.isOn == true) BQOption.nRoomMaxPlayer = 5;
		
        // With nothing selected this stores 0, and SelectSavedBuyin then falls back to the last
        // item unless a listed type has id 0.
        BQOption.nRoomType = GetSelectedRoomType();
        UIMainLobbyView.active.SetSavedBuyin();
    }



    public void OnCloseBtn()
    {
        ClearPop();
    }
}
