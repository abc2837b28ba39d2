/*
 * Animates a popup in and out by tweening its frame's anchored position or scale with LeanTween,
 * using timings and easing curves from BQDataManager and playing open or close sounds through
 * BQSoundManager. Awake must run before any move call, since it caches the frame's RectTransform
 * and the parent canvas height that every slide distance is built from. isTweening is set true
 * when a tween starts and cleared in that tween's completion callback. Activating and clearing a
 * popup is handed to the active UIBaseScene.
 */
using UnityEngine;

public class UIBasePop : MonoBehaviour {

    private RectTransform rectTrans;
    /// <summary>
    /// Stays 0 when no parent Canvas is found, and then every slide starts and ends at the centre.
    /// </summary>
    private float fCanvasHeight;

    [HideInInspector]
    public POPUP_EFFECT_TYPE popupEffectType;
    [HideInInspector]
    public POPUP_CLOSE_TYPE popupCloseType;

    public GameObject goBackDim;
    public GameObject goPopupFrame;

    public bool bUserTweenAni = true;

    [HideInInspector]
    public bool isTweening = false;

    virtual public void Awake()
    {
        rectTrans = goPopupFrame.GetComponent<RectTransform>();

        Canvas cv = gameObject.GetComponentInParent<Canvas>();
        if (cv != null)
        {
            // The full canvas height is the off-screen slide distance; with a height of 1920,
            // MoveCenterToTop ends at y = 1920.
            fCanvasHeight = cv.transform.GetComponent<RectTransform>().rect.height;
        }
    }
    public virtual void ActivePop()
    {
        UIBaseScene.active.ActivePopup(this);
    }
    public virtual void ClearPop()
    {
        UIBaseScene.active.ClearPopup(this);
    }
    public void MoveCenterToTop()
    {
        Move(new Vector3(0, 0, rectTrans.anchoredPosition3D.z),
             new Vector3(0, fCanvasHeight * 1, rectTrans.anchoredPosition3D.z),
             BQDataManager.Instance.aniCurveSet.acSlidingUpPopup, true);
    }
    public void MoveCenterToBottom()
    {
        // UIMinigameWheelPop keeps its dim while sliding down, while any other popup hides it
        // before the slide starts.
        if (GetType() != typeof(UIMinigameWheelPop))
        {
            goBackDim.SetActive(false);
        }
        // The slide stops 20 units short of a full canvas height, so a 1920 canvas ends at y =
        // -1900.
        Move(new Vector3(0, 0, rectTrans.anchoredPosition3D.z),
             new Vector3(0, (fCanvasHeight - 20) * -1, rectTrans.anchoredPosition3D.z),
             BQDataManager.Instance.aniCurveSet.acSlidingDownPopup, true);
    }
    public void MoveBottomToCenter()
    {
        goBackDim.SetActive(true);
        Move(new Vector3(0, fCanvasHeight * -1, rectTrans.anchoredPosition3D.z),
             new Vector3(0, 0, rectTrans.anchoredPosition3D.z),
             BQDataManager.Instance.aniCurveSet.acSlidingUpPopup, false);
    }
    public void MoveTopToCenter()
    {
        Move(new Vector3(0, fCanvasHeight * 1, rectTrans.anchoredPosition3D.z),
             new Vector3(0, 0, rectTrans.anchoredPosition3D.z),
             BQDataManager.Instance.aniCurveSet.acSlidingDownPopup, false);
    }
    public void ScaleUp()
    {
        Scale(new Vector3(0.5f, 0.5f, 0.5f),
              new Vector3(1.0f, 1.0f, 1.0f),false);
    }
    /// <summary>
    /// Hides at once with no tween and leaves isTweening as it was.
    /// </summary>
    public void ScaleDown()
    {
        gameObject.SetActive(false);
    }

    void Move(Vector3 from, Vector3 to, AnimationCurve curve, bool bHideAfterTween)
    {        
        isTweening = true;
        gameObject.SetActive(true);
        // The frame snaps to the start position first, so the slide begins from a known place
        // wherever an earlier tween left it.
        rectTrans.anchoredPosition3D = from;
        // True takes the close path, which plays the close sound and deactivates the popup once
        // the slide ends.
        if (bHideAfterTween)
        {
            BQSoundManager.Instance.PlaySfx("ui_menu_close", false);
            LeanTween.move(rectTrans, to, BQDataManager.Instance.aniCurveSet.fSlidingTime).setEase(curve)
             .setOnComplete(() =>
             {
                 gameObject.SetActive(false);
                 isTweening = false;
             });
        }
        else
        {
            BQSoundManager.Instance.PlaySfx("ui_menu_open", false);

            LeanTween.move(rectTrans, to, BQDataManager.Instance.aniCurveSet.fSlidingTime).setEase(curve)
            .setOnComplete(() =>
            {
                isTweening = false;
            });
        }
    }

    void Scale(Vector3 from, Vector3 to, bool bHideAfterTween)
    {
        isTweening = true;
        gameObject.SetActive(true);
        if(goBackDim != null)
            goBackDim.SetActive(true);
        // With bUserTweenAni false the frame starts at its final scale, so the tween still runs
        // and its callback still fires, but nothing visibly changes.
        if (bUserTweenAni) {
            rectTrans.localScale = from;
        }
        else{
            rectTrans.localScale = to;
        }

        if (bHideAfterTween)
        {
            BQSoundManager.Instance.PlaySfx("ui_popup_close", false);
            LeanTween.scale(rectTrans, to, BQDataManager.Instance.aniCurveSet.fScaleTime).setEase(BQDataManager.Instance.aniCurveSet.acScalePopup)
            .setOnComplete(() =>
            {
                isTweening = false;
                // popupCloseType decides whether the closed popup is hidden or destroyed; any
                // other value leaves it active.
                if (popupCloseType == POPUP_CLOSE_TYPE.PCT_HIDE)
                {
                    gameObject.SetActive(false);
                }
                else if (popupCloseType == POPUP_CLOSE_TYPE.PCT_DESTROY)
                {
                    Destroy(gameObject);
                }
            });
        }
        else
        {
            BQSoundManager.Instance.PlaySfx("ui_popup_open", false);
            LeanTween.scale(rectTrans, to, BQDataManager.Instance.aniCurveSet.fScaleTime).setEase(BQDataManager.Instance.aniCurveSet.acScalePopup)
            .setOnComplete(() =>
            {
                isTweening = false;
            });
        }
    }
}
