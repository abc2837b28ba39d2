// Stands in for UnityEngine.UI.Image: the sprite a UI image shows and how much of it is filled.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		Sprite shown;
		float fill = 1f;

		public Sprite sprite { get { return shown; } set { shown = value; } }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}
