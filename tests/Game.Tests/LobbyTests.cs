/*
 * Covers the main lobby after a guest or Facebook login: balances and version, the welcome, daily
 * and time bonuses, the wheel of bonus, options and sounds, web views for news and payment, pushed
 * alarms and notices, linking a guest to Facebook, and a lost connection. Tests press buttons by
 * calling handlers and advance game time with Engine.Run. They steer the server through the
 * per-account lobby state of server.Lobby(Me) and through text commands given to server.HandIn.
 * Restart reloads the game on the same phone and server, so a later part of a test sees the prefs
 * and server state the earlier part left.
 */
using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class LobbyTests : Play
{
	static BQDataManager Data { get { return BQSingleton<BQDataManager>.Instance; } }
	static long Chips { get { return Data.myUserInfo.chip; } }
	/// <summary>
	/// Server-side account of the signed-in player, looked up by the account string the client
	/// holds; it only exists after a login.
	/// </summary>
	Server.Account Me { get { return server.Accounts[Data.myUserInfo.user_account]; } }
	/// <summary>
	/// Uses activeInHierarchy, so an element under a hidden parent counts as not shown.
	/// </summary>
	static bool Shown(Component c) { return c.gameObject.activeInHierarchy; }
	/// <summary>
	/// Text of the one-button message popup while it is active, otherwise null, so a check against
	/// an expected message fails when no message is up.
	/// </summary>
	static string Message { get { return UIBaseScene.active.uiOneBtnMessagePop.gameObject.activeSelf ? UIBaseScene.active.uiOneBtnMessagePop.txtMessage.text : null; } }



	// A new start of the player on the same phone and server: the saved account signs in by itself.
	void Restart()
	{
		// Reset, register the scenes again, then start Intro; 3.5 seconds must be enough for the
		// saved login to reach Main, and on failure the screen dump becomes the assertion message.
		Engine.Reset();
		Scenes.Register();
		Engine.Start("Intro");
		Engine.Run(3.5f);
		Assert.True(Loaded("Main"), Screen());
	}

	void Spin(float seconds)
	{
		UIMinigameWheelPop.active.OnStartWheel();
		Engine.Run(seconds);
	}

	/// <summary>
	/// A guest starts with $150,000, 5 tickets and a $2,000 saved buy-in, sees the welcome bonus
	/// but no daily bonus, and the event news opens a web view that closing clears.
	/// </summary>
	[Fact]
	public void LobbyShowsMyBalancesThenTheGuestPromptChain()
	{
		LoginAsGuest();
		Engine.Run(1.5f);
		string screen = Screen();
		Assert.Contains("txtGold \"$150,000\"", screen);
		Assert.Contains("txtTicket \"5\"", screen);
		Assert.Contains("txtSavedBuyin \"$2,000\"", screen);
		Assert.Contains("txtVersion \"Ver 1.0.0\"", screen);
		Assert.True(Shown(UIWelcomeBonusPop.active));
		UIWelcomeBonusPop.active.OnOkBtn();
		Engine.Run(1f);
		Assert.False(Shown(UIDailyBonusPop.active));
		Assert.True(Shown(UIEventNewsPop.active));
		Assert.NotNull(AndroidJavaObject.webView);
		// Set before the news closes; after the close the tutorial scene must not be loaded.
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		UIEventNewsPop.active.OnCloseBtn();
		Engine.Run(1f);
		Assert.Null(AndroidJavaObject.webView);
		Assert.False(Loaded("Tutorial"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MyInfoShowsMyProfileAndPlayRecordFromTheServer()
	{
		LoginAsGuest();
		// hand_count is put into the server's play record before the panel opens and must come
		// back grouped as 1,234.
		server.Lobby(Me).PlayRecord.PutInt("hand_count", 1234);
		UIMainLobbyView.active.OnMyinfoBtn();
		Engine.Run(1f);
		UIMyInfoSlidingPop pop = UIMyInfoSlidingPop.active;
		Assert.True(Shown(pop));
		Assert.Equal(Data.myUserInfo.nickname, pop.uiPlayerInfoPan.txtNickname.text);
		Assert.Equal(Data.myUserInfo.user_account, pop.uiPlayerInfoPan.txtUserId.text);
		Assert.Equal("Lv.1", pop.uiPlayerInfoPan.txtLevel.text);
		Assert.Equal("1,234", pop.uiPlayRecordPan.txtHandCount.text);
	}

	/// <summary>
	/// Chips trace the daily bonus: 151000 after the first login, unchanged on a restart the same
	/// day, and 153000 once DailyDay is moved back one, a gain of 2000 on the second day in a row;
	/// moving it back two more starts the run again at index 1.
	/// </summary>
	[Fact]
	public void FacebookGetsWelcomeOnceAndADailyBonusADayCountingConsecutiveDays()
	{
		LoginAsFacebook();
		Engine.Run(1.5f);
		Assert.Equal(151000, Chips);
		UIWelcomeBonusPop.active.OnOkBtn();
		Engine.Run(1f);
		UIDailyBonusPop daily = UIDailyBonusPop.active;
		Assert.True(Shown(daily));
		Assert.Equal("1 days claimed, 6 days left.", daily.txtDayMsg.text);
		// Day one of the seven is marked received, day two not yet.
		Assert.True(Shown(daily.days[0].imgReceived));
		Assert.False(Shown(daily.days[1].imgReceived));

		Restart();
		Assert.Equal(151000, Chips);
		Assert.False(Data.HasWelcomeBonus);
		server.Lobby(Me).DailyDay--;
		Restart();
		Assert.Equal(2, Data.eventInfo.last_weekly_bonus_idx);
		Assert.Equal(153000, Chips);
		server.Lobby(Me).DailyDay -= 2;
		Restart();
		Assert.Equal(1, Data.eventInfo.last_weekly_bonus_idx);
	}

	/// <summary>
	/// Pressed early, the time bonus only shows a message; after 60 seconds of game time it pays
	/// $500, shows the amount on the left-menu button only, and the next term starts with a reset
	/// time between 58 and 60 seconds.
	/// </summary>
	[Fact]
	public void TimeBonusPaysWhenItsTermIsUpAndStartsTheNextOne()
	{
		LoginAsFacebook();
		UITimeBonusButton left = UIMainLobbyView.active.uiTimeBonusButtonInLeftMenu;
		long chips = Chips;
		left.OnTimesUpBtn();
		Engine.Run(0.5f);
		Assert.Equal("The time bonus is not ready yet", Message);
		Assert.Equal(chips, Chips);
		Assert.True(Shown(left.txtTime));
		Engine.Run(60f);
		Assert.True(Shown(left.btnTimesUp));
		left.OnTimesUpBtn();
		Engine.Run(0.5f);
		Assert.Equal(chips + 500, Chips);
		Assert.Equal("$500", left.txtRewardAmount.text);
		Assert.Equal("", UIMainLobbyView.active.uiTimeBonusButtonInEventMenu.txtRewardAmount.text);
		Assert.InRange(Data.eventInfo.time_bonus_resets_in, 58, 60);
		Assert.False(Shown(left.btnTimesUp));
	}

	/// <summary>
	/// Each spin costs one ticket and pays where the wheel stops: the first pays 2000 at X2, three
	/// spins pay 5000 in all and raise the wheel to level 2.
	/// </summary>
	[Fact]
	public void WheelSpinsCostTicketsPayTheStopAndLevelUp()
	{
		LoginAsFacebook();
		UIMainLobbyView.active.uiEventBox.OnWheelOfBonusBtn();
		Engine.Run(1f);
		UIMinigameWheelPop wheel = UIMinigameWheelPop.active;
		Assert.True(Shown(wheel));
		Assert.Equal("5/5", wheel.todayspintxt.text);
		long chips = Chips;
		Spin(20f);
		Assert.Equal(chips + 2000, Chips);
		Assert.Equal(4, Data.myUserInfo.ticket);
		Assert.Equal("X2", wheel.multipletxt.text);
		Assert.Equal("$" + Chips.ToString("#,##0"), wheel.mychiptxt.text);
		Assert.Equal("4/5", wheel.todayspintxt.text);
		Spin(20f);
		Spin(25f);
		Assert.Equal(chips + 5000, Chips);
		Assert.Equal("2", wheel.wheellvtxt.text);
		Assert.Equal(2, Data.eventInfo.wheelInfo.wheel_level);

		// A stop that tilts the stopper nudges the wheel back before the result shows, not on into it.
		Spin(2f);
		// Seeding Random makes the stop position the same on every run.
		UnityEngine.Random.InitState(33);
		wheel.OnStopWheel();
		// Up to 600 frames of 1/30 s, 20 seconds, until the multiplier label is filled; this
		// counts on a new spin emptying the X2 left by the last one, or the loop would end at
		// once.
		for (int i = 0; i < 600 && wheel.multipletxt.text == ""; i++) Engine.Run(1 / 30f);
		float z = wheel.wheel.eulerAngles.z;
		Engine.Run(1f);
		// Exact float equality: once the result shows, the wheel must not turn at all.
		Assert.Equal(z, wheel.wheel.eulerAngles.z);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// With no tickets the client refuses by itself, and no spin_wheel request reaches the server.
	/// </summary>
	[Fact]
	public void WheelRefusesWithoutTicketsOrSpinsLeft()
	{
		LoginAsFacebook();
		string me = Data.myUserInfo.user_account;
		UIMainLobbyView.active.uiEventBox.OnWheelOfBonusBtn();
		Engine.Run(1f);
		// Text command to the server giving this player's variables a ticket count of 0.
		server.HandIn("user " + me + " vars {\"ticket\":0}");
		Engine.Run(0.5f);
		Spin(0.5f);
		Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Error.NotEnoughTicket"), Message);
		Assert.DoesNotContain(server.Received, r => r.Contains("spin_wheel"));

		// The server asks the level's tickets: two at level 3, so one is refused and the wheel stays ready.
		server.Lobby(Me).WheelLevel = 3;
		server.HandIn("user " + me + " vars {\"ticket\":1}");
		// Clears the first refusal so that the message read next comes from the second attempt.
		UIBaseScene.active.uiOneBtnMessagePop.ClearPop();
		Engine.Run(0.5f);
		Spin(0.5f);
		Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Error.NotEnoughTicket"), Message);
		Assert.True(UIMinigameWheelPop.active.spinbtn.interactable);

		// Five of five spins used today, shown as 0/5 once the wheel is reopened.
		server.Lobby(Me).WheelSpins = 5;
		UIBaseScene.active.uiOneBtnMessagePop.ClearPop();
		UIMinigameWheelPop.active.OnCloseBtn();
		Engine.Run(1f);
		UIMainLobbyView.active.uiEventBox.OnWheelOfBonusBtn();
		Engine.Run(1f);
		Assert.Equal("0/5", UIMinigameWheelPop.active.todayspintxt.text);
		Spin(0.5f);
		Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Error.NotEnoughSpin"), Message);
	}

	/// <summary>
	/// The defaults are music on, female voice and English; changes go to PlayerPrefs at once
	/// (bgm_sound is read with 1 as the default when missing) and the toggles follow.
	/// </summary>
	[Fact]
	public void OptionsShowAndSaveTheSettings()
	{
		LoginAsGuest();
		UIMainLobbyView.active.OnOptionBtn();
		Engine.Run(0.5f);
		UIOptionPop pop = UIOptionPop.active;
		Assert.True(Shown(pop));
		Assert.True(pop.tglBgm.isOn && pop.tglFemale.isOn && pop.tglEnglish.isOn);
		pop.OnBgmValueChanged(false);
		pop.OnVoiceGenderBtn("male");
		Assert.Equal(0, PlayerPrefs.GetInt("bgm_sound", 1));
		Assert.Equal("male", PlayerPrefs.GetString("voice_gender"));
		Assert.False(pop.tglBgm.isOn);
		Assert.True(pop.tglMale.isOn && !pop.tglFemale.isOn);
	}

	[Fact]
	public void SoundsPausedAndContinuedResumeOnlyAsTheyPlayed()
	{
		LoginAsGuest();
		BQSoundManager sound = BQSingleton<BQSoundManager>.Instance;
		AudioClip loop = new AudioClip();
		// A clip registered under bgm gives PlayBGM("bgm") something to play; loop is an unnamed
		// clip played with looping on.
		sound.DicSound["bgm"] = new AudioClip { name = "bgm" };
		UIMainLobbyView.active.OnOptionBtn();
		Engine.Run(0.5f);
		// Music switched off and a looping sound stopped on purpose stay silent through a pause.
		UIOptionPop.active.OnBgmValueChanged(false);
		sound.PlayBGM("bgm");
		sound.PlaySoundClip(loop, true);
		sound.StopSoundClip(loop);
		sound.Pause();
		sound.Continue();
		Engine.Run(0.5f);
		// No source may be playing or still hold the stopped loop clip.
		Assert.DoesNotContain(sound.GetComponents<AudioSource>(), s => s.isPlaying || s.clip == loop);
		// After all sounds stop, the music played again is the one that stopping the music stops.
		UIOptionPop.active.OnBgmValueChanged(true);
		sound.PlayBGM("bgm");
		Engine.Run(1f);
		sound.StopAllSounds();
		sound.PlayBGM("bgm");
		sound.Pause();
		sound.Continue();
		// Exactly one source plays after pause and continue: the music started after
		// StopAllSounds.
		Assert.Single(sound.GetComponents<AudioSource>(), s => s.isPlaying);
		sound.StopBGM("bgm");
		Engine.Run(1f);
		Assert.DoesNotContain(sound.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void EventNewsOpensTheWebViewAndPaymentTokenOpensThePaymentPopOrFailsWithoutItsServer()
	{
		// The payment token service on a free port of this machine, where the welcome points the client.
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		// Port 0 lets the system pick a free port; the probe is stopped again before the token
		// service opens on that port.
		probe.Start();
		server.XimpayUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/ximpay/";
		probe.Stop();
		var tokens = new Server.PaymentTokenService(server.XimpayUrl);
		LoginAsFacebook();
		UIMainLobbyView.active.uiEventBox.OnEventNewsBtn();
		Engine.Run(0.5f);
		Assert.True(Shown(UIEventNewsPop.active));
		// The web view string starts with the event news URL followed by a space.
		Assert.StartsWith(BQNetManager.Instance.strEventNewsUrl + " ", AndroidJavaObject.webView);
		UIEventNewsPop.active.OnCloseBtn();
		Engine.Run(1f);
		Assert.Null(AndroidJavaObject.webView);

		UIMainLobbyView.active.OnThirdPartyPaymentBtn();
		Engine.Run(0.5f);
		Assert.True(Shown(UIThirdPartyPaymentPop.active));
		Assert.StartsWith(server.XimpayUrl + "payments.html?params=", AndroidJavaObject.webView);
		// The payment URL carries a 64-hex-digit value followed by the service code and via=APP.
		Assert.Matches(@"%7C%7C[0-9a-f]{64}&svcCd=domino99&via=APP ", AndroidJavaObject.webView);
		UIThirdPartyPaymentPop.active.OnCloseBtn();
		Engine.Run(1f);
		// With the token service stopped, the payment button must leave its popup hidden and log
		// no engine error.
		tokens.Stop();
		UIMainLobbyView.active.OnThirdPartyPaymentBtn();
		Engine.Run(0.5f);
		Assert.False(Shown(UIThirdPartyPaymentPop.active));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PushedAlarmsShowInTurnAndNoticesScroll()
	{
		LoginAsGuest();
		// Console output is captured while the pushes are handled, to find the placement log line,
		// and restored before the asserts.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		string me = Data.myUserInfo.user_account;
		// Two pushes to this player, a level-up and a completed mission; the notice goes to every
		// user through *.
		server.HandIn("user " + me + " cmd level_up {\"level\":2}");
		server.HandIn("user " + me + " cmd mission_completed {\"quest_id\":1001}");
		server.HandIn("user * cmd notice {\"text\":\"Maintenance at noon\"}");
		Engine.Run(1.5f);
		Console.SetOut(console);
		Assert.Contains("Request Placement : Lv2", log.ToString());
		Assert.True(Shown(UIAlarmPop.active));
		Assert.Equal("You reached level 2.", UIAlarmPop.active.txtComment.text);
		// Hiding the first alarm brings up the second, in the order they were pushed.
		UIAlarmPop.active.OnAlarmPopHide();
		Engine.Run(0.5f);
		Assert.Equal("Mission complete: First Steps", UIAlarmPop.active.txtComment.text);
		Assert.True(Shown(UIScrollNotice.active));
		// Six seconds later the scrolling notice shows the pushed text.
		Engine.Run(6f);
		Assert.Equal("Maintenance at noon", UIScrollNotice.active.txtNotice.text);
	}

	/// <summary>
	/// Linking turns the guest into a Facebook user under the same account, saved as bq_acc_type
	/// facebook; after an FB logout the next start still signs into that account as a Facebook
	/// user.
	/// </summary>
	[Fact]
	public void GuestLinksToFacebookAndTheNextStartSignsInThroughIt()
	{
		LoginAsGuest();
		string account = Data.myUserInfo.user_account;
		UIMainLobbyView.active.OnGuestToFacebookBtn();
		Engine.Run(0.5f);
		Assert.True(Data.myUserInfo.IsFacebookUser());
		Assert.Equal("facebook", PlayerPrefs.GetString("bq_acc_type"));
		Assert.False(Shown(UIMainLobbyView.active.btnGuestToFacebook));
		Assert.True(Shown(UIMainLobbyView.active.uiTimeBonusButtonInLeftMenu));
		FB.LogOut();
		Restart();
		Assert.Equal(account, Data.myUserInfo.user_account);
		Assert.True(Data.myUserInfo.IsFacebookUser());
	}

	/// <summary>
	/// The first Facebook login creates that Facebook user's account; then the phone is wiped with
	/// Engine.Reset and PlayerPrefs.DeleteAll, and a new guest's link to the same Facebook user is
	/// refused, leaving the server account a guest.
	/// </summary>
	[Fact]
	public void LinkIsRefusedWhenThatFacebookUserHasAnAccount()
	{
		LoginAsFacebook();
		FB.LogOut();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Scenes.Register();
		LoginAsGuest();
		UIMainLobbyView.active.OnGuestToFacebookBtn();
		Engine.Run(0.5f);
		Assert.Equal("This Facebook account has a game account already", Message);
		Assert.False(Data.myUserInfo.IsFacebookUser());
		Assert.Equal("guest", Me.Type);
	}

	/// <summary>
	/// For a guest the daily bonus asks for Facebook: its login returns to Intro with the saved
	/// account cleared and manual login shown, from where the Facebook button signs in.
	/// </summary>
	[Fact]
	public void FacebookAlertSendsAGuestBackToSignIn()
	{
		LoginAsGuest();
		UIMainLobbyView.active.uiEventBox.OnDailyBonusBtn();
		Engine.Run(0.5f);
		Assert.True(Shown(UIFacebookAlertPop.active));
		UIFacebookAlertPop.active.OnFacebookLoginBtn();
		Engine.Run(0.5f);
		Assert.True(Loaded("Intro"));
		Assert.Equal("", PlayerPrefs.GetString("bq_account"));
		Assert.True(UILoginView.active.goManualLogin.activeSelf);
		UILoginView.active.OnFacebookLoginBtn();
		Engine.Run(1f);
		Assert.True(Data.myUserInfo.IsFacebookUser());
	}

	[Fact]
	public void LostConnectionOffersRestartOrQuit()
	{
		LoginAsGuest();
		// HandIn answers ok to the drop command for this player's connection.
		Assert.Equal("ok", server.HandIn("user " + Data.myUserInfo.user_account + " drop"));
		Engine.Run(0.5f);
		Assert.True(Shown(UIDisconnectWarningPop.active));
		UIDisconnectWarningPop.active.OnRestartBtn();
		Engine.Run(0.5f);
		Assert.True(Loaded("Intro"));
		Engine.Run(3f);
		Assert.True(Loaded("Main"));
		// Drops every user; quitting from the warning must set isQuitRequested without any game
		// time passing.
		server.HandIn("user * drop");
		Engine.Run(0.5f);
		UIDisconnectWarningPop.active.OnQuitBtn();
		Assert.True(Application.isQuitRequested);
	}
}
