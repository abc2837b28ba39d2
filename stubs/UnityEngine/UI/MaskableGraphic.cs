// Stands in for UnityEngine.UI.MaskableGraphic: the base of Text and Image.
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic
	{
	}
}
