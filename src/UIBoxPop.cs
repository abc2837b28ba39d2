/*
 * Box popup that hosts the message, gift and item tabs, each switched by its own toggle. SetInfo
 * waits for the popup tween to end and then shows the tab whose toggle is on, defaulting to
 * messages. Each toggle handler activates and fills its list or deactivates it, and deactivation
 * clears that list's rows. DeleteBoxInfo sends a removal by depo_id to the open tab. MoveIcon
 * flies a cloned reward icon to the matching top-bar counter and plays a sound. AllGiftReceived
 * shows a message and clears the gift rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxPop : UIBasePop
{
	/// <summary>
	/// Static handle that gift rows use to reach MoveIcon. It holds the last instance to run Awake.
	/// </summary>
	public static UIBoxPop active = null;

    public UIBoxMessageList uiMessageList;
    public UIBoxGiftList uiGiftList;
    public UIBoxItemList uiItemList;

    public Toggle tglMessage;
    public Toggle tglGift;
    public Toggle tglItem;

    public Transform trTopTicket;
    public Transform trTopDiamond;
    public Transform trTopChip;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void SetInfo()
    {
        StartCoroutine(_SetInfo());
    }

    IEnumerator _SetInfo()
    {
        // Waits until the popup's open tween has finished before filling a list.
        while (isTweening)
            yield return null;

        // When no tab is on, only the toggle is set here. The message list is then shown through
        // the toggle's value-change handler, not by a direct call.
        if (!tglMessage.isOn && !tglGift.isOn && !tglItem.isOn)
        {
            tglMessage.isOn = true;
        }
        else
        {
            // If several toggles are on, the first in the order message, gift, item wins.
            if (tglMessage.isOn)
            {
                ShowMessageList();
            }
            else if (tglGift.isOn)
            {
                ShowGiftList();
            }
            else if (tglItem.isOn)
            {
                ShowItemList();
            }
        }
    }

    void ShowMessageList()
    {
        uiMessageList.gameObject.SetActive(true);
        uiMessageList.SetInfo();
    }

    public void OnMessageValueChanged(bool bOn)
    {
        if (bOn)
        {
            ShowMessageList();
        }
        else
        {
            uiMessageList.gameObject.SetActive(false);
        }
    }

    void ShowGiftList()
    {
        uiGiftList.gameObject.SetActive(true);
        uiGiftList.SetInfo();
    }

    public void OnGiftValueChanged(bool bOn)
    {
        if (bOn)
        {
            ShowGiftList();
        }
        else
        {
            uiGiftList.gameObject.SetActive(false);
        }
    }

    void ShowItemList()
    {
        uiItemList.gameObject.SetActive(true);
        uiItemList.SetInfo();
    }

    public void OnItemValueChanged(bool bOn)
    {
        if (bOn)
        {
            ShowItemList();
        }
        else
        {
            uiItemList.gameObject.SetActive(false);
        }
    }

    public void DeleteBoxInfo(long nDepoId)
    {
        // Uses the same toggle priority as SetInfo, so the removal goes to the tab that is
        // showing.
        if (tglMessage.isOn)
            uiMessageList.DeleteListItem(nDepoId);
        else if (tglGift.isOn)
            uiGiftList.DeleteListItem(nDepoId);
        else if (tglItem.isOn)
            uiItemList.DeleteListItem(nDepoId);
    }

    public void MoveIcon(Image imgClone)
    {
        if (imgClone == null)
            return;

        // Zero marks "no destination". A sprite name other than the three below leaves v at zero
        // and skips the tween.
        Vector3 v = Vector3.zero;

        string strSfxName = string.Empty;
        if (imgClone.sprite.name == "box_ch")
        {
            v = trTopChip.position;
            strSfxName = "gift_get_chip";
        }
        else if (imgClone.sprite.name == "box_c")
        {
            v = trTopDiamond.position;
            strSfxName = "gift_get_dia";
        }
        else if (imgClone.sprite.name == "box_t")
        {
            v = trTopTicket.position;
            strSfxName = "gift_get_ticket";
        }

        if (v != Vector3.zero)
        {
            // Moves the clone under this popup so it draws in the popup's space, and resets its
            // scale to 1 after the reparent.
            imgClone.transform.SetParent(this.transform);
            imgClone.transform.localScale = Vector3.one;
            
            // The clone moves for 0.5 seconds and is destroyed on arrival, and the sound plays
            // when the move completes.
            LeanTween.move(imgClone.gameObject, v, 0.5f).setEase(LeanTweenType.linear).setDestroyOnComplete(true).setOnComplete(() =>
            {
                if (!string.IsNullOrEmpty(strSfxName))
                {
                    BQSingleton<BQSoundManager>.Instance.PlaySfx(strSfxName);
                }
            });
        }
    }

    public void AllGiftReceived()
    {
        UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("BoxGiftList.AllGiftReceived"));
        // Rows are removed at once, with no per-row delete animation.
        uiGiftList.DeleteAllListItem();
    }

    public void OnCloseBtn()
    {
		ClearPop();
    }
}
