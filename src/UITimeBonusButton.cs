/*
 * Time-bonus button: while enabled it redraws the remaining time once a second from eventInfo,
 * either as a filling clock image with a claim button or, without imgTime, as text that turns into
 * "GET". Claiming stops the refresh and sends the server request; ShowClaimResult floats the
 * reward text up, fades it out and restarts the refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimeBonusButton : MonoBehaviour {
    public Text		txtTime;
    public Text		txtRewardAmount;
    public Image	imgTime;
    public Button	btnTimesUp;

    public float	fRewardMoveDistance;	// 보상 글자가 올라가는 거리

    public string	strButtonType;			// 보상 받고 나서 다시 활성화 시킬 버튼의 종류

    private Vector3	orgPosReward;

    void Start()
    {
        orgPosReward = txtRewardAmount.rectTransform.anchoredPosition3D;
    }



    void OnEnable()
    {
        StartRefreshInfo();
    }

    void OnDisable()
    {
        CancelInvoke("RefreshInfo");
    }


    void RefreshInfo()
    {
        txtTime.text = BQUtil.GetTimeString(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in);

        if(imgTime != null)
        {
            // Zero still shows the timer; only a negative value swaps in the claim button.
            if(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in >= 0)
            {
                txtTime.gameObject.SetActive(true);
                imgTime.gameObject.SetActive(true);
                btnTimesUp.gameObject.SetActive(false);
            }
            else
            {
                txtTime.gameObject.SetActive(false);
                imgTime.gameObject.SetActive(false);
                btnTimesUp.gameObject.SetActive(true);
            }

            // The fill is the elapsed share of the term: a term of 3,600 with 900 left gives 0.75.
            if(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max > 0) imgTime.fillAmount = (float)(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max-BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in) / (float)BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max;
            else imgTime.fillAmount = 0;
        }
        else
        {
            // Without imgTime, "GET" replaces the time text from 0 downward.
            if(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in <= 0) txtTime.text = "GET";
        }
    }

    public void StartRefreshInfo()
    {
        // Cancelling first keeps a single one-second repeat when this runs while one is already
        // active.
        if(IsInvoking("RefreshInfo")) CancelInvoke("RefreshInfo");
        InvokeRepeating ("RefreshInfo", 0, 1);
    }

    public void OnTimesUpBtn()
    {

        CancelInvoke("RefreshInfo");
        BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn = strButtonType;
        UIBaseScene.active.SendToServer_ReqClaimTimeBonus();
    }

    public void ShowClaimResult(long nRewardAmount)
    {
        // The text goes back to the position cached in Start and running tweens are cancelled, so
        // back-to-back claims each start from the same place.
        txtRewardAmount.rectTransform.anchoredPosition3D = orgPosReward;
        txtRewardAmount.text = BQUtil.ConvertGoldstring(nRewardAmount, true);

        LeanTween.cancel(txtRewardAmount.gameObject);
        // txtRewardAmount needs a CanvasGroup; its alpha is reset to 1 before the one-second rise,
        // after which a second one-second tween fades it to 0.
        CanvasGroup cg = txtRewardAmount.gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        LeanTween.moveY(txtRewardAmount.rectTransform, txtRewardAmount.rectTransform.anchoredPosition3D.y + fRewardMoveDistance, 1.0f).setEase(LeanTweenType.easeOutSine).setOnComplete(
            ()=>
            {
                LeanTween.alphaCanvas(cg, 0, 1.0f);
            }
        );


        // 타임보너스 버튼 새로고침
        StartRefreshInfo();
    }
}
