/*
 * Single-button message popup. SetInfo stores the text, an optional callback and whether OK closes
 * the popup. OnOkBtn runs the callback first and then, if requested, clears and scales down the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOneBtnMessagePop : UIBasePop
{
	public Text txtMessage;

    private System.Action OkCallback;
    private bool bOkAndClear;

    public void SetInfo(string strMessage, System.Action callback, bool bOkClear)
    {
        this.txtMessage.text = strMessage;
        OkCallback = callback;
        bOkAndClear = bOkClear;
    }

    public void OnOkBtn()
    {
        if (OkCallback != null)
            OkCallback();

        // When bOkClear was false, the popup stays open after OK and closing it is left to the
        // callback or other code.
        if (bOkAndClear == true)
            this.ClearPop();
    }
    
	public override void ClearPop()
    {
        base.ClearPop();
        this.ScaleDown();
    }
}
