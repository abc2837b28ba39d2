/*
 * Four pre-turn toggles let the player reserve fold, check or call, call-any, or raise/all-in
 * before their turn. Each toggle handler overwrites the single _betReservation from its own toggle
 * state and curRaiseGold, so the last toggle changed wins, and switching any toggle off sets
 * RT_NONE whatever the others show. Init, Update, Disable and OwnerPlayerBettingEnd relabel and
 * enable the buttons to suit the betting state. They also drop a reservation whose amount has
 * changed or can no longer be afforded. The choice is exposed read-only through betReservation.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BQReserveBettingMgr : MonoBehaviour
{
    public BQReserveBettingBtn reservRaiseBtn;
    public BQReserveBettingBtn reservCallBtn;
    public BQReserveBettingBtn reservCallAnyBtn;
    public BQReserveBettingBtn reservDieBtn;
	protected BQGlobal.eReserveBetType _betReservation;

    private long curRaiseGold;

	public BQGlobal.eReserveBetType betReservation
	{
		get { return _betReservation; }
	}

    
	public void InitReserveBettingBtns( bool bDealer )
    {
        curRaiseGold = 0;

        reservDieBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Fold"), true);

        reservCallBtn.SetOn(false);
        reservCallBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Check"), true);
		// The dealer cannot reserve call-any, and raise starts disabled for everyone.
		reservCallAnyBtn.SetState(LanguageManager.Instance.GetTextValue("Game.CallAny"), !bDealer);
		reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue( bDealer ? "Game.Bet" : "Game.Raise"), false );
    }

	public void DisableAllBettingBtns( bool bDealer )
    {
		reservDieBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Fold"), false);
        reservCallBtn.SetState( false );
		reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.CallAny" ), false );
		reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue( bDealer ? "Game.Bet" : "Game.Raise" ), false );

		_betReservation = BQGlobal.eReserveBetType.RT_NONE;
    }

    //전체 처리가 다끝나면 여기까지온다
    public void UpdateReserveBettingBtns( long playerchip, long prev_raise )
    {
        curRaiseGold = prev_raise;
		string raiseStr = BQUtil.ConvertGoldstring( prev_raise, true );

		// With nothing to match, check and call-any are offered and the method returns without
		// touching fold or raise.
		if ( prev_raise == 0 )
		{
			reservCallBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Check"), true);
			reservCallAnyBtn.SetState(LanguageManager.Instance.GetTextValue("Game.CallAny"), true);
			return;
		}

		if ( prev_raise <= playerchip )
		{
			string s1 = string.Format( "{0} {1}", LanguageManager.Instance.GetTextValue("Game.Call"), raiseStr);
			// A new call amount relabels the button and drops an existing call reservation, so the
			// player never auto-calls an amount they did not choose. Without goldtxt the strings
			// never match, so this branch runs on every update.
			if ( !string.Equals(s1, reservCallBtn.GetBtnText() )  )	//이전 콜배팅금액보다 다른값이면 바꾸어줘야한다
			{
				// The gold text is written before SetState because enabling leaves goldtxt
				// untouched.
				reservCallBtn.SetGoldStr (raiseStr);
                reservCallBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Call"), true);

				if ( reservCallBtn.isOn )
				{
					reservCallBtn.SetOn(false);
					_betReservation = BQGlobal.eReserveBetType.RT_NONE;
				}
			}
				
		}
		else
		{
			// The raise cannot be covered, so call reservations are dropped, the call toggles are
			// disabled (which also switches them off) and the raise button becomes all-in.
			if ( reservCallBtn.isOn || reservCallAnyBtn.isOn )
				_betReservation = BQGlobal.eReserveBetType.RT_NONE;

			reservDieBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.Fold" ), true );
			reservCallBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.Check" ), false );
			reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.CallAny" ), false );
			reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.Allin" ), true );
		}
    }

	public void OwnerPlayerBettingEnd()
	{
		reservDieBtn.SetOn( false );
		reservCallBtn.SetOn( false );
		reservCallAnyBtn.SetOn( false );
		reservRaiseBtn.SetOn( false );

		// After the player's own action, fold and call-any stay available for the next round,
		// while call and raise stay off until UpdateReserveBettingBtns runs.
		reservDieBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.Fold" ), true);
		reservCallBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Call"), false);
		reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.CallAny" ), true );
		reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue( "Game.Raise" ), false );

		_betReservation = BQGlobal.eReserveBetType.RT_NONE;
	}

	public void OnReserve_Die()
    {
        if (reservDieBtn.isOn)
        {
            _betReservation = BQGlobal.eReserveBetType.RT_FOLD;
        }
        else
        {
            _betReservation = BQGlobal.eReserveBetType.RT_NONE;
        }
    }

    public void OnReserve_Check()
    {
        if (reservCallBtn.isOn)
        {
            // The same toggle means call when there is a raise to match and check when there is
            // none.
            if (curRaiseGold > 0)
            {
                _betReservation = BQGlobal.eReserveBetType.RT_CALL;
            }
            else
            {
                _betReservation = BQGlobal.eReserveBetType.RT_CHECK;
            }
        }
        else
        {
            _betReservation = BQGlobal.eReserveBetType.RT_NONE;
        }
    }

    public void OnReserve_Call()
    {
        if (reservCallAnyBtn.isOn)
        {
            // Call-any becomes RT_CALLANY only when a raise exists; otherwise it is stored as a
            // plain call.
            if (curRaiseGold > 0)
            {
                _betReservation = BQGlobal.eReserveBetType.RT_CALLANY;
            }
            else
            {
                _betReservation = BQGlobal.eReserveBetType.RT_CALL;
            }
        }
        else
        {
            _betReservation = BQGlobal.eReserveBetType.RT_NONE;
        }
    }

    public void OnReserve_Allin()
    {
        if (reservRaiseBtn.isOn)
        {
            _betReservation = BQGlobal.eReserveBetType.RT_ALLIN;
        }
        else
        {
            _betReservation = BQGlobal.eReserveBetType.RT_NONE;
        }
    }
}
