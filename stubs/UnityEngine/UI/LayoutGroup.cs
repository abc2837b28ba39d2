// Stands in for UnityEngine.UI.LayoutGroup: where its children are aligned (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
	}
}
