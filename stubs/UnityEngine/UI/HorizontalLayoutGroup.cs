// Stands in for UnityEngine.UI.HorizontalLayoutGroup: a LayoutGroup laying its children in a row.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : LayoutGroup
	{
	}
}
