/*
 * Profile popup with two toggle-driven panels, player info and play record. SetInfo requests a
 * Tapjoy placement, then a coroutine waits until the pop's opening tween ends before filling both
 * panels and selecting the player-info tab.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMyInfoScalePop : UIBasePop
{
	public static UIMyInfoScalePop active;
	public Toggle tglPlayerInfo;
	public Toggle tglPlayRecord;
	public UIPlayerInfoPan uiPlayerInfoPan;
	public UIPlayRecordPan uiPlayRecordPan;
	
	public override void Awake ()
	{
		base.Awake ();
		
		active = this;
	}
	
	public void SetInfo (FriendInfo friendInfo, PlayRecordInfo playRecordInfo)
	{
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterMyProfile");
		StartCoroutine (_SetInfo (friendInfo, playRecordInfo));
	}

	IEnumerator _SetInfo (FriendInfo friendInfo, PlayRecordInfo playRecordInfo)
	{
		// Waits one frame at a time while isTweening is true, so the panels are filled only after
		// the open animation finishes.
		while (isTweening) {
			yield return null;
		}

		uiPlayerInfoPan.SetInfo (friendInfo);
		uiPlayRecordPan.SetInfo (friendInfo, playRecordInfo);

		tglPlayerInfo.isOn = true;
		tglPlayRecord.isOn = false;
	}
	
	/// <summary>
	/// Each toggle handler shows its panel when the toggle turns on and hides it when it turns off.
	/// </summary>
	public void OnPlayerInfoValueChanged (bool bOn)
	{
		if (bOn)
		{
			uiPlayerInfoPan.gameObject.SetActive (true);
		}
		else
		{
			uiPlayerInfoPan.gameObject.SetActive (false);
		}
	}
	
	public void OnPlayRecordValueChanged (bool bOn)
	{
		if (bOn)
		{
			uiPlayRecordPan.gameObject.SetActive (true);
		}
		else
		{
			uiPlayRecordPan.gameObject.SetActive (false);
		}
	}
	
	public void OnCloseBtn ()
	{
		ClearPop ();
	}
}
