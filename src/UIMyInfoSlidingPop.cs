/// <summary>
/// My info popup opened from the lobby: UIMyInfoScalePop with the sliding effect instead of the
/// scale one.
/// </summary>
public class UIMyInfoSlidingPop : UIMyInfoScalePop
{
	public static new UIMyInfoSlidingPop active;

	public override void Awake()
	{
		// The base Awake points UIMyInfoScalePop.active at this pop; it is put back so that it
		// keeps pointing at the scale pop.
		UIMyInfoScalePop scalePop = UIMyInfoScalePop.active;
		base.Awake();
		UIMyInfoScalePop.active = scalePop;

		active = this;
		popupEffectType = POPUP_EFFECT_TYPE.PET_MOVE;
	}
}
