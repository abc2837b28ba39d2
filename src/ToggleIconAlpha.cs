/*
 * Dims the assigned icon while the toggle is off by setting its CanvasRenderer alpha. The listener
 * is only registered when an icon is assigned at Awake, and the alpha is only applied on a value
 * change, not for the starting state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleIconAlpha : MonoBehaviour
{
    private Toggle toggle = null;
    public Image icon = null;

    public int unselectAlpha = 130;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        if (toggle != null && icon != null)
        {
            toggle.onValueChanged.AddListener((bool value) => { handleIconAlpha(value); });
        }
    }

    #region Event Handler

    private void handleIconAlpha(bool bOn)
    {
        if (icon != null)
        {
            if (bOn == true)
            {
                icon.canvasRenderer.SetAlpha(1.0f);
            }
            else
            {
                // With the default 130, the alpha is 130 / 255 ≈ 0.51.
                icon.canvasRenderer.SetAlpha(unselectAlpha/255f);
            }
        }
    }
    #endregion
}
