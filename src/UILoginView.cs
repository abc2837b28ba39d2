/*
 * Login view that chooses between automatic and manual login. On activation it initializes the
 * Facebook SDK, then retries a saved account from PlayerPrefs as guest or Facebook, or shows the
 * manual buttons if none is saved. The Facebook path fetches the access token and profile name
 * first. Every path ends in UIBaseScene.active.SignUp, where an empty token means a guest account.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SmartLocalization;
using Sfs2X.Entities.Data;

public class UILoginView : UIBaseView
{
	public static UILoginView active;
	public GameObject goManualLogin;
	public GameObject goAutoLogin;
	public Text txtVersion;

	/// <summary>
	/// Account read from "bq_account"; an empty value means no earlier login.
	/// </summary>
	public string strAccount = string.Empty;
	public string strFbToken = string.Empty;


	//--------------------------------------------------------------------------------------------------
	void Awake ()
	{
		active = this;
	}


	//--------------------------------------------------------------------------------------------------
	public override void NotifyActive ()
	{
		base.NotifyActive ();

		txtVersion.text = "Ver " + BQSingleton<BQDataManager>.Instance.configData.clientVersion;
		// Both panels start hidden and stay hidden until the SDK init callback picks one.
		goAutoLogin.SetActive (false);
		goManualLogin.SetActive (false);
		
		strAccount = PlayerPrefs.GetString ("bq_account");

		// 이전에 로그인한 기억이 있으면 페북로그인을 시도함
		if (!FB.IsInitialized) {
			FB.Init (FacebookInitCallback, OnHideUnity);
		} else {
			// When the SDK is already initialized, the callback is called directly instead of
			// through FB.Init.
			FB.ActivateApp();
			FacebookInitCallback ();
		}
	}
	

	//--------------------------------------------------------------------------------------------------
	private void FacebookInitCallback() {
		if (FB.IsInitialized) {
			FB.ActivateApp();

			if (string.IsNullOrEmpty (strAccount)) {
				goManualLogin.SetActive (true); // 메뉴얼(게스트, FB) 로그인 화면 노출
				goAutoLogin.SetActive (false);
			} else {
				goManualLogin.SetActive (false);
				goAutoLogin.SetActive (true); // 자동 로그인 화면 노출

				if (PlayerPrefs.GetString ("bq_acc_type") == "guest") {
					// Guest auto-login signs up after 2 seconds. Invoke finds the method by name,
					// so renaming OnGuestLoginBtn would break this call.
					Invoke ("OnGuestLoginBtn", 2.0f);
				} else {
					// facebook 로그인
					FacebookLogin ();
				}
			}
		} else {
			BQUtil.DebugLog ("Failed to Initialize the Facebook SDK");
		}
	}


	//--------------------------------------------------------------------------------------------------
	public void OnFacebookLoginBtn () {
		FacebookLogin ();
	}

	/// <summary>
	/// Does nothing when the SDK is not initialized. An existing Facebook session skips the
	/// permission dialog.
	/// </summary>
	private void FacebookLogin() {
		if (FB.IsInitialized) {
			if (FB.IsLoggedIn) {
				// Already Logged in
				FacebookLoginPostProcess ();
			} else {
				List<string> perms = new List<string>();
				perms.Add ("public_profile");
				perms.Add ("email");
				perms.Add ("user_friends");
				FB.LogInWithReadPermissions (perms, FacebookAuthCallback);	// Read권한	
			}
		}
	}

	private void FacebookLoginPostProcess ()
	{
		// The token string is kept because SignUp needs it after the Graph request finishes.
		AccessToken accessToken = AccessToken.CurrentAccessToken;
		BQUtil.DebugLog (accessToken.UserId);

		this.strFbToken = accessToken.TokenString;

		// user_name 그래프 쿼리 날려 페북 이름 가져오기
		FB.API ("/me?fields=name,token_for_business", HttpMethod.GET, FacebookUserNameCallback);
	}

	private void FacebookAuthCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			FacebookLoginPostProcess ();
		} else {
			BQUtil.DebugLog ("User cancelled login");
			UIBaseScene.active.ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue ("Network.ConnectionFail"));
			goAutoLogin.SetActive (false);
			goManualLogin.SetActive (true); // 로그인 뷰 메뉴얼 로그인 화면 유지
		}
	}

	private void FacebookUserNameCallback(IResult result)
	{
		// On success, stores token_for_business and signs up with the Facebook name. On error, it
		// falls back to the manual login screen.
		if (result.Error == null)
		{
			// token_for_business 값을 BQDataManager에 저장함
			BQSingleton<BQDataManager>.Instance.myTokenForBusiness = result.ResultDictionary["token_for_business"].ToString ();

			UIBaseScene.active.SignUp (result.ResultDictionary ["name"].ToString(), strFbToken);
		}
		else
		{
			BQUtil.DebugLog (result.Error);
			UIBaseScene.active.ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue ("Network.ConnectionFail"));
			goAutoLogin.SetActive (false);
			goManualLogin.SetActive (true); // 로그인 뷰 메뉴얼 로그인 화면 유지
		}
	}

	void OnHideUnity(bool isGameShown){
		BQUtil.DebugLog ("Is game shown: " + isGameShown);
	}


	//--------------------------------------------------------------------------------------------------
	public void OnGuestLoginBtn() {
		// Guest sign-up with a generated nickname and an empty token, which UIIntroScene treats as
		// a guest account.
		UIBaseScene.active.SignUp(BQUtil.GenerateNickname(), string.Empty);
	}
	
	// 자동 로그인 실패 시 설정 초기
	public void OnDeleteSettingsBtn ()
	{
		// Clears every saved key, including the account and its type, so the next activation shows
		// manual login.
		PlayerPrefs.DeleteAll ();
	}
}
