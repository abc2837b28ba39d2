/*
 * Shows one game room as a row in the room list and lets the player enter it. SetInfo decides once
 * whether the player's chip count fits the room's type. That result, bPlayable, drives the row's
 * buttons, its text colours and what OnBtn does on a click. OnBtn checks again that the room still
 * exists on the SmartFox client, then enters at once, asks for confirmation, or explains why the
 * chips do not fit. GoToGame writes the chosen room and the spectator flag into BQDataManager
 * before switching to the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BestHTTP.JSON;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class UIRoomListItem : MonoBehaviour
{

    private RoomInfo roomInfo;

    public Text txtRoomId;
    public Text txtBlindBuyIn;
    public Text txtMode;
    public Text txtSpeed;
    public Text txtPlayers;

    public Image imgSpeed;

    public Button btnEnabled;
    public Button btnDisabled;

    public Color32 colorYellow  = new Color32(0xFF, 0xFF, 0x00, 0xFF); 
    public Color32 colorOrange = new Color32(0xFF, 0xA3, 0x04, 0xFF); 
    public Color32 colorRed = new Color32(0xFF, 0x00, 0x00, 0xFF); 

    private bool bPlayable;

    /// <summary>
    /// Stores the room and recomputes bPlayable. A null argument leaves the row and its earlier
    /// state untouched.
    /// </summary>
    public void SetInfo(RoomInfo rmInfo)
    {
        if (rmInfo == null)
            return;
        
        roomInfo = rmInfo;

        bPlayable = false;

        // The room is playable when one room type row both brackets the player's chips and matches
        // this room's type. A max_chip of 0 means no upper limit. Example: with 5000 chips, a row
        // with min_chip 1000, max_chip 0 and roomtype_id 3 makes a room whose room_type is 3
        // playable.
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; i++)
        {
            if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
            {
                if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                {
                    if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].roomtype_id == roomInfo.room_type)
                    {
                        bPlayable = true;
                        break;
                    }
                }
            }
        }

        if (bPlayable)
        {
            btnEnabled.gameObject.SetActive(true);
            btnDisabled.gameObject.SetActive(false);
            txtBlindBuyIn.color = colorYellow;
        }
        else
        {
            btnEnabled.gameObject.SetActive(false);
            btnDisabled.gameObject.SetActive(true);
            txtBlindBuyIn.color = colorRed;
        }

        // The player count is orange only when the room is playable and has a free seat, so a full
        // room shows red even when the player can afford it.
        if (bPlayable && roomInfo.userCount < roomInfo.max_player)
            txtPlayers.color = colorOrange;
        else
            txtPlayers.color = colorRed;

        txtRoomId.text = roomInfo.room_id.ToString ();
        txtBlindBuyIn.text = BQUtil.ConvertGoldstring(roomInfo.buy_in, true);

        // Mode and speed values other than the listed strings leave the label and the sprite as
        // they were.
        switch (roomInfo.mode)
        {
        case "original":
            txtMode.text = LanguageManager.Instance.GetTextValue ("RoomListItem.Mode.Original");
            break;
        case "joker":
            txtMode.text = LanguageManager.Instance.GetTextValue ("RoomListItem.Mode.Joker");
            break;
        }

        switch (roomInfo.speed)
        {
        case "normal":
            txtSpeed.text = LanguageManager.Instance.GetTextValue ("RoomListItem.Speed.Normal");
            imgSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.gamespeed_normal;
            break;
        case "fast":
            txtSpeed.text = LanguageManager.Instance.GetTextValue ("RoomListItem.Speed.Fast");
            imgSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.gamespeed_fast;
            break;
        }

        txtPlayers.text = roomInfo.userCount.ToString () + "/" + roomInfo.max_player.ToString ();
    }

    public void OnBtn(){
        if (roomInfo != null) {

            // The room is looked up again by id on the client, so a room that has closed since the
            // row was built refreshes the list instead of being entered.
            Sfs2X.Entities.Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById (roomInfo.room_id);
            if (room != null) {

                if (bPlayable) {
                    if (roomInfo.userCount < roomInfo.max_player) {
                        GoToGame ();
                    } else {
                        // Confirming calls GoToGame, which enters the full table as a spectator.
                        UIBaseScene.active.ActiveTwoBtnMessagePop (LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.FullPlayer"), GoToGame, true);
                    }
                } else {     
                    // Reached only when bPlayable is false, and the room type decides which
                    // message and Tapjoy placement fit. If the type is not found, or the chips now
                    // fit neither case, the click shows nothing.
                    Xl_RoomType.Data rt = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData (roomInfo.room_type);

                    if (rt != null) {
                        if (rt.min_chip > BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
                            BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterFailLack");
                            UIBaseScene.active.ActiveTwoBtnMessagePop (LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.TooLittleChips"), GoToGame, true);
                        } else if (rt.max_chip != 0 && rt.max_chip < BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
                            BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterFailMuch");
                            UIBaseScene.active.ActiveTwoBtnMessagePop (LanguageManager.Instance.GetTextValue ("RoomListItem.Popup.TooMuchChips"), GoToGame, true);
                        }
                    }
                }
            } else {
				UIRoomListPop.active.RefreshList ();
                UIBaseScene.active.ActiveOneBtnMessagePop ("Room no longer exists.", null, true);
            }
        }
    }

    private void GoToGame()
    {
        // These shared values are set before ChangeScene, so they are already in place when the
        // Game scene loads.
        BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
        BQSingleton<BQDataManager>.Instance.curGameRoomInfo = roomInfo;
        // A table the player cannot afford, or a full one, is entered as a spectator.
        BQSingleton<BQDataManager>.Instance.bAsSpectator = !bPlayable || roomInfo.userCount >= roomInfo.max_player;
        BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
    }
}
