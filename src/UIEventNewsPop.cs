/*
 * Event news popup that shows a web page inside its frame. SetInfo restores the don't-show-today
 * toggle from PlayerPrefs and opens the web view, sized from the screen rects of the backdrop and
 * the frame. The toggle handler writes the preference back. Closing the popup saves today's date,
 * closes the web view, and when the popup was opened automatically moves on to the Facebook invite
 * check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using SmartLocalization;

public class UIEventNewsPop : UIBasePop
{
	public static UIEventNewsPop active = null;
    public UnityEngine.UI.Toggle tglDontShowToday;

    bool bAutoShow = false;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void SetInfo(bool bAuto)
    {
        bAutoShow = bAuto;

        // A stored 0, or a missing key, means the popup may show. Any other value sets the toggle
        // on.
        int nDontShow = PlayerPrefs.GetInt("event_news_dont_show_today", 0);

        if (nDontShow == 0)
        {
            tglDontShowToday.isOn = false;
        }
        else
        {
            tglDontShowToday.isOn = true;
        }

        RectTransform rtBackDim = goBackDim.GetComponent<RectTransform>();
        RectTransform rtPopupFrame = goPopupFrame.GetComponent<RectTransform>();

        // Both rects are taken in screen space, so the margins below share the same pixel units.
        Rect rBackDim = BQUtil.GetScreenRect(rtBackDim, GetComponentInParent<Canvas>());
        Rect rPopupFrame = BQUtil.GetScreenRect(rtPopupFrame, GetComponentInParent<Canvas>());

        // Passes the backdrop's xMax and yMax, then the frame's xMin and yMin, then the gaps from
        // the frame's xMax and yMax to the backdrop's. For a 1280×720 backdrop and a frame from
        // 100 to 1180 by 60 to 660, that gives 1280, 720, 100, 60, 100, 60.
        UIBaseScene.active.OpenWebView(BQSingleton<BQNetManager>.Instance.strEventNewsUrl, (int)rBackDim.xMax, (int)rBackDim.yMax, (int)rPopupFrame.xMin, (int)rPopupFrame.yMin, (int)(rBackDim.xMax - rPopupFrame.xMax), (int)(rBackDim.yMax - rPopupFrame.yMax));
    }

    public void OnDontShowTodayValueChanged(bool bOn)
    {
        if (bOn)
        {
            PlayerPrefs.SetInt("event_news_dont_show_today", 1);
        }
        else
        {
            PlayerPrefs.SetInt("event_news_dont_show_today", 0);
        }
    }

	public override void ClearPop()
	{
        base.ClearPop();
        // Saves the close date whichever way the popup is closed.
        PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());

        UIBaseScene.active.CloseWebView();

        // Only an automatic showing continues to the Facebook invite check.
        if (bAutoShow)
        {
            // 2014-08-12 자동으로 띄운건 페북초대로
            UIMainLobbyView.active.CheckFBInvite();
        }
    }

    public void OnCloseBtn()
    {
		ClearPop();
    }
}
