/*
 * Alert asking the user to log in with Facebook. The login button resets the data manager, deletes
 * the stored bq_account key, logs out of Facebook and returns to the Intro scene, where login
 * starts again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIFacebookAlertPop : UIBasePop
{
	public static UIFacebookAlertPop active = null;

    public override void Awake()
    {
        base.Awake();
        active = this;
    }

    public void OnFacebookLoginBtn()
    {
        // Data and the saved account are cleared before the scene change, so the Intro scene does
        // not start with the old account's state.
        BQSingleton<BQDataManager>.Instance.InitData();

        PlayerPrefs.DeleteKey("bq_account");

        Facebook.Unity.FB.LogOut();
        BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
