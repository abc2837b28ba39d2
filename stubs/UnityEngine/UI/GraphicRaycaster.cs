// Stands in for UnityEngine.UI.GraphicRaycaster: lets a canvas receive touches (touches come from the host here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
