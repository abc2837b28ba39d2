/*
 * Runs the item tab of the box popup. SetInfo rebuilds one UIBoxItemListItem under goItemList per
 * entry of myItemList, one row per frame, and the bListing flag blocks overlapping rebuilds.
 * Disabling the list clears its rows and resets the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBoxItemList : MonoBehaviour
{
    public GameObject goItemList;
    public UIBoxItemListItem uiBoxItemListItem;

    bool bListing = false;

    void OnDisable()
    {
        // Deactivation stops the rebuild coroutine before it clears the flag, so the flag is reset
        // here.
        bListing = false;
        BQUtil.RemoveAllChildren(goItemList);
    }

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true);
        yield return null;
        StartCoroutine(UpdateItemListbox());
        BQPlugin.ShowProgress(false);
    }

    IEnumerator UpdateItemListbox()
    {
        // A request made while a rebuild is running is dropped.
        if (bListing)
            yield break;

        bListing = true;

        BQUtil.RemoveAllChildren(goItemList);
        // Only the list's Count is used. No entry is passed to the rows.
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.myItemList.Count; i++)
        {
            UIBoxItemListItem listItem = Instantiate(uiBoxItemListItem);
            listItem.transform.SetParent(goItemList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo();

            // Adds one row per frame, so n items take n frames.
            yield return null;
        }

        bListing = false;
    }

    public void DeleteListItem(long nDepoId)
    {
    }
}
