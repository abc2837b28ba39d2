// Stands in for LeanTween's LTDescr: one running tween, configured by chained setters.
using System;
using UnityEngine;

public class LTDescr
{
	internal GameObject go;
	internal float time, delay, passed;
	internal Vector3 from, to;
	internal bool hasFrom, started, loop, destroyOnComplete, dead;
	internal Func<Vector3> get, follow;
	internal Action<Vector3> set;
	internal Action onComplete;
	LeanTweenType easeType = LeanTweenType.linear;
	AnimationCurve curve;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }
	public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; easeType = LeanTweenType.animationCurve; return this; }
	public LTDescr setEase(LeanTweenType easeType) { this.easeType = easeType; curve = null; return this; }
	public LTDescr setFrom(float from) { this.from = new Vector3(from, 0f, 0f); hasFrom = true; return this; }
	public LTDescr setLoopOnce() { loop = false; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	/// Advances by dt seconds and applies the eased value; true once the tween has ended.
	internal bool Tick(float dt)
	{
		const float eps = 1e-4f;
		passed += dt;
		if (passed < delay - eps)
			return false;
		if (!started)
		{
			started = true;
			Vector3 current = get != null ? get() : Vector3.zero;
			if (!hasFrom)
				from = current;
		}
		if (follow != null)
			to = follow();
		float elapsed = passed - delay;
		// A looping tween starts over once its time is up, keeping the overflow.
		while (loop && time > 0f && elapsed >= time - eps)
		{
			elapsed -= time;
			passed -= time;
		}
		float t = time <= 0f || elapsed >= time - eps ? 1f : Mathf.Clamp01(elapsed / time);
		if (set != null)
			set(from + (to - from) * (curve != null ? curve.Evaluate(t) : LeanTween.Ease(easeType, t)));
		return t >= 1f && !loop;
	}
}
