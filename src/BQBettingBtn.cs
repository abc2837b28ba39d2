using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the owner's betting buttons (raise/bet, check/call, call, fold). The mode reads the label
/// back with GetText to tell what the button does now, e.g. the CHECK button labelled "Call".
/// </summary>
public class BQBettingBtn : MonoBehaviour
{
	public Button btn;
	public Text desc;	// the action label
	public Text gold;	// the amount it costs, empty when none

	public void SetEnable(bool benable)
	{
		btn.interactable = benable;
	}

	public void SetText(string str)
	{
		desc.text = str;
	}

	/// <summary>
	/// The label last set by SetText.
	/// </summary>
	public string GetText()
	{
		return desc.text;
	}

	public void SetGoldStr(string str)
	{
		gold.text = str;
	}
}
