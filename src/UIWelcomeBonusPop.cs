/*
 * Welcome-bonus popup that, when SetInfo was given true, asks the lobby to check the daily bonus
 * after the base ClearPop, whether closed by the OK button or any other ClearPop call.
 */
using UnityEngine;

public class UIWelcomeBonusPop : UIBasePop {
    public static UIWelcomeBonusPop active = null;

    bool bAutoShow = false;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }
    
    
    public void SetInfo(bool bAuto)
    {
        bAutoShow = bAuto;
    }

    public override void ClearPop()
    {
        base.ClearPop();

        if(bAutoShow)
        {
            UIMainLobbyView.active.CheckDailyBonus();
        }
    }

    public void OnOkBtn()
    {
        ClearPop();
    }
}
