using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
	static BQTutoMode_Classic Mode { get { return (BQTutoMode_Classic)BQGameMode.active; } }

	/// The tutorial step showing now (only one shows at a time).
	static BQGameTutseq Step() { return Mode.seqs.Single(s => s.gameObject.activeInHierarchy); }

	static string SeqShown() { return BQTutorialMgr.active.seqs.Single(s => s.gameObject.activeInHierarchy).name; }

	static T Tap<T>(float wait) where T : BQGameTutseq
	{
		T step = Assert.IsType<T>(Step());
		Engine.Run(wait);
		return step;
	}

	/// The tap on a step's target (a button, the menu), whose listener is private.
	static void Click(BQGameTutseq step)
	{
		step.GetType().GetMethod("OnTargetClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(step, null);
	}

	/// From the lobby's tutorial button, or (chain) from the prompt chain's tutorial step.
	void StartTutorial(bool chain = false)
	{
		LoginAsGuest();
		if (chain)
			UIMainLobbyView.active.CheckTutorial();
		else
			UIMainLobbyView.active.DoTutorial();
		Engine.Run(3f);
	}

	/// Taps through the scripted round as its steps ask: from the welcome up to the step named, or to the end (Main).
	void PlayRound(string until = null)
	{
		Tap<BQGameTutseq_Hightlight>(0.5f).OnNext();
		Engine.Run(8f);
		PlayFromBetTurn(until);
	}

	void PlayFromBetTurn(string until = null)
	{
		Tap<BQGameTutseq_Handspower>(0.5f).OnNext();
		Click(Tap<BQGameTutseq_Input>(0.5f));
		Engine.Run(8f);
		Click(Tap<BQGameTutseq_Input>(0.5f));
		Engine.Run(1f);
		foreach (float wait in new[] { 6f, 4f, 5f })
		{
			if (until == Step().name)
				return;
			Tap<BQGameTutseq_Hightlight>(0.5f).OnNext();
			Engine.Run(wait);
		}
		if (until == Step().name)
			return;
		Click(Tap<BQGameTutseq_Hudmenu>(0.5f));
		Engine.Run(1f);
		Tap<BQGameTutseq_ScrollUI>(0.5f).OnScrollChange(0f);
		Engine.Run(2f);
	}

	[Fact]
	public void ThePromptChainLoadsTheTutorialForANewUserWhichLoadsItsTable()
	{
		StartTutorial(true);
		Assert.True(Loaded("Tutorial") && Loaded("TutorialGame"));
		Assert.False(Loaded("Main"));
		Assert.Equal("seq_0_loadgame", SeqShown());
		Assert.True(BQTutorialMgr.active.skipbtn.activeSelf);
		Assert.False(BQTutorialMgr.active.blockimg.enabled);
		Assert.Equal("seq_0_welcome", Step().name);
		Assert.Contains("nick_txt \"Sinta\"", Screen());

		// Entering the table again empties a seated seat.
		BQTutoPlayer_Classic seat = Mode.otherPlayer[1];
		seat.InitToPlay();
		Assert.True(seat.emptyPlayer.gameObject.activeSelf && !seat.inPlay.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheScriptedRoundWaitsForEachTapAndReturnsToMain()
	{
		StartTutorial();
		// A step without a CanvasGroup of its own still shows its next button.
		Object.DestroyImmediate(Mode.seqs[1].GetComponent<CanvasGroup>());
		// A tap ends at a step the script begins itself: nothing shows until the deal and the bet turn.
		Step().OnNext();
		Engine.Run(1f);
		Assert.DoesNotContain(Mode.seqs, s => s.gameObject.activeSelf);
		// After the blinds, out of turn, the queued bets show in place of the betting buttons.
		Assert.False(Mode.ownerPlayer.bettingBtnGroup.activeSelf);
		Assert.True(Mode.ownerPlayer.reserveBettingMgr.gameObject.activeSelf);
		Engine.Run(7f);
		Assert.Equal("seq_1_handspower", Step().name);
		Assert.True(Step().nextbtngroup.activeSelf);
		Assert.True(Mode.ownerPlayer.bettingBtnGroup.activeSelf);
		Assert.Equal("Bet", Mode.ownerPlayer.raiseBtn.GetText());
		Assert.Equal(3, Mode.ownerPlayer.ownBones.Count);

		// Without the tap the script waits.
		Engine.Run(10f);
		Assert.Equal("seq_1_handspower", Step().name);

		PlayFromBetTurn();
		Assert.True(Loaded("Main"));
		Assert.False(Loaded("TutorialGame"));
		Assert.Equal("seq_1_delay", SeqShown());
		Assert.True(BQTutorialMgr.active.blockimg.enabled);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheRoundDealsTheScriptedHandsAndSplitsThePot()
	{
		StartTutorial();
		// The open hands' step raises a panel that has a canvas of its own.
		Canvas canvas = Mode.ownerPlayer.openCardGroup.gameObject.AddComponent<Canvas>();
		((BQGameTutseq_Hightlight)Mode.seqs[6]).highlighttarget = new[] { canvas.gameObject };
		PlayRound("seq_6_openhands");
		Assert.True(canvas.overrideSorting);
		Assert.Equal(new[] { "1-2", "2-3", "3-4", "4-5" }, Mode.ownerPlayer.ownBones.Select(b => b.uppip + "-" + b.downpip));
		Assert.Equal("8-6", Mode.ownerPlayer.chanceTracker.rankTxt.text);
		Assert.Equal(new[] { "0-3", "1-4", "0-6", "0-0" }, Mode.otherPlayer[2].ownBones.Select(b => b.uppip + "-" + b.downpip));

		Tap<BQGameTutseq_Hightlight>(0.5f).OnNext();
		Engine.Run(5f);
		Assert.Equal("seq_7_hudmenu", Step().name);
		Assert.Equal(2, Mode.totalPotMgr.GetComponentsInChildren<BQPotStacker>().Count(p => p.potText.text == "$18,000"));
		Assert.True(canvas != null && !canvas.overrideSorting && canvas.sortingLayerName == "Default");

		// The card ranks' scroll view keeps a raycaster of its own when its step ends.
		UnityEngine.UI.GraphicRaycaster raycaster = ((BQGameTutseq_ScrollUI)Mode.seqs[8]).targetscrollui.AddComponent<UnityEngine.UI.GraphicRaycaster>();
		Click(Tap<BQGameTutseq_Hudmenu>(0.5f));
		Engine.Run(1f);
		Tap<BQGameTutseq_ScrollUI>(0.5f).EndSeq();
		Assert.True(raycaster != null);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FinishingPaysTheRewardOnceAndStaysInMain()
	{
		StartTutorial();
		PlayRound();
		long chip = BQSingleton<BQDataManager>.Instance.myUserInfo.chip;
		BQTutorialMgr.active.OnNextSeq();
		BQTutorialMgr.active.OnNextSeq();
		Assert.Equal("seq_3_complete", SeqShown());
		Assert.False(BQTutorialMgr.active.skipbtn.activeSelf);
		BQTutorialMgr.active.OnCompleteBtn();
		Engine.Run(1f);
		Assert.False(Loaded("Tutorial"));
		Assert.True(Loaded("Main"));
		Assert.True(BQSingleton<BQDataManager>.Instance.is_tutorial_done);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
		Assert.Equal(chip + 10000, BQSingleton<BQDataManager>.Instance.myUserInfo.chip);
		Assert.Contains("Tutorial complete! Your reward: $10,000", Screen());

		// Once done, a second finish goes straight to Main and asks the server nothing.
		UIMainLobbyView.active.DoTutorial();
		Engine.Run(1f);
		BQTutorialMgr.active.OnCompleteBtn();
		Engine.Run(1f);
		Assert.True(Loaded("Main") && !Loaded("Tutorial"));
		Assert.Single(server.Received, r => r.Contains("finish_tutorial"));
		Assert.Equal(chip + 10000, BQSingleton<BQDataManager>.Instance.myUserInfo.chip);
	}

	[Fact]
	public void ThePromptChainReportsALocallyFinishedTutorialAndTheServerPaysOnlyOnce()
	{
		LoginAsGuest();
		long chip = BQSingleton<BQDataManager>.Instance.myUserInfo.chip;
		PlayerPrefs.SetInt("TutorialDone", 1);
		UIMainLobbyView.active.CheckTutorial();
		Engine.Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("CheckTutorialReward"));
		Assert.False(Loaded("Tutorial"));
		Assert.True(BQSingleton<BQDataManager>.Instance.is_tutorial_done);
		Assert.Equal(chip + 10000, BQSingleton<BQDataManager>.Instance.myUserInfo.chip);

		UIBaseScene.active.SendToServer_ReqFinishTutorial();
		Engine.Run(1f);
		Assert.Equal(chip + 10000, BQSingleton<BQDataManager>.Instance.myUserInfo.chip);
		Assert.True(server.Accounts[BQSingleton<BQDataManager>.Instance.myUserInfo.user_account].TutorialDone);
	}

	[Fact]
	public void FinishingWithNoConnectionGoesBackToIntro()
	{
		StartTutorial();
		PlayRound();
		server.Stop();
		Engine.Run(0.5f);
		BQTutorialMgr.active.OnCompleteBtn();
		Engine.Run(1f);
		Assert.True(Loaded("Intro"));
		Assert.False(Loaded("Main") || Loaded("Tutorial"));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
	}

	[Fact]
	public void SkippingAsksTwiceThenSavesItAndGoesBackToMain()
	{
		StartTutorial();
		GameObject step = Step().gameObject;
		BQTutorialMgr.active.OnSkipTutorialbtn();
		Assert.True(BQTutorialMgr.active.skippop.activeSelf);
		Assert.False(step.activeSelf || BQTutorialMgr.active.skipbtn.activeSelf);

		BQTutorialMgr.active.OnResume();
		Assert.False(BQTutorialMgr.active.skippop.activeSelf);
		Assert.True(step.activeSelf && BQTutorialMgr.active.skipbtn.activeSelf);

		BQTutorialMgr.active.OnSkipTutorialbtn();
		BQTutorialMgr.active.OnSkip();
		Assert.True(BQTutorialMgr.active.endtutpop.activeSelf);
		BQTutorialMgr.active.OnForceEndBtn();
		Engine.Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialSkipped"));
		Assert.True(Loaded("Main"));
		Assert.False(Loaded("Tutorial") || Loaded("TutorialGame"));
		Assert.False(BQSingleton<BQDataManager>.Instance.is_tutorial_done);
		Assert.DoesNotContain(server.Received, r => r.Contains("finish_tutorial"));

		// A skipped tutorial is not offered again.
		UIMainLobbyView.active.CheckTutorial();
		Engine.Run(1f);
		Assert.False(Loaded("Tutorial"));
		Assert.Empty(Engine.errors);
	}
}
