using UnityEngine;

/// <summary>
/// Animation curves for popups
/// </summary>
public class BQAnimationCurveSet : ScriptableObject 
{
	/// <summary>
	/// Curves and durations shared by popup slide and scale animations.
	/// </summary>
	public AnimationCurve	acSlidingUpPopup;
	public AnimationCurve	acSlidingDownPopup;
	public AnimationCurve	acScalePopup;
	public float 			fSlidingTime = 0.3f;
	public float 			fScaleTime = 0.3f;
}
