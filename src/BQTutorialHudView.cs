/*
 * Shows the current tutorial room's number, buy-in and speed on the HUD. TutorialRoominfo is a
 * plain serializable record, and the view stores itself in the static active field during Awake.
 * Start leaves the chat box hidden and the left-menu time bonus button off, then calls
 * SetSimpleRoomInfo every half second. Assigning curGameRoomInfo from outside therefore shows up
 * within 0.5 s, and setting it to null hides the whole room-info panel on the next poll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using System;
using Facebook.Unity;
using stateDefine;
using Sfs2X.Entities.Data;

[System.Serializable]
public class TutorialRoominfo
{
    public int room_id;
    public long buy_in;
    public string speed;

    public TutorialRoominfo()
    {
        
    }
}

public class BQTutorialHudView : UIBaseView
{
    public static BQTutorialHudView active;

    public UIChatButtonPan uiChatButtonPan;
    public UIChatBox uiChatBox;
    public UIInvitePlayerPan uiInvitePlayerPan;

    public GameObject goRoomInfo;
    public Text txtRoomNo;
    public Text txtRoomBuyin;
    public Text txtRoomSpeed;
    public Image imgRoomSpeed;

    public UITimeBonusButton uiTimeBonusButtonInLeftMenu;

    void Awake()
    {
        active = this;
    }

	// Use this for initialization
	void Start () 
    {
        uiChatBox.Show();
        uiChatBox.Hide();

        uiTimeBonusButtonInLeftMenu.gameObject.SetActive(false);

        // The poll starts at time 0 and repeats every 0.5 s for as long as the component runs, so
        // the panel follows curGameRoomInfo without an explicit refresh call.
        InvokeRepeating("SetSimpleRoomInfo", 0, 0.5f);
    }

	public void OnDisconnectBtn()
    {
        
    }

    public TutorialRoominfo curGameRoomInfo;
    public void SetSimpleRoomInfo()
    {
        if(curGameRoomInfo != null)
        {
            goRoomInfo.SetActive(true);
            // For example, room_id 12 renders as "#12" followed by three spaces, which pads the
            // number apart from the buy-in text.
            txtRoomNo.text =  "#" + curGameRoomInfo.room_id.ToString() + "   ";
            txtRoomBuyin.text = " " + BQUtil.ConvertGoldstring(curGameRoomInfo.buy_in, true) + "   ";

            // The comparison is exact and case-sensitive, so any speed other than "fast" (such as
            // "Fast" or "normal") gets the normal-speed sprite.
            if (curGameRoomInfo.speed == "fast")
                imgRoomSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.roominfo_speed_fast;
            else
                imgRoomSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.roominfo_speed_normal;

            txtRoomSpeed.text = curGameRoomInfo.speed.ToUpper();
        }
        else
        {
            goRoomInfo.SetActive(false);
        }
    }

    public void TimeBonusResult(long nRewardAmount)
    {
       
    }
}
