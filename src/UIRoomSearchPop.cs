using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;
using SmartLocalization;

/// <summary>
/// Finds a game table by its id in the room list and shows it as a room list row, joined from
/// there as from the list.
/// </summary>
public class UIRoomSearchPop : UIBasePop
{
    public static UIRoomSearchPop active = null;

    public InputField ifRoomId;
    public GameObject goResult;
    public UIRoomListItem uiRoomListItem;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }

    public void OnSearchBtn()
    {
        BQUtil.RemoveAllChildren(goResult);

        int nRoomId;
        Room room = null;
        if (int.TryParse(ifRoomId.text, out nRoomId))
            room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(nRoomId);

        if (room != null && room.IsGame)
        {
            UIRoomListItem listItem = (UIRoomListItem)Instantiate(uiRoomListItem);
            listItem.transform.SetParent(goResult.transform, false);
            listItem.SetInfo(new RoomInfo(room));
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("RoomSearch.NotFound"), null, true);
        }
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
