// Stands in for UnityEngine.Canvas: the drawing-order settings a script changes.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}
}
