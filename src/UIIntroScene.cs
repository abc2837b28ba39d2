/*
 * Drives a two-stage connect from the intro scene. SignUp opens a temporary SmartFox connection to
 * the signup zone, and that zone's "sign_up" extension reply carries a game server address.
 * Login(ISFSObject) stores the reply's account and passes the address to Login(string,int,...),
 * which opens a second connection to the game server. Both stages share the sfs field, which
 * Update pumps each frame because ThreadSafeMode queues events for the main thread. After the game
 * server accepts the login, the connection is handed to BQNetManager and the
 * "welcome_to_domino_99" reply loads the Main scene.
 */
using UnityEngine;
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using SmartLocalization;

public class UIIntroScene : UIBaseScene
{
	/// <summary>
	/// Connection for the current stage. It is set to null when a stage ends or fails, which stops
	/// Update from pumping it.
	/// </summary>
	private SmartFox sfs;
	private string strUserId;
	private string strNickname;
	private string strFbToken;

	//--------------------------------------------------------------------------------------------------
	public override void Awake() {
		base.Awake ();

		// Drops any connection left from an earlier session, so the intro starts unconnected.
		if (BQSingleton<BQNetManager>.Instance.smartFox != null)
		{
			BQSingleton<BQNetManager>.Instance.smartFox.Disconnect();
		}
	}
	
	
	//--------------------------------------------------------------------------------------------------
	public override void Start() {
		base.Start();

		UILoginView.active.SetCurView();
	}


	//--------------------------------------------------------------------------------------------------
	public override void SignUp(string strNick, string strToken) {
		// Kept in fields because the connection callback runs later and needs them to build the
		// signup request.
		strNickname = strNick;
		strFbToken = strToken;

		base.SignUp(strNick, strToken);

		ConfigData cfg = BQSingleton<BQNetManager>.Instance.GetSignupConfigData ();
		sfs = new SmartFox();
		// With ThreadSafeMode on, events wait in a queue until ProcessEvents runs in Update, so
		// the handlers below run on the main thread.
		sfs.ThreadSafeMode = true;
		sfs.AddEventListener (SFSEvent.CONNECTION, OnConnectionForSignup);
		sfs.AddEventListener (SFSEvent.CONNECTION_LOST, OnConnectionLostForSignup);
		sfs.AddEventListener (SFSEvent.LOGIN, OnSignup);
		sfs.AddEventListener (SFSEvent.LOGIN_ERROR, OnSignupError);
		sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		sfs.Connect (cfg);
	}

	/// <summary>
	/// Connection result for the signup stage. On success it sends a LoginRequest to the "BQSignup"
	/// zone with an empty user name, carrying the OS, client version and account fields as
	/// parameters.
	/// </summary>
	void OnConnectionForSignup (BaseEvent evt) {
		BQPlugin.ShowProgress (false);

		if ((bool)evt.Params["success"]) {
			ISFSObject param = new SFSObject();
			param.PutUtfString ("loginOs", BQUtil.GetOSString ());
			param.PutUtfString ("version", BQSingleton<BQDataManager>.Instance.configData.clientVersion);
			// Guest sign-up sends the device id; if it is empty, no request is sent and the
			// connection is closed as a failed one.
			if (string.IsNullOrEmpty (strFbToken)) {
				param.PutUtfString ("type_account", "guest");
				param.PutUtfString ("nick", strNickname);
				string strDeviceId = BQPlugin.GetDeviceID ();
				param.PutUtfString ("device_id", strDeviceId);

				if (!string.IsNullOrEmpty (strDeviceId)) {
					sfs.Send (new LoginRequest ("", "", "BQSignup", param));
				} else {
					sfs.RemoveAllEventListeners();
					sfs.Disconnect ();
					sfs = null;
					ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue ("Network.ConnectionFail"), null, true);
				}
			} else {
				// Facebook sign-up sends the token instead of a nickname or device id.
				param.PutUtfString ("type_account", "facebook");
				param.PutUtfString ("fb_token", strFbToken);

				if (!string.IsNullOrEmpty (strFbToken)) {
					sfs.Send (new LoginRequest ("", "", "BQSignup", param));
				}
			}
		} else {
			// 연결 실패
			sfs.RemoveAllEventListeners();
			sfs.Disconnect ();
			sfs = null;
			
			ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue ("Network.ConnectionFail"), null, true);
			// On failure the login view swaps back to the manual login buttons, so the user can
			// try again.
			UILoginView.active.goManualLogin.SetActive (true);
			UILoginView.active.goAutoLogin.SetActive (false);
		}
	}
	
	/// <summary>
	/// Removes all listeners on any loss, but shows the message pop only when the reason is not
	/// MANUAL.
	/// </summary>
	void OnConnectionLostForSignup (BaseEvent evt) {
		sfs.RemoveAllEventListeners();
		
		string reason = (string)evt.Params ["reason"];
		
		if (reason != ClientDisconnectionReason.MANUAL) {
			ActiveOneBtnMessagePop ("Connection was lost; reason is: " + reason, null, true);
		}
	}

	/// <summary>
	/// Once the signup zone accepts the login, an empty "sign_up" extension request asks for the
	/// account. The reply is handled in OnExtensionResponse.
	/// </summary>
	void OnSignup (BaseEvent evt) {
		SFSObject param = new SFSObject();
		sfs.Send (new ExtensionRequest ("sign_up", param));
	}
	
	void OnSignupError (BaseEvent evt) {
		sfs.Disconnect();
		sfs.RemoveAllEventListeners();
		sfs = null;
		
		ActiveOneBtnMessagePop("Signup failed: " + (string)evt.Params["errorMessage"], null, true);
	}


	//--------------------------------------------------------------------------------------------------
	public override void Login (string strAddr, int nPort, string strId, string strToken) {
		base.Login(strAddr, nPort, strId, strToken);

		// The id and token are kept for OnConnectionForLogin, which sends them once the socket is
		// up.
		this.strUserId = strId;
		this.strFbToken = strToken;

		ConfigData cfg = BQSingleton<BQNetManager>.Instance.GetLoginConfigData (strAddr, nPort);
		sfs = new SmartFox();
		sfs.ThreadSafeMode = true;
		sfs.AddEventListener (SFSEvent.CONNECTION, OnConnectionForLogin);
		sfs.AddEventListener (SFSEvent.CONNECTION_LOST, OnConnectionLostForLogin);
		sfs.AddEventListener (SFSEvent.CONNECTION_RETRY, OnConnectionRetryForLogin);
		sfs.AddEventListener (SFSEvent.CONNECTION_RESUME, OnConnectionResumeForLogin);
		sfs.AddEventListener (SFSEvent.LOGIN, OnLogin);
		sfs.AddEventListener (SFSEvent.LOGIN_ERROR, OnLoginError);
		sfs.AddEventListener (SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
		sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		sfs.Connect (cfg);

		// The progress overlay stays up until the connection callback hides it.
		BQPlugin.ShowProgress(true, LanguageManager.Instance.GetTextValue ("Network.Connecting"));
	}

	void OnConnectionForLogin (BaseEvent evt) {
		BQPlugin.ShowProgress (false);

		if ((bool)evt.Params["success"]) {
			ISFSObject param = new SFSObject();
			param.PutUtfString ("loginOs", BQUtil.GetOSString ());
			if (string.IsNullOrEmpty (strFbToken)) {
				param.PutUtfString ("type_account", "guest");
				param.PutUtfString ("device_id", BQPlugin.GetDeviceID ());
			} else {
				param.PutUtfString ("type_account", "facebook");
				param.PutUtfString ("fb_token", strFbToken);
			}
			// Logs in to the "BQServer" zone with the account id as user name and no password. The
			// account type follows the same guest-or-Facebook rule as signup.
			sfs.Send(new LoginRequest(strUserId, null, "BQServer", param));
		} else {
			// 연결 실패
			sfs.RemoveAllEventListeners();
			sfs.Disconnect ();
			sfs = null;

			ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue ("Network.ConnectionFail"), null, true);
			UILoginView.active.goManualLogin.SetActive (true);
			UILoginView.active.goAutoLogin.SetActive (false);
		}
	}

	void OnConnectionLostForLogin (BaseEvent evt) {
		sfs.RemoveAllEventListeners();
		
		string reason = (string)evt.Params ["reason"];

		if (reason != ClientDisconnectionReason.MANUAL) {
			ActiveOneBtnMessagePop("Connection was lost; reason is: " + reason, null, true);
		}
	}

	/// <summary>
	/// The retry and resume callbacks only show or hide the progress overlay while the library
	/// reconnects.
	/// </summary>
	void OnConnectionRetryForLogin (BaseEvent evt) {
		BQPlugin.ShowProgress (true, "Connection retry");
	}

	void OnConnectionResumeForLogin (BaseEvent evt) {
		BQUtil.DebugLog ("Connection resume");
		BQPlugin.ShowProgress (false);
	}

	void OnLogin (BaseEvent evt) {
		// Publishes the connection through BQNetManager, where OnUserVarUpdate reads it. The sfs
		// field still holds the same connection, so Update keeps delivering its events here.
		BQSingleton<BQNetManager>.Instance.smartFox = sfs;
	}

	void OnLobbyNotFoundOkBtn ()
	{
		Application.Quit ();
	}

	void OnLoginError (BaseEvent evt) {
		sfs.Disconnect();
		sfs.RemoveAllEventListeners();
		sfs = null;

		// Deleting the saved account makes the login view choose manual login next time, instead
		// of retrying this account automatically.
		PlayerPrefs.DeleteKey ("bq_account");

		UILoginView.active.goAutoLogin.SetActive (false);
		UILoginView.active.goManualLogin.SetActive (true);
	}

	public override void OnUserVarUpdate(BaseEvent evt)
	{
		base.OnUserVarUpdate (evt);

		User user = (User)evt.Params["user"];
		// Only changes to this client's own variables rebuild myUserInfo from smartFox.MySelf and
		// pass its account and level to Tapjoy.
		if (user.IsItMe) {
			BQSingleton<BQDataManager>.Instance.myUserInfo = new UserInfo (BQSingleton<BQNetManager>.Instance.smartFox.MySelf);
			TapjoyUnity.Tapjoy.SetUserID (BQSingleton<BQDataManager>.Instance.myUserInfo.user_account);
			TapjoyUnity.Tapjoy.SetUserLevel (BQSingleton<BQDataManager>.Instance.myUserInfo.level);
		}
	}

	//--------------------------------------------------------------------------------------------------
	public override void OnExtensionResponse(BaseEvent evt)
	{
		base.OnExtensionResponse (evt);

		try 
		{
			string cmd = (string)evt.Params["cmd"];
			ISFSObject param = (SFSObject)evt.Params["params"];

			// Responses with no parameters, or carrying "error_obj", are ignored here.
			if (param == null)
			{
				return;
			}
			
			if (param.ContainsKey("error_obj"))
			{
				return;
			}

			if (cmd == "sign_up")
			{
				// The signup connection has served its purpose once the account arrives, so it is
				// closed before the next step.
				sfs.RemoveAllEventListeners();
				sfs.Disconnect ();
				sfs = null;
	
				BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("Login");

				string strVersionStatus = param.GetUtfString ("version_status");
				// "update_available" shows the optional update pop and "must_update" the forced
				// one. Both hand the reply to the pop so the login can continue later; any other
				// status logs in at once.
				if (strVersionStatus == "update_available") {
					UIUpdateClientWarningPop.active.ActivePop ();
					UIUpdateClientWarningPop.active.SetInfo (false, param);
				} else if (strVersionStatus == "must_update") {
					UIUpdateClientWarningPop.active.ActivePop ();
					UIUpdateClientWarningPop.active.SetInfo (true, param);
				} else {
					Login (param);
				}
			}

			if (cmd == "welcome_to_domino_99")
			{
				// The welcome flags and URLs are stored before the scene change, so the Main scene
				// can read them.
				BQSingleton<BQDataManager>.Instance.HasWelcomeBonus = param.GetBool("has_welcomebonus");
				BQSingleton<BQDataManager>.Instance.is_tutorial_done = param.GetBool("is_tutorial_done");
				BQSingleton<BQDataManager>.Instance.IsFirstLogin = param.GetBool("is_first_login");
				BQSingleton<BQDataManager>.Instance.IsJudgementday = param.GetBool("is_judgementday");
				BQSingleton<BQDataManager>.Instance.IsXimpayOn = param.GetBool("ximpay");
				BQSingleton<BQNetManager>.Instance.strXimpayUrl = param.GetUtfString("ximpay_url");
				BQSingleton<BQNetManager>.Instance.strEventNewsUrl = param.GetUtfString("eventnews_url");

				BQSingleton<BQSceneManager>.Instance.ChangeScene ("Main");
			}
		}
		catch(Exception e)
		{
			// Any exception here, such as a failed cast, is logged and the response dropped.
			Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
		}
	}
	
	
	//--------------------------------------------------------------------------------------------------
	public override void Login(ISFSObject dt) {
		base.Login (dt);

		// Saves the account and its type for the next launch's auto-login, then connects to the
		// game server named in the reply. It reuses the token kept from signup, which is empty for
		// guests.
		if (dt != null) {
			PlayerPrefs.SetString ("bq_account", dt.GetUtfString ("account"));
			PlayerPrefs.SetString ("bq_acc_type", dt.GetUtfString ("type_account"));

			string strServerIp = dt.GetUtfString ("gameserver_ip");
			int nServerPort = dt.GetInt ("gameserver_port");
			Login(strServerIp, nServerPort, dt.GetUtfString ("account"), strFbToken);
		}
	}
	
	
	//--------------------------------------------------------------------------------------------------
	public override void Update() {
		base.Update();
		
		// Both connection stages depend on this call for their events to be delivered.
		if (sfs != null)
		{
			sfs.ProcessEvents();
		}
	}
	
}
