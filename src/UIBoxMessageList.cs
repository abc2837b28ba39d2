/*
 * Runs the message tab of the box popup. SetInfo rebuilds one UIBoxMessageListItem under
 * goMessageList per entry of myMessageList, one row per frame, and the bListing flag blocks
 * overlapping rebuilds. While the list is enabled, a 0.1 second repeating check shows txtNoMessage
 * when goMessageList has no rows. Disabling the list clears rows and the flag. DeleteListItem and
 * SetReadCheck both find rows by depo_id, then start the delete animation or mark the row as read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIBoxMessageList : MonoBehaviour
{
    public GameObject goMessageList;
    public UIBoxMessageListItem uiBoxMessageListItem;
    public Text txtNoMessage;

    /// <summary>
    /// Deactivation stops the rebuild coroutine before it clears this flag, so OnDisable resets it.
    /// </summary>
    bool bListing = false;

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    void OnEnable()
    {
        // Polling also catches rows that destroy themselves at the end of their delete animation.
        InvokeRepeating("CheckListCount", 0f, 0.1f);
    }

    void OnDisable()
    {
        bListing = false;
        BQUtil.RemoveAllChildren(goMessageList);

        CancelInvoke("CheckListCount");
    }

    void CheckListCount()
    {
        if (goMessageList.transform.childCount == 0)
        {
            txtNoMessage.gameObject.SetActive(true);
        }
        else
        {
            txtNoMessage.gameObject.SetActive(false);
        }
    }
    
    IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true);
        // One frame passes between showing the progress indicator and starting the rebuild.
        yield return null;
        StartCoroutine(UpdateMessageListbox());
        BQPlugin.ShowProgress(false);
    }

    IEnumerator UpdateMessageListbox()
    {
        // A request made while a rebuild is running is dropped, not queued.
        if (bListing)
            yield break;

        bListing = true;

        BQUtil.RemoveAllChildren(goMessageList);
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.myMessageList.Count; i++)
        {
            UIBoxMessageListItem listItem = Instantiate(uiBoxMessageListItem);
            listItem.transform.SetParent(goMessageList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo(BQSingleton<BQDataManager>.Instance.myMessageList[i]);

            // One row per frame, so 20 messages fill over 20 frames.
            yield return null;
        }

        bListing = false;
    }

    public void DeleteListItem(long nDepoId)
    {
        // Acts on every matching row, and rows that have no record yet are skipped.
        UIBoxMessageListItem[] items = goMessageList.GetComponentsInChildren<UIBoxMessageListItem>();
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

    public void SetReadCheck(long nDepoId)
    {
        // Uses the same matching as DeleteListItem, but only changes the read display and flag of
        // each matching row.
        UIBoxMessageListItem[] items = goMessageList.GetComponentsInChildren<UIBoxMessageListItem>();
        if (items != null && items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetBoxContentInfo() != null)
                {
                    if (items[i].GetBoxContentInfo().depo_id == nDepoId)
                    {
                        items[i].SetReadCheck();
                    }
                }
            }
        }
    }
}
