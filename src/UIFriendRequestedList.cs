/*
 * Rebuilds the list of incoming friend requests from the data manager, adding one row per frame,
 * and shows a placeholder text when the list ends up empty. The bListing flag makes a second
 * rebuild exit at once while one is still adding rows. Disabling the object resets the flag and
 * removes all rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIFriendRequestedList : MonoBehaviour
{
    public GameObject goFriendRequestedList;
    public UIFriendRequestedListItem uiFriendRequestedListItem;
    public Text txtNoRequest;

    /// <summary>
    /// True while UpdateRequestedListbox is adding rows.
    /// </summary>
    private bool bListing = false;

    void OnDisable()
    {
        // Resetting the flag here lets the next SetInfo rebuild even if an earlier rebuild never
        // reached its end.
        bListing = false;

        BQUtil.RemoveAllChildren(goFriendRequestedList);
    }

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    private IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true, string.Empty);
        // Waits one frame so the progress indicator is shown before the list work starts.
        yield return null;

        StartCoroutine(UpdateRequestedListbox());

        BQPlugin.ShowProgress(false, string.Empty);
    }

    private IEnumerator UpdateRequestedListbox()
    {
        if (bListing)
        {
            yield break;
        }
        bListing = true;

        BQUtil.RemoveAllChildren(goFriendRequestedList);

        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRequestedList.Count; i++)
        {
            UIFriendRequestedListItem listItem = Instantiate(uiFriendRequestedListItem);
            listItem.transform.SetParent(goFriendRequestedList.transform, false);
            listItem.transform.localScale = Vector3.one;

            listItem.SetInfo(BQSingleton<BQDataManager>.Instance.friendRequestedList[i]);

            // Adds one row per frame.
            yield return null;
        }

        // Chooses the placeholder by counting the rows actually under the container, so zero
        // requests shows the no-request text.
        if (goFriendRequestedList.transform.childCount == 0)
        {
            txtNoRequest.gameObject.SetActive(true);
        }
        else
        {
            txtNoRequest.gameObject.SetActive(false);
        }

        bListing = false;
    }

}
