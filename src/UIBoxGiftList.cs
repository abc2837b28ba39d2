/*
 * Runs the gift tab of the box popup. SetInfo starts a coroutine that rebuilds one
 * UIBoxGiftListItem under goGiftList for each entry of the data manager's myGiftList, adding one
 * row per frame. While the list is enabled, a repeating check shows txtNoGift whenever goGiftList
 * has no children. Disabling the list clears its rows and the listing flag. DeleteListItem starts
 * the delete animation of every row with a matching depo_id, and OnGetAllBtn asks the scene to
 * claim all gifts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxGiftList : MonoBehaviour
{
    public GameObject goGiftList;
    public UIBoxGiftListItem uiBoxGiftListItem;
    public Text txtNoGift;

    /// <summary>
    /// Blocks a second rebuild from running alongside the first one.
    /// </summary>
    bool bListing = false;

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    void OnEnable()
    {
        // Runs every 0.1 seconds so the empty label also follows rows that destroy themselves
        // after their delete animation, not only rebuilds.
        InvokeRepeating("CheckListCount", 0f, 0.1f);
    }

    void OnDisable()
    {
        // Deactivation stops the rebuild coroutine before it can clear the flag, so the flag is
        // reset here or later rebuilds would be skipped.
        bListing = false;
        BQUtil.RemoveAllChildren(goGiftList);

        CancelInvoke("CheckListCount");
    }

    void CheckListCount()
    {
        if (goGiftList.transform.childCount == 0)
        {
            txtNoGift.gameObject.SetActive(true);
        }
        else
        {
            txtNoGift.gameObject.SetActive(false);
        }
    }

    IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true);
        // The rebuild starts one frame after the progress indicator is shown.
        yield return null;
        StartCoroutine(UpdateGiftListbox());
        BQPlugin.ShowProgress(false);
    }

    IEnumerator UpdateGiftListbox()
    {
        // A request made while a rebuild is running is dropped, not queued.
        if (bListing)
            yield break;

        bListing = true;

        // Old rows are cleared first, so repeated calls never duplicate entries.
        BQUtil.RemoveAllChildren(goGiftList);
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.myGiftList.Count; i++)
        {
            UIBoxGiftListItem listItem = Instantiate(uiBoxGiftListItem);
            listItem.transform.SetParent(goGiftList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo(BQSingleton<BQDataManager>.Instance.myGiftList[i]);

            // Yielding after each row spreads the work over frames. With 30 gifts, the list takes
            // 30 frames to fill.
            yield return null;
        }

        bListing = false;
    }

    public void DeleteListItem(long nDepoId)
    {
        // Every row under the list whose depo_id matches is animated. Rows that have no record are
        // skipped.
        UIBoxGiftListItem[] items = goGiftList.GetComponentsInChildren<UIBoxGiftListItem>();
        if (items != null && items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetBoxContentInfo() != null)
                {
                    if (items[i].GetBoxContentInfo().depo_id == nDepoId)
                    {
                        items[i].PlayDeleteAni();
                    }
                }
            }
        }
    }

    public void DeleteAllListItem()
    {
        BQUtil.RemoveAllChildren(goGiftList);
    }

    public void OnGetAllBtn()
    {
        // An empty gift list sends no claim-all request.
        if (BQSingleton<BQDataManager>.Instance.myGiftList.Count > 0)
        {
            UIBaseScene.active.SendToServer_ReqClaimAllDepo();
        }
    }
}
