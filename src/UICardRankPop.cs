/*
 * Popup that publishes its newest instance in a static field and closes through the inherited
 * clear routine.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardRankPop : UIBasePop
{
    public static UICardRankPop active;
    public ScrollRect scrollRect;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }

    void Update()
    {
        if (scrollRect != null)
        {
            // Scrolling stays off while the popup frame is animating, and it comes back once the
            // tween finishes.
            if (LeanTween.isTweening(goPopupFrame) == true)
            {
                scrollRect.enabled = false;
            }
            else
            {
                scrollRect.enabled = true;
            }
        }
    }
}
