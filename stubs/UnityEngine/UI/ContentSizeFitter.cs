// Stands in for UnityEngine.UI.ContentSizeFitter: sizes a rect to its content (nothing is measured here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
	}
}
