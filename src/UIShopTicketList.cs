/*
 * Builds the ticket shop list from normalShopTicketList, adding one instantiated copy of the item
 * template under goSellList per frame. bListing makes a second build exit while one runs;
 * OnDisable resets it and removes the items, since deactivation stops the coroutine and would
 * otherwise leave the flag set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopTicketList : MonoBehaviour {
    public GameObject	goSellList;
    public UIShopTicketListItem	uiShopTicketListItem;
    
    bool bListing = false;

    void OnDisable(){
        bListing = false;
        BQUtil.RemoveAllChildren(goSellList);
    }




    public void SetInfo(){
        StartCoroutine(_SetInfo());
    }

    IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true);
        yield return null;

        StartCoroutine(UpdateSellListbox());

        // Runs right after the build starts, not when it ends, because the build is its own
        // coroutine.
        BQPlugin.ShowProgress(false);
    }


    IEnumerator UpdateSellListbox(){

        if(bListing == true) yield break;

        bListing = true;
        BQUtil.RemoveAllChildren(goSellList);

        for(int i=0; i<BQSingleton<BQDataManager>.Instance.normalShopTicketList.Count; i++){
            UIShopTicketListItem uiShopTicketListItemNew = Instantiate(uiShopTicketListItem);
            uiShopTicketListItemNew.transform.SetParent(goSellList.transform, false);
            uiShopTicketListItemNew.transform.localScale = Vector3.one;
            uiShopTicketListItemNew.SetInfo(BQSingleton<BQDataManager>.Instance.normalShopTicketList[i]);

            yield return null;
        }

        bListing = false;
    }
}
