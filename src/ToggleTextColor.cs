/*
 * Switches the toggle's child Text between selectedColor and unselectedColor whenever the toggle
 * value changes. The listener is only added when a Text child exists at Awake. The starting colour
 * is left as authored until the first change, and the defaults come from BQGlobal font colours.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTextColor : MonoBehaviour
{
    private Toggle toggle = null;
    private Text text = null;

    public Color32 selectedColor = BQGlobal.fntColorYellow1;
    public Color32 unselectedColor = BQGlobal.fntColorGray2;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            text = toggle.GetComponentInChildren<Text>();
            if (text != null)
            {
                toggle.onValueChanged.AddListener((bool value) => { handleTextColor(value); });
            }
        }
    }

    #region Event Handler

    private void handleTextColor(bool bOn)
    {
        if (text != null)
        {
            if (bOn == true)
            {
                text.color = selectedColor;
            }
            else
            {
                text.color = unselectedColor;
            }
        }
    }
    #endregion
}
