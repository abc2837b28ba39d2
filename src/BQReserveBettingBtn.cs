/*
 * A single reservation toggle with a label and optional gold text, driven by the reservation
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

public class BQReserveBettingBtn : MonoBehaviour
{
    public Toggle toggle;
    public Text label;
    public Image dim;
    public Text goldtxt;

    public void Awake()
    {
    }

	public bool isOn
	{
		get
		{
			return toggle.isOn;
		}
	}

    public void SetState(string str, bool enable)
    {
        label.text = str;
        SetState(enable);
    }

    /// <summary>
    /// Disabling also turns the toggle off and clears its gold text, so a disabled button never
    /// keeps a reservation on.
    /// </summary>
    public void SetState(bool enable)
    {
        toggle.interactable = enable;
        if (!enable)
        {
            toggle.isOn = false;
            if ( null != goldtxt )
                goldtxt.text = string.Empty;
        }

        if (dim != null)
        {
            dim.gameObject.SetActive(!enable);
        }
    }

    public void SetOn(bool on)
    {
        toggle.isOn = on;
    }

	public string GetBtnText()
	{
		// Uses the same "{0} {1}" form the manager builds, so the two strings can be compared
		// directly.
		if ( null != goldtxt )
			return string.Format ( "{0} {1}", label.text, goldtxt.text );

		return label.text;
	}

    public void SetGoldStr(string str)
    {
        if (null == goldtxt)
            return;

        goldtxt.text = str;
    }
}
