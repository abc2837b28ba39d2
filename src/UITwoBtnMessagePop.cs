/*
 * Two-button message popup whose cancel button only calls ClearPop.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITwoBtnMessagePop : UIOneBtnMessagePop {
	public void OnCancelBtn()
	{
		this.ClearPop();
	}
}
