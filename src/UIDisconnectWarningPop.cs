/*
 * Disconnect warning popup that either quits the application or disconnects SmartFox and returns
 * to the Intro scene; the static active field is set after the base Awake.
 */
using UnityEngine;

public class UIDisconnectWarningPop : UIBasePop
{
    public static UIDisconnectWarningPop active;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }
    public void OnQuitBtn()
    {
        Application.Quit();
    }

    public void OnRestartBtn()
    {
        BQSingleton<BQNetManager>.Instance.smartFox.Disconnect();
        BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
    }
    public override void ClearPop()
    {
        
    }
}
