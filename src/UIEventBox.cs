/*
 * Animated event menu in the lobby. Start shows the time bonus button only for Facebook users.
 * Each menu button opens its feature, or the Facebook alert for users who may not use it, and then
 * plays the close animation. The animation's end event deactivates the box.
 */
using UnityEngine;

public class UIEventBox : MonoBehaviour
{
    public Animator anim;
    public GameObject goTimeBonusBtn;

    void Start()
    {
        // The time bonus button is shown only for Facebook users.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            goTimeBonusBtn.SetActive(true);
        }
        else
        {
            goTimeBonusBtn.SetActive(false);
        }
    }

    public void OnEventNewsBtn()
    {
        // 닫이전에 미니 만들기 뒤에 이벤트 뉴스 띄우기. 2014-09-09
        UIMainLobbyView.active.ActiveEventNewsPop(false);
        // The event news popup is opened with bAuto false, so closing it does not continue the
        // automatic popup chain.
        CloseEventBox();
    }

    public void OnDailyBonusBtn()
    {
        // 연속접속 이벤트 시작하면 비로그인은 보상 해주고 로그인 시키는 걸루 2014-10-01
        if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            UIDailyBonusPop.active.ActivePop();
            UIDailyBonusPop.active.SetInfo(false);
        }
        else
        {
            UIFacebookAlertPop.active.ActivePop();
        }

        CloseEventBox();
    }

    public void OnWheelOfBonusBtn()
    {
        // 연속접속 이벤트 시작하면 비로그인은 보상 해주고 로그인 시키는 걸루 2014-10-01
        if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            UIBaseScene.active.SendToServer_ReqWheelInfo();
        }
        else
        {
            UIFacebookAlertPop.active.ActivePop();
        }

        CloseEventBox();
    }

    public void OnTimeBonusBtn()
    {
    }

    public void CloseEventBox()
    {
        // Only starts the animation. The box stays active until OnCloseAniFinished runs.
        anim.SetTrigger("close");
    }

    public void OnCloseBtn()
    {
        CloseEventBox();
    }

    // 닫히는 애니 끝났을 경우
    public void OnCloseAniFinished()
    {
        // Runs as the animation event at the end of the close animation.
        base.gameObject.SetActive(false);
    }
}
