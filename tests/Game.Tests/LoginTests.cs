/*
 * Drives login from the Intro scene through the login view's buttons, against the local server
 * that Play starts for each test. Each test checks where login ends (Main loaded or not), the
 * account and account type saved in PlayerPrefs, and the user held by BQDataManager. Play's
 * constructor gives every test a fresh engine, a prefs file of its own and a new server. The
 * version test replaces that server through the same field, so Play's Dispose stops the
 * replacement.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests : Play
{
	[Fact]
	public void GuestSignsUpLogsInAndReachesMain()
	{
		// LoginAsGuest already asserts that Main is loaded, so the asserts below only check the
		// state that login left behind.
		LoginAsGuest();
		UserInfo me = BQSingleton<BQDataManager>.Instance.myUserInfo;
		// The account saved under "bq_account" must be the one the data manager holds, because a
		// later start logs in with that saved value.
		Assert.Equal(PlayerPrefs.GetString("bq_account"), me.user_account);
		Assert.Equal("guest", PlayerPrefs.GetString("bq_acc_type"));
		// A new guest starts with 150,000 chips and a pending welcome bonus, and no engine error
		// is logged on the way.
		Assert.Equal(150000, me.chip);
		Assert.True(BQSingleton<BQDataManager>.Instance.HasWelcomeBonus);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SavedAccountLogsInByItselfUntilForgotten()
	{
		LoginAsGuest();
		string account = PlayerPrefs.GetString("bq_account");
		// Engine.Reset leaves PlayerPrefs.path unchanged, so the saved account survives this
		// restart. Scenes are registered again after the reset, in the same order Play's
		// constructor uses.
		Engine.Reset();
		Scenes.Register();
		Engine.Start("Intro");
		// No button is pressed here: the three seconds give Intro time to log in with the saved
		// account by itself.
		Engine.Run(3f);
		Assert.True(Loaded("Main"));
		Assert.Equal(account, BQSingleton<BQDataManager>.Instance.myUserInfo.user_account);
		// This is the account's second login, so it is no longer counted as a first one.
		Assert.False(BQSingleton<BQDataManager>.Instance.IsFirstLogin);

		Engine.Reset();
		Scenes.Register();
		Engine.Start("Intro");
		Engine.Run(0.5f);
		// Deleting the settings from the login view must clear the saved account, so the next
		// start would not log in by itself.
		UILoginView.active.OnDeleteSettingsBtn();
		Assert.Equal("", PlayerPrefs.GetString("bq_account"));
	}

	[Fact]
	public void FacebookSignsUpWithTheSignedInUser()
	{
		Engine.Start("Intro");
		Engine.Run(0.5f);
		UILoginView.active.OnFacebookLoginBtn();
		Engine.Run(1f);
		Assert.True(Loaded("Main"));
		UserInfo me = BQSingleton<BQDataManager>.Instance.myUserInfo;
		Assert.True(me.IsFacebookUser());
		// The nickname comes from the Facebook account used for sign-up, and the account type is
		// saved as "facebook".
		Assert.Equal("Facebook User", me.nickname);
		Assert.Equal("facebook", PlayerPrefs.GetString("bq_acc_type"));
	}

	/// <summary>
	/// With latest 2.0.0 and min 1.0.0, the warning offers Later. With min also raised to 2.0.0,
	/// the Later button is hidden and the client cannot go on.
	/// </summary>
	[Theory]
	[InlineData("2.0.0", "1.0.0", true)]
	[InlineData("2.0.0", "2.0.0", false)]
	public void OlderClientIsWarnedAndMayGoOnOnlyIfNotMustUpdate(string latest, string min, bool mayGoOn)
	{
		// The server from Play's constructor is stopped first, so the one started from the edited
		// seed can take its place.
		server.Stop();
		string seed = Path.GetTempFileName();
		// Each Replace matches the seed's exact text, including the space after the colon. Text in
		// any other format is left unchanged at 1.0.0.
		File.WriteAllText(seed, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "seed.json"))
			.Replace("\"latest_version\": \"1.0.0\"", "\"latest_version\": \"" + latest + "\"")
			.Replace("\"min_version\": \"1.0.0\"", "\"min_version\": \"" + min + "\""));
		server = Scenes.StartServer(seed);
		Engine.Start("Intro");
		Engine.Run(0.5f);
		UILoginView.active.OnGuestLoginBtn();
		Engine.Run(1f);
		Assert.True(UIUpdateClientWarningPop.active.gameObject.activeInHierarchy);
		Assert.Equal(mayGoOn, UIUpdateClientWarningPop.active.btnLater.gameObject.activeInHierarchy);
		// In both cases the popup holds login back before Main is loaded.
		Assert.False(Loaded("Main"));
		if (mayGoOn)
		{
			UIUpdateClientWarningPop.active.OnLaterBtn();
			Engine.Run(1f);
			Assert.True(Loaded("Main"));
		}
		File.Delete(seed);
	}

	[Fact]
	public void NoServerShowsConnectionFailAndTheManualButtons()
	{
		// The server is told to stop through its command line, which answers "ok". The guest login
		// that follows then finds no connection.
		Assert.Equal("ok", server.HandIn("stop"));
		Engine.Start("Intro");
		Engine.Run(0.5f);
		UILoginView.active.OnGuestLoginBtn();
		Engine.Run(0.5f);
		// The expected text is looked up through the localization manager, so the check follows
		// the current language. The surrounding quotes make it match a whole text in Screen's
		// output.
		Assert.Contains("\"" + SmartLocalization.LanguageManager.Instance.GetTextValue("Network.ConnectionFail") + "\"", Screen());
		Assert.True(UILoginView.active.goManualLogin.activeInHierarchy);
	}

	[Fact]
	public void LoginErrorForgetsTheSavedAccount()
	{
		Engine.Start("Intro");
		Engine.Run(0.5f);
		// The account is saved before Login is called, so the test can see it forgotten once the
		// server refuses "nobody".
		PlayerPrefs.SetString("bq_account", "nobody");
		UIBaseScene.active.Login("127.0.0.1", 9933, "nobody", "");
		Engine.Run(0.5f);
		Assert.Equal("", PlayerPrefs.GetString("bq_account"));
		Assert.True(UILoginView.active.goManualLogin.activeInHierarchy);
		Assert.False(Loaded("Main"));
	}
}
