using UnityEngine;
using UnityEngine.UI;

public class UIMessagePop : UIBasePop
{
	public Text txtMessage;

    public float fDuration = 1.0f;
    public float fFadeTime = 0.5f;

    public void SetInfo(string strMsg)
    {
        this.bUserTweenAni = false;
        BQUtil.SetAlphaAllUIChildren(goPopupFrame, 1f);
        txtMessage.text = strMsg;
        // The fade-out starts after fDuration and ClearPop follows fFadeTime later, so the pop is
        // gone after 1.5 s with the defaults.
        Invoke("HidePop", fDuration);
    }

    void HidePop()
    {
        BQUtil.CrossFadeAlphaAllUIChildren(goPopupFrame, 0f, fFadeTime, false);
        Invoke("ClearPop", fFadeTime);
    }

    public override void ClearPop()
    {
        base.ClearPop();
        ScaleDown();
    }
}
