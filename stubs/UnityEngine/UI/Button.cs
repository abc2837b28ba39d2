// Stands in for UnityEngine.UI.Button: a Selectable with an onClick event (the scripts wire buttons elsewhere).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
	}
}
