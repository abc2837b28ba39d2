// Stands in for UnityEngine.UI.ScrollRect: where a scrolled list is, as normalised positions (0 = left/bottom, 1 = right/top).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
