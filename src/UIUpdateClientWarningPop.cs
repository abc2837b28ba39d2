/*
 * Update warning shown after signup when the server reports a newer client. It keeps the signup
 * reply so "Later" can continue the login with it. Forced mode hides the Later button and centers
 * the update button horizontally.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Sfs2X.Entities.Data;

public class UIUpdateClientWarningPop : UIBasePop {
	public static UIUpdateClientWarningPop active;

	public Text txtMessage;
	public Button btnLater;
	public RectTransform rtUpdateBtn;

	private Vector3 posOrg;
	private ISFSObject signupResponse;

	public override void Awake () {
		base.Awake ();

		active = this;

		// Saves the update button's starting position, so optional mode can restore it after
		// forced mode has moved it.
		this.posOrg = rtUpdateBtn.anchoredPosition3D;
	}
	
	// Update Version 정보를 노출하는 로케일 정보 셋팅
	public void SetInfo (bool bForceUpdate, ISFSObject dt) {
		this.signupResponse = dt;

		if (bForceUpdate) {
			txtMessage.text = LanguageManager.Instance.GetTextValue ("Update.Required");
			btnLater.gameObject.SetActive (false);
			// Setting x to 0 centers the button within its anchors; y and z keep their saved
			// values.
			rtUpdateBtn.anchoredPosition3D = new Vector3 (0f, this.posOrg.y, this.posOrg.z);
		} else {
			txtMessage.text = LanguageManager.Instance.GetTextValue ("Update.Select");
			btnLater.gameObject.SetActive (true);
			rtUpdateBtn.anchoredPosition3D = this.posOrg;
		}
	}

	//--------------------------------------------------------------------------------------------------
	public void OnLaterBtn () {
		// Resumes the normal login path with the saved reply, as if no update had been reported.
		UIBaseScene.active.Login (signupResponse);
		ClearPop ();
	}
	
	//--------------------------------------------------------------------------------------------------
	public void OnUpdateBtn () {
		// Opens the store page for the app.
		Application.OpenURL ("market://details?id=com.ralvarel.domino99");
	}
}
