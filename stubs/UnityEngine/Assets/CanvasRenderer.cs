// Stands in for UnityEngine.CanvasRenderer: the tint and alpha a UI graphic is drawn with (what CrossFadeAlpha/CrossFadeColor change).
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color tint = Color.white;

		public void SetAlpha(float alpha) { tint.a = alpha; }
		public float GetAlpha() { return tint.a; }
		public void SetColor(Color color) { tint = color; }
		public Color GetColor() { return tint; }
	}
}
