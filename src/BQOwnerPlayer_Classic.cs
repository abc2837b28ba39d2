/*
 * Local player's seat in classic mode, layered on the base player's turn flow. It hides the raise
 * slider at every betting transition, resets the chance tracker on the blind, computes three-bone
 * probabilities after the deal and computes the four-bone rank once the hidden bone is revealed.
 * Raising takes two presses: the first opens the slider and the second commits its amount. A
 * stored betting reservation is carried out through ManageBettingReservation.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BQOwnerPlayer_Classic : BQGamePlayer_Classic
{
	protected BQGlobal.eReserveBetType betReservation;
	public BQRaiseSlider raiseSlider;
	public BQChanceTracker chanceTracker;

	public override void Start()
	{
		base.Start();

		ShowRaiseSlider( false );
	}

	public override void Blind ( long gold )
	{
		base.Blind ( gold );

		chanceTracker.Reset();
	}

	public override void DealThreeBoneFinish()
	{
		base.DealThreeBoneFinish();

		chanceTracker.Calc3BonesProbalbility( ownBones.ToArray(), true );

	}

	public override void SC_PlayerBettingStart( long prev_gold )
	{
		base.SC_PlayerBettingStart( prev_gold );

		ShowRaiseSlider( false );

	}

	public override void PlayerBettingEnd()
	{
		base.PlayerBettingEnd();

		ShowRaiseSlider( false );
	}

	public override void PlayerRaiseTurnOver()
	{
		base.PlayerRaiseTurnOver();

		ShowRaiseSlider( false );
	}


	public override void OpenCard()
	{
		// If the hidden bone is still masked, run the reveal first so the four-bone rank is
		// calculated before the base class opens the card.
		if ( null != hiddenBoneMask
			&& hiddenBoneMask.gameObject.activeInHierarchy )
		{
			HiddenMaskOpened();
		}

		base.OpenCard();
	}

	public override void HiddenMaskOpened()
	{
		base.HiddenMaskOpened();

		CalcPipCount();

		chanceTracker.Calc4BoneRank( ownBones.ToArray() );
	}


	public override void CS_Raise ( long roundPotTota )
	{
		// Only acts when there is no server connection and raises remain; the first call shows the
		// slider and the next call commits it.
		if ( BQSingleton<BQNetManager>.Instance.smartFox == null && remainRaise > 0 )
		{
			if ( raiseSlider.gameObject.activeInHierarchy )
			{
				myRaiseGold = raiseSlider.shouldRaiseGold;

				// An untouched slider falls back to the current round raise or else the room
				// blind, e.g. round raise 0 and blind 100 gives 100.
				if ( myRaiseGold == 0 )
				{
					myRaiseGold = ( roundRaiseGold > 0 ) ? roundRaiseGold : BQGameMode.active.roomBlindGold;
				}

				BQGameMode.active.PlayerBettingEnd( singlePlayerInfo, "RAISE", (myRaiseGold + roundRaiseGold) );

				--remainRaise;

				ShowRaiseSlider( false );
			}
			else
			{
				ShowRaiseSlider( true );

				raiseSlider.SetSlider( this, singlePlayerInfo.chip, roundRaiseGold, BQGameMode.active.totalpot);     
			}
		}
	}



	/// <summary>
	/// Returns true for every reservation type other than RT_NONE, including types with no branch
	/// below, which then take no action.
	/// </summary>
	public override bool ManageBettingReservation()
	{
		if ( betReservation != BQGlobal.eReserveBetType.RT_NONE )
		{
			if ( betReservation == BQGlobal.eReserveBetType.RT_FOLD )
			{
				CS_Die();
			}
			else if ( betReservation == BQGlobal.eReserveBetType.RT_CALL )
			{
				CS_Call();
			}
			else if ( betReservation == BQGlobal.eReserveBetType.RT_ALLIN )
			{
				CS_AllIn();
			}
			return true;
		}
		return false;
	}

	void ShowRaiseSlider ( bool bshow )
	{
		raiseSlider.gameObject.SetActive ( bshow );
	}


	public void OnReserve_Die ()
	{
	}

	public void OnReserve_Call ()
	{
	}

	public void OnReserve_Allin ()
	{
	}







	public void OnRaise ()
	{
	}
	public void OnCall ()
	{
	}
	public void OnCheck ()
	{
	}
	public void OnDie ()
	{
	}
}
