// Stands in for UnityEngine.UI.Graphic: a UI element's colour, its RectTransform and CanvasRenderer, and the cross-fades of the renderer's tint.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;
		[System.NonSerialized] Coroutine fade;

		public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color to = canvasRenderer.GetColor();
			to.a = alpha;
			CrossFade(to, duration);
		}

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha)
				targetColor.a = canvasRenderer.GetAlpha();
			CrossFade(targetColor, duration);
		}

		/// Tweens the renderer's tint over simulated time; at once when the duration is 0 or the object is inactive, as Unity does.
		void CrossFade(Color to, float duration)
		{
			StopCoroutine(fade);
			fade = null;
			CanvasRenderer r = canvasRenderer;
			if (duration <= 0f || !gameObject.activeInHierarchy)
				r.SetColor(to);
			else
				fade = StartCoroutine(Fade(r, r.GetColor(), to, duration));
		}

		IEnumerator Fade(CanvasRenderer r, Color from, Color to, float duration)
		{
			for (float t = 0f; t < duration; )
			{
				yield return null;
				t += Time.deltaTime;
				float k = Mathf.Clamp01(t / duration);
				r.SetColor(new Color(from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k));
			}
			fade = null;
		}
	}
}
