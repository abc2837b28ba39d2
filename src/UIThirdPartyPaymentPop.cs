/*
 * Popup that opens a web view for the given URL, placed from its own layout, and closes that web
 * view whenever the popup is cleared.
 */
using UnityEngine;

public class UIThirdPartyPaymentPop : UIBasePop {
    public static UIThirdPartyPaymentPop active = null;
    
    public override void Awake()
    {
        base.Awake();
        
        active = this;
    }
    
    
    public void SetInfo(string strUrl)
    {
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("ClickPulsa");

        var backDimRect = goBackDim.GetComponent<RectTransform>();
        var popupFrameRect = goPopupFrame.GetComponent<RectTransform>();
        var backDimScreenRect = BQUtil.GetScreenRect(backDimRect, this.gameObject.GetComponentInParent<Canvas>());
        var popupFrameScreenRect = BQUtil.GetScreenRect(popupFrameRect, this.gameObject.GetComponentInParent<Canvas>());

        // Passed are the backdrop's screen xMax and yMax, the frame's xMin and yMin, then the gaps
        // from the frame's right and top edges to the backdrop's: a 1080×1920 backdrop with a
        // frame spanning 90–990 by 300–1620 gives 1080, 1920, 90, 300, 90, 300.
        UIBaseScene.active.OpenWebView(
            strUrl,
            (int)backDimScreenRect.xMax,       (int)backDimScreenRect.yMax,
            (int)popupFrameScreenRect.xMin,     (int)popupFrameScreenRect.yMin,
            (int)(backDimScreenRect.xMax - popupFrameScreenRect.xMax)
            , (int)(backDimScreenRect.yMax-popupFrameScreenRect.yMax)
            );
    }

    public override void ClearPop()
    {
        base.ClearPop();

        UIBaseScene.active.CloseWebView();
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
