// Stands in for UnityEngine.UI.InputField: the text typed into a field ("" rather than null).
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string typed = "";

		public string text { get { return typed; } set { typed = value ?? ""; } }
	}
}
