/*
 * Daily bonus popup. SetInfo fills seven day rows from xlDailyBonus, writes the days-done and
 * days-left message, and then stores the current bonus index in PlayerPrefs. The rows read that
 * stored value before it is overwritten, to tell newly received days apart. When the popup was
 * opened automatically, closing it goes on to the lobby's event news check.
 */
using UnityEngine;
using SmartLocalization;

public class UIDailyBonusPop : UIBasePop
{
	public static UIDailyBonusPop active = null;

    /// <summary>
    /// Seven rows, one per day, and SetInfo expects every slot to be assigned.
    /// </summary>
    public UIDailyBonusListItem[] days = new UIDailyBonusListItem[7];
    public UnityEngine.UI.Text txtDayMsg; // 연속 보너스 메세지

    bool bAutoShow = false;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void SetInfo(bool bAuto)
    {
        bAutoShow = bAuto;
        
        int i = 0;
        for (i = 0; i < days.Length; i++)
        {
            // Bonus data is indexed from 1, so row 0 shows day 1.
            days[i].SetInfo(BQSingleton<BQDataManager>.Instance.xlDailyBonus.GetData(i + 1));
        }
        
        // With last_weekly_bonus_idx 3 and seven rows, the message gets 3 and 4.
        txtDayMsg.text = string.Format(LanguageManager.Instance.GetTextValue("DailyBonusPop.DayMsg"), BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx, days.Length - BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx);

        // Must run after the loop, because the rows compare against the previous stored value.
        PlayerPrefs.SetInt("daily_bonus_index", BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx);
    }

    public override void ClearPop()
    {
        base.ClearPop();

        // Only an automatic showing continues the lobby's popup chain.
        if (bAutoShow)
        {
            UIMainLobbyView.active.CheckEventNews();
        }
    }

    public void OnOkBtn()
    {
        ClearPop();
    }
}
