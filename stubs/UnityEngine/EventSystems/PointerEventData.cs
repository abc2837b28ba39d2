// Stands in for UnityEngine.EventSystems.PointerEventData: the touch passed to pointer handlers (the scripts read nothing from it).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
