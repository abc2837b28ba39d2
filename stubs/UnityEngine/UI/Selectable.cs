// Stands in for UnityEngine.UI.Selectable: interactable or not, and the state tint (DoStateTransition) sent when enabled and when interactable changes.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		bool isInteractable = true;
		ColorBlock colorBlock = ColorBlock.defaultColorBlock;
		Transition transitionMode = Transition.ColorTint;
		Graphic target;

		public bool interactable
		{
			get { return isInteractable; }
			set
			{
				if (isInteractable == value)
					return;
				isInteractable = value;
				if (IsActive())
					DoStateTransition(currentSelectionState, false);
			}
		}
		public ColorBlock colors { get { return colorBlock; } set { colorBlock = value; } }
		public Transition transition { get { return transitionMode; } set { transitionMode = value; } }
		public Graphic targetGraphic { get { return target; } set { target = value; } }

		public virtual bool IsInteractable() { return isInteractable; }

		/// <summary>
		/// Only Normal or Disabled comes out, because no pointer state is kept; in Unity, hover and
		/// press give Highlighted and Pressed.
		/// </summary>
		protected SelectionState currentSelectionState { get { return isInteractable ? SelectionState.Normal : SelectionState.Disabled; } }

		protected virtual void OnEnable() { DoStateTransition(currentSelectionState, true); }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// SpriteSwap and Animation do nothing here, unlike Unity.
			if (!gameObject.activeInHierarchy || transitionMode != Transition.ColorTint || target == null)
				return;
			Color tint = state == SelectionState.Highlighted ? colorBlock.highlightedColor
				: state == SelectionState.Pressed ? colorBlock.pressedColor
				: state == SelectionState.Disabled ? colorBlock.disabledColor : colorBlock.normalColor;
			target.CrossFadeColor(tint * colorBlock.colorMultiplier, instant ? 0f : colorBlock.fadeDuration, true, true);
		}
	}
}
