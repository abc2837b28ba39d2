// Stands in for UnityEngine.CanvasGroup: the alpha a group of UI is drawn with.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		float groupAlpha = 1f;

		public float alpha { get { return groupAlpha; } set { groupAlpha = Mathf.Clamp01(value); } }
	}
}
