/*
 * Popup that lists the SmartFox game rooms whose room class matches the checked class toggles, and
 * lets the player sort, refresh, search for or create rooms. SetInfo checks the toggle for the
 * player's own room class. A toggle turning on runs _SetInfo, which clears the sort, refills
 * gameRoomList from the client's room list and starts UpdateRoomListbox. Each sort button changes
 * curSortType and rebuilds the list. UpdateRoomListbox sorts gameRoomList in place, redraws the
 * column arrows and spawns one UIRoomListItem per room, one per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using BestHTTP.JSON;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class UIRoomListPop : UIBasePop
{
    /// <summary>
    /// Set in Awake to the most recent instance. UIRoomListItem calls RefreshList through it when a
    /// room has vanished.
    /// </summary>
    public static UIRoomListPop active;

    public GameObject goRoomList;
    public UIRoomListItem uiRoomListItem;

    public Text txtRoomIdSortBtn;
    public Text txtBlindSortBtn;
    public Text txtModeSortBtn;
    public Text txtSpeedSortBtn;
    public Text txtPlayersSortBtn;

    public Toggle tglRookie;
    public Toggle tglExpert;
    public Toggle tglMaster;

    public Color32 fntColorSelected = BQGlobal.fntColorYellow1;  
    public Color32 fntColorUnselected = BQGlobal.fntColorGray2;  

    private List<Room> gameRoomList = new List<Room>();
    private BQGlobal.eRoomListSortType curSortType;
    /// <summary>
    /// Build counter. Each UpdateRoomListbox call takes a new number, and a running build stops
    /// once the counter has moved past its own.
    /// </summary>
    private int nListBuild;

    public override void Awake(){
        base.Awake ();
        active = this;
    }

	/// <summary>
	/// Unknown classes fall back to Rookie. Setting isOn raises the toggle's value-changed event
	/// only when the value actually changes.
	/// </summary>
	public void SetInfo()
	{
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterRoomList");

		string myRoomClass = BQSingleton<BQDataManager>.Instance.GetMyRoomClass ();

		switch (myRoomClass) {
		case "ROOKIE":
			tglRookie.isOn = true;
			break;
		case "EXPERT":
			tglExpert.isOn = true;
			break;
		case "MASTER":
			tglMaster.isOn = true;
			break;
		default:
			tglRookie.isOn = true;
			break;
		}
	}

	private IEnumerator _SetInfo()
    {
        // The yield on the next line gives the progress indicator one frame to appear before the
        // list is rebuilt.
        BQPlugin.ShowProgress(true, string.Empty);
        yield return null;
        // The sort is reset, so after a class change the rooms appear in the client's room-list
        // order.
        curSortType = BQGlobal.eRoomListSortType.RLST_NONE;

        this.SetGameRoomList ();

        StartCoroutine (UpdateRoomListbox ());

        BQPlugin.ShowProgress(false, string.Empty);
    }

    /// <summary>
    /// Re-reads the room list with the current toggles and keeps the current sort, unlike _SetInfo,
    /// which resets it.
    /// </summary>
    public void RefreshList()
    {
        SetGameRoomList ();

        StartCoroutine (UpdateRoomListbox ());
    }

    private void SetGameRoomList()
    {
        // Rebuilt from scratch each time. A room passes when it is a game room, its room_type
        // variable names a known room type, and that type's class matches any toggle that is on.
        gameRoomList.Clear ();

        for (int i = 0; i < BQSingleton<BQNetManager>.Instance.smartFox.RoomList.Count; i++) {
            if (BQSingleton<BQNetManager>.Instance.smartFox.RoomList [i].IsGame) {

                int roomtype_id = ((UserVariable)BQSingleton<BQNetManager>.Instance.smartFox.RoomList [i].GetVariable ("room_type")).GetIntValue ();
                Xl_RoomType.Data roomtype = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData (roomtype_id);

                if (roomtype != null) {
		            if ((tglRookie.isOn && (roomtype.room_class == "ROOKIE")) ||
							(tglExpert.isOn && (roomtype.room_class == "EXPERT")) ||
							(tglMaster.isOn && (roomtype.room_class == "MASTER"))) {
						gameRoomList.Add (BQSingleton<BQNetManager>.Instance.smartFox.RoomList [i]);
		            }
				}
            }
        }
    }

    /// <summary>
    /// All five labels are reset first, so only the active sort column carries an arrow.
    /// </summary>
    private void SetSortBtnText()
    {
        txtRoomIdSortBtn.text = LanguageManager.Instance.GetTextValue ("RoomListPop.Sort.RoomId");
        txtBlindSortBtn.text  = LanguageManager.Instance.GetTextValue ("RoomListPop.Sort.Blind");
        txtModeSortBtn.text   = LanguageManager.Instance.GetTextValue ("RoomListPop.Sort.Mode");
        txtSpeedSortBtn.text  = LanguageManager.Instance.GetTextValue ("RoomListPop.Sort.Speed");
        txtPlayersSortBtn.text = LanguageManager.Instance.GetTextValue ("RoomListPop.Sort.Players");

        switch (curSortType) {
        case BQGlobal.eRoomListSortType.RLST_NONE:
            break;
        case BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC:
            txtRoomIdSortBtn.text += "▲";
            break;
        case BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES:
            txtRoomIdSortBtn.text += "▼";
            break;
        case BQGlobal.eRoomListSortType.RLST_BLIND_ASC:
            txtBlindSortBtn.text += "▲";
            break;
        case BQGlobal.eRoomListSortType.RLST_BLIND_DES:
            txtBlindSortBtn.text += "▼";
            break;
        case BQGlobal.eRoomListSortType.RLST_MODE_ASC:
            txtModeSortBtn.text += "▲";
            break;
        case BQGlobal.eRoomListSortType.RLST_MODE_DES:
            txtModeSortBtn.text += "▼";
            break;
        case BQGlobal.eRoomListSortType.RLST_SPEED_ASC:
            txtSpeedSortBtn.text += "▲";
            break;
        case BQGlobal.eRoomListSortType.RLST_SPEED_DES:
            txtSpeedSortBtn.text += "▼";
            break;
        case BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC:
            txtPlayersSortBtn.text += "▲";
            break;
        case BQGlobal.eRoomListSortType.RLST_PLAYERS_DES:
            txtPlayersSortBtn.text += "▼";
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// The list is sorted first, then the old rows are removed and rebuilt. One row is created per
    /// frame, so a long list fills in over several frames; a newer build ends an older one.
    /// </summary>
    private IEnumerator UpdateRoomListbox ()
    {
        // Example: build 3 is midway when a sort click starts build 4. Build 4 clears the rows and
        // starts over, and build 3, when it next resumes, sees 4 != 3 and stops, so rows from the
        // two builds are never mixed.
        int nBuild = ++nListBuild;
        SortRoomList ();

        BQUtil.RemoveAllChildren (goRoomList);

        if (gameRoomList.Count > 0) {

            for (int i = 0; i < gameRoomList.Count; i++) {

                if (gameRoomList[i].IsGame == true) {
                    UIRoomListItem listItem = Instantiate(uiRoomListItem);
                    // Passing false for worldPositionStays keeps the prefab's local layout under
                    // the list container instead of preserving its world position.
                    listItem.transform.SetParent (goRoomList.transform, false);//<- 중요 꼭넣어야함
                    listItem.transform.localScale = Vector3.one;
                    listItem.SetInfo (new RoomInfo (gameRoomList [i]));
                    // Creating one row per frame keeps a long list from stalling a single frame.
                    yield return null;
                    if (nBuild != nListBuild) yield break;
                }
            }
        }
    }

    public void OnSortRoomIdBtn()
    {
        // The first click on a column sorts it descending, the next ascending, then descending
        // again. Clicking a different column always starts that column descending.
        if (curSortType == BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES)
            curSortType = BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC;
        else
            curSortType = BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES;
        
        StartCoroutine (UpdateRoomListbox ());
    }

    public void OnSortBlindBtn()
    {
        if (curSortType == BQGlobal.eRoomListSortType.RLST_BLIND_DES)
            curSortType = BQGlobal.eRoomListSortType.RLST_BLIND_ASC;
        else
            curSortType = BQGlobal.eRoomListSortType.RLST_BLIND_DES;
        
        StartCoroutine (UpdateRoomListbox ());
    }

    public void OnSortModeBtn()
    {
        if (curSortType == BQGlobal.eRoomListSortType.RLST_MODE_DES)
            curSortType = BQGlobal.eRoomListSortType.RLST_MODE_ASC;
        else
            curSortType = BQGlobal.eRoomListSortType.RLST_MODE_DES;
        
        StartCoroutine (UpdateRoomListbox ());
    }

    public void OnSortSpeedBtn()
    {
        if (curSortType == BQGlobal.eRoomListSortType.RLST_SPEED_DES)
            curSortType = BQGlobal.eRoomListSortType.RLST_SPEED_ASC;
        else
            curSortType = BQGlobal.eRoomListSortType.RLST_SPEED_DES;
        
        StartCoroutine (UpdateRoomListbox ());
    }

    public void OnSortPlayersBtn()
    {
        if (curSortType == BQGlobal.eRoomListSortType.RLST_PLAYERS_DES)
            curSortType = BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC;
        else
            curSortType = BQGlobal.eRoomListSortType.RLST_PLAYERS_DES;
        
        StartCoroutine (UpdateRoomListbox ());
    }

    public void OnRefreshBtn(){
		RefreshList ();
	}

    public void OnSearchBtn()
    {
        UIRoomSearchPop.active.ActivePop ();
    }

    public void OnMakeRoomBtn()
    {
        // Uses the same chip bracket test as UIRoomListItem.SetInfo without the room-type match,
        // so any affordable room type allows making a room. Example: with 500 chips, rows with
        // min_chip 1000, and with min_chip 100 and max_chip 400, give false.
        bool bMakeable = false;

        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; i++)
        {
            if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
            {
                if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                {
                    bMakeable = true;
                    break;
                }
            }
        }

        if (bMakeable)
        {
            UIRoomMakePop.active.ActivePop ();
            UIRoomMakePop.active.SetInfo (false);
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop("Not Enough Chips", null, true);
        }
    }

    /// <summary>
    /// Only a toggle turning on rebuilds the list, so a toggle turning off on its own does not
    /// refresh it.
    /// </summary>
    public void OnToggleValueChanged(bool bOn)
    {
        if (bOn) {
            StartCoroutine (_SetInfo ());
        }
    }

    public void OnCloseBtn(){
        ClearPop ();
	}

    private void SortRoomList()
    {
        // Sorts gameRoomList in place. List.Sort is not stable, so rooms with equal keys may
        // change order between sorts. RLST_NONE keeps the order from SetGameRoomList.
        switch (curSortType) {
        case BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC:   // 오름차순 - 방번호
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (x.Id == y.Id) return 0;
                else if (x.Id > y.Id) return 1;
                else return -1;
            });
            break;
        case BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES:   // 내림차순 - 방번호
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (x.Id == y.Id) return 0;
                else if (x.Id < y.Id) return 1;
                else return -1;
            });
            break;
        case BQGlobal.eRoomListSortType.RLST_BLIND_ASC:     // 오름차순 - 블라인드
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (((UserVariable)x.GetVariable ("blind_amount")).GetIntValue () == ((UserVariable)y.GetVariable ("blind_amount")).GetIntValue ()) return 0;
                else if (((UserVariable)x.GetVariable ("blind_amount")).GetIntValue () > ((UserVariable)y.GetVariable ("blind_amount")).GetIntValue ()) return 1;
                else return -1;
            });
            break;
        case BQGlobal.eRoomListSortType.RLST_BLIND_DES:     // 내림차순 - 블라인드
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (((UserVariable)x.GetVariable ("blind_amount")).GetIntValue () == ((UserVariable)y.GetVariable ("blind_amount")).GetIntValue ()) return 0;
                else if (((UserVariable)x.GetVariable ("blind_amount")).GetIntValue () < ((UserVariable)y.GetVariable ("blind_amount")).GetIntValue ()) return 1;
                else return -1;
            });
            break;
        case BQGlobal.eRoomListSortType.RLST_MODE_ASC:      // 오름차순 - 모드
            // Mode compares the strings with string.CompareTo, which is culture-sensitive, and the
            // descending case negates the result.
            gameRoomList.Sort (
                delegate(Room x, Room y) {	return ((UserVariable)x.GetVariable ("mode")).GetStringValue ().CompareTo (((UserVariable)y.GetVariable ("mode")).GetStringValue ()); }
            );
            break;
        case BQGlobal.eRoomListSortType.RLST_MODE_DES:      // 내림차순 - 모드
            gameRoomList.Sort (
                delegate(Room x, Room y) {	return ((UserVariable)x.GetVariable ("mode")).GetStringValue ().CompareTo (((UserVariable)y.GetVariable ("mode")).GetStringValue ()) * -1; }
            );
            break;
        case BQGlobal.eRoomListSortType.RLST_SPEED_ASC:     // 오름차순 - 스피드
            break;
        case BQGlobal.eRoomListSortType.RLST_SPEED_DES:     // 내림차순 - 스피드
            break;
        case BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC:   // 오름차순 - 인원
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (x.UserCount == y.UserCount) return 0;
                else if (x.UserCount > y.UserCount) return 1;
                else return -1;
            });
            break;
        case BQGlobal.eRoomListSortType.RLST_PLAYERS_DES:   // 내림차순 - 인원
            gameRoomList.Sort (delegate(Room x, Room y) {
                if (x.UserCount == y.UserCount) return 0;
                else if (x.UserCount < y.UserCount) return 1;
                else return -1;
            });
            break;
        }

        // The labels are updated here, so the arrow always matches the order just applied.
        SetSortBtnText ();
    }
}
