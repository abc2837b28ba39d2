/*
 * A Button that cross-fades every Image under targetGraphic's transform instead of only the target
 * graphic. DoStateTransition maps the selection state to a colour from the colour block and tints
 * all of those images. Only the ColorTint transition is handled; any other transition throws
 * NotSupportedException while the object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultiImageButton : Button
{
    private Graphic[] m_graphics;

    protected Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null)
            {
                // Filled on first access and cached, so Images added under the target later are
                // not tinted. Inactive children are not collected by this call, and the target
                // itself is included if it is an Image.
                m_graphics = targetGraphic.transform.GetComponentsInChildren< Image >();
            }
            return m_graphics;
        }
    }


    protected override void DoStateTransition( SelectionState state, bool instant )
    {
        Color color;
        switch (state)
        {
            case SelectionState.Normal:
                color = this.colors.normalColor;
                break;
            case SelectionState.Highlighted:
                color = this.colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                color = this.colors.pressedColor;
                break;
            case SelectionState.Disabled:
                color = this.colors.disabledColor;
                break;
            default:
                // Any state not listed above falls back to black.
                color = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy)
        {
            switch (this.transition)
            {
                case Transition.ColorTint:
                    // The colour is scaled by colorMultiplier before fading, as a standard
                    // ColorTint transition does.
                    ColorTween(color * this.colors.colorMultiplier, instant);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    void ColorTween(Color targetColor, bool instant)
    {
        // Returning here also keeps the Graphics getter from reading a null targetGraphic.
        if (targetGraphic == null)
            return;

        foreach (Graphic g in Graphics)
        {
            g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
