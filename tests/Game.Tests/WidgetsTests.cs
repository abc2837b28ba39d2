/*
 * Play-mode tests that log in as a guest, drive UI widgets and advance time with Engine.Run, then
 * check label colours, icon alpha and popup visibility against the BQGlobal palette. The first two
 * tests also assert that the engine logged no errors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetsTests : Play
{
	[Fact]
	public void ProfileTabsColourTheSelectedLabelAndDimTheOtherIcon()
	{
		LoginAsGuest();
		UIOtherUserInfoPop pop = UIOtherUserInfoPop.active;
		pop.ActivePop();
		Engine.Run(0.5f);
		pop.tglPlayerInfo.isOn = true;
		// Both toggles are switched on in turn, and the assertions expect the later one to read as
		// the selected tab.
		pop.tglPlayRecord.isOn = true;
		Engine.Run(0.1f);

		Assert.Equal((Color)BQGlobal.fntColorYellow1, pop.tglPlayRecord.GetComponentInChildren<Text>().color);
		Assert.Equal((Color)BQGlobal.fntColorGray2, pop.tglPlayerInfo.GetComponentInChildren<Text>().color);
		Assert.Equal(1f, pop.tglPlayRecord.GetComponent<ToggleIconAlpha>().icon.canvasRenderer.GetAlpha());
		// 130/255 is about 0.510, compared to three decimal places.
		Assert.Equal(130 / 255f, pop.tglPlayerInfo.GetComponent<ToggleIconAlpha>().icon.canvasRenderer.GetAlpha(), 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SkipButtonLabelTurnsYellowWhilePressedOnly()
	{
		LoginAsGuest();
		UIMainLobbyView.active.DoTutorial();
		Engine.Run(3f);
		var colour = BQTutorialMgr.active.skipbtn.GetComponent<ButtonTextColor>();
		Text label = BQTutorialMgr.active.skipbtn.GetComponentInChildren<Text>();

		// Null event data is passed, so this relies only on the colour change.
		colour.OnPointerDown(null);
		Engine.Run(0.1f);
		Assert.Equal((Color)BQGlobal.fntColorYellow1, label.color);
		colour.OnPointerUp(null);
		Engine.Run(0.1f);
		Assert.Equal((Color)BQGlobal.fntColorGray2, label.color);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MessagePopShowsFullyForItsDurationThenFades()
	{
		LoginAsGuest();
		UIMessagePop pop = UIBaseScene.active.uiMessagePop;
		pop.fDuration = 2f;
		UIBaseScene.active.ActiveMessagePop("3 friends found.");
		// 1.8 s is still inside the 2 s duration, so full alpha is expected; after another second
		// (2.8 s in all) the pop should be inactive.
		Engine.Run(1.8f);
		Assert.True(pop.gameObject.activeSelf);
		Assert.Equal(1f, pop.txtMessage.canvasRenderer.GetAlpha());
		Engine.Run(1f);
		Assert.False(pop.gameObject.activeSelf);
	}
}
