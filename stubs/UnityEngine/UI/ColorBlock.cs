// Stands in for UnityEngine.UI.ColorBlock: the tints of a Selectable's states, with Unity's defaults.
namespace UnityEngine.UI
{
	/// <summary>
	/// Each read of defaultColorBlock builds a new struct, so a caller changing it changes only its
	/// own copy.
	/// </summary>
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f,
					fadeDuration = 0.1f,
				};
			}
		}
	}
}
