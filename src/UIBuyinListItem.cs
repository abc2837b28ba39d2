/*
 * Buy-in row used in the room-make and play-now option popups. SetInfo stores a room-type record
 * and writes its buy-in and blind as gold strings. The getters return the record's room-type id
 * and blind, or 0 before SetInfo. OnBtn clears the selection in whichever host popup is active,
 * then selects this row, so at most one row is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBuyinListItem : MonoBehaviour
{
    public GameObject goSelected;
    public Text txtBuyinTitle;
    public Text txtBuyinAmount;
    public Text txtBlind;

    /// <summary>
    /// Default colours come from BQGlobal, and the Inspector may override them.
    /// </summary>
    public Color32 colorUnselected = BQGlobal.fntColorGray2;
    public Color32 colorBuyinText = BQGlobal.fntColorRed1;
    public Color32 colorBuyinAmount = BQGlobal.fntColorYellow2;

    private Xl_RoomType.Data xlRoomTypeData = null;

    public void SetInfo(Xl_RoomType.Data xlroomtypedata)
    {
        xlRoomTypeData = xlroomtypedata;

        txtBuyinAmount.text = BQUtil.ConvertGoldstring(xlRoomTypeData.buyin, true);
        txtBlind.text = string.Format(LanguageManager.Instance.GetTextValue("BuyinListItem.Blind"), BQUtil.ConvertGoldstring(xlRoomTypeData.blind, true));
    }

    public int GetRoomTypeId()
    {
        // Stays 0 when SetInfo has not run, so callers get 0 rather than an exception.
        int nRoomTypeId = 0;

        if (xlRoomTypeData != null)
        {
            nRoomTypeId = xlRoomTypeData.roomtype_id;
        }

        return nRoomTypeId;
    }

    public int GetRoomBlind()
    {
        // Stays 0 when no record has been set.
        int nRoomBlind = 0;

        if (xlRoomTypeData != null)
        {
            nRoomBlind = xlRoomTypeData.blind;
        }

        return nRoomBlind;
    }

    public void OnBtn()
    {
        // 2014-08-21 플레이 나우 옵션창도 바이인 항목 선택이 안되는 현상 수정
        if (UIRoomMakePop.active.gameObject.activeInHierarchy)
        {
            UIRoomMakePop.active.UnselectAllBuyinItem();
        }
        else if (UIPlayNowOptionPop.active.gameObject.activeInHierarchy)
        {
            UIPlayNowOptionPop.active.UnselectAllBuyinItem();
        }

        // Select runs after the clear, so this row ends up as the only selected one.
        Select();
    }

    public void Unselect()
    {
        goSelected.SetActive(false);

        txtBuyinTitle.color = colorUnselected;
        txtBuyinAmount.color = colorUnselected;
    }

    public void Select()
    {
        goSelected.SetActive(true);

        txtBuyinTitle.color = colorBuyinText;
        txtBuyinAmount.color = colorBuyinAmount;
    }
}
