// Stands in for UnityEngine.UI.Text: the string a label shows ("" rather than null).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string shown = "";

		public virtual string text { get { return shown; } set { shown = value ?? ""; } }
	}
}
