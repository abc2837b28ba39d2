// Stands in for LeanTween (the tweening library): the calls the scripts make, run once a frame on simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static readonly Action ticker = Update;

	static LeanTween() { Engine.tickers.Add(ticker); }

	/// Advances every tween by one frame; a tween whose object was destroyed is dropped.
	static void Update()
	{
		foreach (LTDescr tw in tweens.ToArray())
		{
			if (tw.dead)
				continue;
			if ((object)tw.go != null && tw.go == null)
			{
				Remove(tw);
				continue;
			}
			if (!tw.Tick(Time.deltaTime))
				continue;
			Remove(tw);
			if (tw.destroyOnComplete && tw.go != null)
				UnityEngine.Object.Destroy(tw.go);
			tw.onComplete?.Invoke();
		}
	}

	static void Remove(LTDescr tw)
	{
		tw.dead = true;
		tweens.Remove(tw);
	}

	static LTDescr Push(GameObject go, float time, Vector3 to, Func<Vector3> get, Action<Vector3> set)
	{
		// The engine forgets its tickers when it is reset; the tweens of the old run go with them.
		if (!Engine.tickers.Contains(ticker))
		{
			tweens.Clear();
			Engine.tickers.Add(ticker);
		}
		var tw = new LTDescr { go = go, time = time, to = to, get = get, set = set };
		tweens.Add(tw);
		return tw;
	}

	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		return Push(canvasGroup.gameObject, time, new Vector3(to, 0f, 0f), () => new Vector3(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x);
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr tw in tweens.ToArray())
			if (ReferenceEquals(tw.go, gameObject))
				Remove(tw);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Push(null, delayTime, Vector3.zero, null, null).setOnComplete(callback);
	}

	/// A delayed call that cancel(gameObject) stops.
	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Push(gameObject, delayTime, Vector3.zero, null, null).setOnComplete(callback);
	}

	public static bool isTweening(GameObject gameObject)
	{
		return (object)gameObject != null && tweens.Exists(tw => ReferenceEquals(tw.go, gameObject));
	}

	/// Moves the world position.
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Push(gameObject, time, to, () => tr.position, v => tr.position = v);
	}

	/// Moves the world position to where the target transform is, following it while it moves.
	public static LTDescr move(GameObject gameObject, Transform to, float time)
	{
		Vector3 last = to.position;
		LTDescr tw = move(gameObject, last, time);
		tw.follow = () => to != null ? (last = to.position) : last;
		return tw;
	}

	/// Moves anchoredPosition3D.
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return Push(rectTrans.gameObject, time, to, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v);
	}

	public static LTDescr moveX(RectTransform rectTrans, float to, float time)
	{
		return Push(rectTrans.gameObject, time, new Vector3(to, 0f, 0f), () => new Vector3(rectTrans.anchoredPosition.x, 0f, 0f),
			v => rectTrans.anchoredPosition = new Vector2(v.x, rectTrans.anchoredPosition.y));
	}

	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		return Push(rectTrans.gameObject, time, new Vector3(to, 0f, 0f), () => new Vector3(rectTrans.anchoredPosition.y, 0f, 0f),
			v => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, v.x));
	}

	/// Shows the sprites one after another on the object's Image, 10 a second, over and over unless setLoopOnce.
	public static LTDescr play(RectTransform rectTransform, Sprite[] sprites)
	{
		Image img = rectTransform.gameObject.GetComponent<Image>();
		LTDescr tw = Push(rectTransform.gameObject, sprites.Length / 10f, new Vector3(sprites.Length, 0f, 0f), () => Vector3.zero, v =>
		{
			if (img != null && sprites.Length > 0)
				img.sprite = sprites[Math.Min((int)(v.x + 1e-3f), sprites.Length - 1)];
		});
		tw.loop = true;
		return tw;
	}

	public static LTDescr rotateX(GameObject gameObject, float to, float time) { return rotateLocal(gameObject, 0, to, time); }
	public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return rotateLocal(gameObject, 2, to, time); }

	/// Turns one local Euler angle; the other two stay as they were when the tween started.
	static LTDescr rotateLocal(GameObject gameObject, int axis, float to, float time)
	{
		Transform tr = gameObject.transform;
		Vector3 start = Vector3.zero;
		return Push(gameObject, time, new Vector3(to, 0f, 0f), () =>
		{
			start = tr.localEulerAngles;
			return new Vector3(axis == 0 ? start.x : start.z, 0f, 0f);
		}, v => tr.localEulerAngles = axis == 0 ? new Vector3(v.x, start.y, start.z) : new Vector3(start.x, start.y, v.x));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Push(gameObject, time, to, () => tr.localScale, v => tr.localScale = v);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }

	/// The eased share of the way for t in [0, 1].
	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case LeanTweenType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
			case LeanTweenType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
			case LeanTweenType.easeOutCirc: return (float)Math.Sqrt(1f - (1f - t) * (1f - t));
			case LeanTweenType.easeInOutCirc:
				return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : (1f + (float)Math.Sqrt(1f - 4f * (1f - t) * (1f - t))) / 2f;
			case LeanTweenType.easeInBounce: return 1f - Bounce(1f - t);
			case LeanTweenType.easeOutBounce: return Bounce(t);
			case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			// The animationCurve type falls to this default and returns t unchanged, so a tween
			// eased by an AnimationCurve runs linearly in this stub, unlike LeanTween, which
			// follows the curve.
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
