using UnityEngine;

/// <summary>
/// Play Now options: the buy-in, speed and seat choice of UIRoomMakePop, but no room is made. The
/// choice is saved to BQOption for the next Play Now and the popup closes.
/// </summary>
public class UIPlayNowOptionPop : UIRoomMakePop
{
	public static new UIPlayNowOptionPop active = null;

	public override void Awake()
	{
		// The base Awake points UIRoomMakePop.active at this pop; it is put back so that it keeps
		// pointing at the room-make pop.
		UIRoomMakePop roomMakePop = UIRoomMakePop.active;
		base.Awake();
		UIRoomMakePop.active = roomMakePop;

		active = this;
	}

	/// <summary>
	/// Shows the saved choice. The "not available" notice belongs to a failed quick join, so it
	/// stays hidden here.
	/// </summary>
	public void SetInfo()
	{
		SetInfo(false);
	}

	/// <summary>
	/// Saves what is on, as the room-make pop does (the lobby shows the saved speed and buy-in
	/// beside the Play Now button).
	/// </summary>
	public void OnOkBtn()
	{
		SaveSettings();

		ClearPop();
	}
}
