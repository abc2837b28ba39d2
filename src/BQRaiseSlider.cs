/*
 * Raise panel for the local player. SetSlider records the player's gold, the pot and the gold left
 * after the current raise, then labels four pot-multiple buttons and enables each one that is both
 * affordable and within maxRaise. The buttons, the all-in button and the slider each set
 * shouldRaiseGold, which the owner player reads when committing a raise. SetRaiseMax has to be
 * called before SetSlider because the button enabling reads maxRaise.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BQRaiseSlider : MonoBehaviour
{
    public const int btnCount = 4;


	public BQRaiseStepBtn[] stepBtns = new BQRaiseStepBtn[btnCount];

	public Slider slider;

	public Button allin_btn;
	public Text gold_text;
	public Text allingold_txt;
	public Text betblind_txt;

	private BQGamePlayer ownerplayer;
	private long playerGold;
	private long enableGold;
	private long totalpot;

	public long shouldRaiseGold;//슬라이더로 레이즈한 돈

	private long maxRaise;

	private float[] stepMuliplier = new float[] { 1f, 2f, 4f, 8f };

    public void OnEnable()
    {
		if ( betblind_txt != null )
		{
			betblind_txt.text = BQUtil.ConvertGoldstring( BQGameMode.active.roomBlindGold, true );
        }
    }

    public void OnDisable()
    {
        if (betblind_txt != null)
        {
            betblind_txt.text = string.Empty;
        }
    }

	public void SetSlider( BQGamePlayer p, long playergold, long curraisegold, long curtotalpot )
	{
        ownerplayer = p;

        playerGold = playergold;
        totalpot = curtotalpot;

        // With 5000 chips and a current raise of 1000, enableGold is 4000. With a pot of 1000 the
        // buttons offer 1000, 2000, 4000 and 8000, and with maxRaise 3000 only the first two are
        // enabled.
        enableGold = playergold - curraisegold;

		slider.maxValue = 1f;
		slider.minValue = 0f;
		slider.value = 0f;

		long stepraisegold = 0;
        for ( int i = 0; i < btnCount; i++ )
        {
			stepraisegold = (long)(curtotalpot * stepMuliplier[i]);
			// The labels read "1Pot", "2Pot", "4Pot" and "8Pot" because the "0.#" format drops a
			// zero fraction.
			stepBtns[i].SetBtn( string.Format ( "{0}Pot", stepMuliplier[i].ToString ( "0.#" ) ), BQUtil.ConvertGoldstring( stepraisegold, true ) );
			stepBtns[i].SetEnable(stepraisegold <= enableGold && maxRaise >= stepraisegold);
        }

        gold_text.text = BQUtil.ConvertGoldstring(0, true);
        shouldRaiseGold = 0;
    }

	public void SetRaiseMax( long max )
	{
		maxRaise = max;
	}

	public void OnFirstBtn()
	{
		shouldRaiseGold = (long)(totalpot * stepMuliplier[0]);
		ownerplayer.BettingStepBtnClicked( shouldRaiseGold );
    }
	public void OnSecondBtn()
	{
		shouldRaiseGold = (long)(totalpot * stepMuliplier[1]);
		ownerplayer.BettingStepBtnClicked( shouldRaiseGold );
	}
	public void OnThirdBtn()
	{
		shouldRaiseGold = (long)(totalpot * stepMuliplier[2]);
		ownerplayer.BettingStepBtnClicked( shouldRaiseGold );
	}
	public void OnFourthBtn()
	{
		shouldRaiseGold = (long)(totalpot * stepMuliplier[3]);
		ownerplayer.BettingStepBtnClicked( shouldRaiseGold );
	}
	public void OnAllinBtn()
	{
		// All-in is capped by maxRaise and uses the whole playerGold, not enableGold.
		shouldRaiseGold = playerGold > maxRaise ? maxRaise : playerGold;
		ownerplayer.BettingStepBtnClicked(shouldRaiseGold);
    }

	public void OnSliderValueChanged( float fVal )
	{
		// Maps 0 to 1 onto the smaller of enableGold and maxRaise; with 4000 and 3000, a value of
		// 0.5 gives 1500.
		shouldRaiseGold = (long) ( slider.value * Mathf.Min((float)enableGold, (float)maxRaise));
		gold_text.text = BQUtil.ConvertGoldstring( shouldRaiseGold, true );

		// The blind label shows only at zero, when the owner falls back to the round raise or the
		// blind.
		if ( fVal != 0f )
		{
			if ( betblind_txt != null )
			{
				betblind_txt.text = string.Empty;
			}
		}
		else
		{
			if ( betblind_txt != null )
			{
				betblind_txt.text = BQUtil.ConvertGoldstring( BQGameMode.active.roomBlindGold, true );
			}
		}

		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_bet_gauge_up_loop", false);
    }
}
