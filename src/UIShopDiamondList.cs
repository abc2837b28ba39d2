/*
 * Builds the diamond shop list from cashShopList, one item per frame, instantiating the item
 * template under goSellList for each entry with product_type 1. bListing makes a second build exit
 * while one runs, and OnDisable resets it along with the items because deactivation stops the
 * running coroutine; the progress indicator is hidden as soon as the build has started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopDiamondList : MonoBehaviour {
    public GameObject	goSellList;
    public UIShopDiamondListItem	uiShopDiamondListItem;
    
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

        BQPlugin.ShowProgress(false);
    }


    IEnumerator UpdateSellListbox(){

        if(bListing == true) yield break;

        bListing = true;
        BQUtil.RemoveAllChildren(goSellList);

        for(int i=0; i<BQSingleton<BQDataManager>.Instance.cashShopList.Count; i++){
            // Skipped entries do not yield, so only listed items cost a frame.
            if(BQSingleton<BQDataManager>.Instance.cashShopList[i].product_type != 1) continue;

            UIShopDiamondListItem uiShopDiamondListItemNew = Instantiate(uiShopDiamondListItem);
            uiShopDiamondListItemNew.transform.SetParent(goSellList.transform, false);
            uiShopDiamondListItemNew.transform.localScale = Vector3.one;
            uiShopDiamondListItemNew.SetInfo(BQSingleton<BQDataManager>.Instance.cashShopList[i]);

            yield return null;
        }

        bListing = false;
    }
}
