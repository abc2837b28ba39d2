// Stands in for LeanTween's LeanTweenType: the easing curves a tween can follow.
public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
	easeInSine, easeOutSine, easeInOutSine, easeInCirc, easeOutCirc, easeInOutCirc,
	easeInBounce, easeOutBounce, easeInOutBounce, animationCurve
}
