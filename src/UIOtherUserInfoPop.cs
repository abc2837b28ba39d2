/*
 * Popup that shows another user's profile in two tabs, player info and play record, backed by two
 * panels. From Awake until the opening tween ends, the content groups stay hidden. _SetInfo then
 * reveals and fills them, and ClearPop hides them again. The popup also hosts a floating alert
 * that the info panel places near a pressed button, and a static active reference lets the panels
 * reach it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;
using Stores;

public class UIOtherUserInfoPop : UIBasePop {
	public static UIOtherUserInfoPop active;

	public Toggle tglPlayerInfo;
	public Toggle tglPlayRecord;
	public UIOtherPlayerInfoPan uiOtherPlayerInfoPan;
	public UIPlayRecordPan uiPlayRecordPan;

	public RectTransform rtFacebookAlert;
	public Text txtFacebookAlert;

	public GameObject goPhotoGroup;

	public override void Awake()
	{
		base.Awake();

		UIOtherUserInfoPop.active = this;

		goPhotoGroup.SetActive(false);
		uiOtherPlayerInfoPan.goContentsList.SetActive(false);
		uiPlayRecordPan.goContentsList.SetActive(false);
	}

	public void SetInfo(FriendInfo friendInfo, PlayRecordInfo playRecordInfo)
	{
		// Asks for the Tapjoy placement on every open, before the content is filled.
		BQTapjoyManager.Instance.RequestPlacement("EnterOtherProfile");
		StartCoroutine(_SetInfo(friendInfo, playRecordInfo));
	}

	IEnumerator _SetInfo(FriendInfo friendInfo, PlayRecordInfo playRecordInfo)
	{
		// Waits one frame at a time until the base class reports the tween is over, so content
		// appears only after the popup has finished animating.
		while(isTweening){ yield return null; }

		goPhotoGroup.SetActive(true);
		uiOtherPlayerInfoPan.goContentsList.SetActive(true);
		uiPlayRecordPan.goContentsList.SetActive(true);

		uiOtherPlayerInfoPan.SetInfo(friendInfo);
		uiPlayRecordPan.SetInfo(friendInfo, playRecordInfo);
		
		// Each open starts on the player info tab.
		tglPlayerInfo.isOn = true;
		tglPlayRecord.isOn = false;

		// Hides any alert left over from a previous open.
		rtFacebookAlert.gameObject.SetActive(false);
	}

	public void UpdateFriendStatus(bool bFriend)
	{
		uiOtherPlayerInfoPan.UpdateFriendStatus(bFriend);
	}

	public void OnPlayerInfoValueChanged(bool bOn)
	{
		if(bOn)
		{
			uiOtherPlayerInfoPan.gameObject.SetActive(true);
		}
		else
		{
			uiOtherPlayerInfoPan.gameObject.SetActive(false);
		}
	}

	public void OnPlayRecordValueChanged(bool bOn)
	{
		Text txt = tglPlayRecord.gameObject.GetComponentInChildren<Text>();
		if(bOn)
		{
			uiPlayRecordPan.gameObject.SetActive(true);
		}
		else
		{
			uiPlayRecordPan.gameObject.SetActive(false);
		}
	}

	public void ShowFacebookAlert(float fPosY, bool bIAmGuest = false)
	{
		// The alert sits 0.3 world units above the given height; it sets position, not
		// anchoredPosition.
		float fDiffPosY = 0.3f;
		// Stopping a running fade first lets a repeated press restart the alert at full opacity,
		// so the old fade's completion cannot hide the new alert.
		LeanTween.cancel(rtFacebookAlert.gameObject);
		rtFacebookAlert.gameObject.SetActive(true);
		if(bIAmGuest)
		{
			txtFacebookAlert.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.FBAlert1");
		}
		else
		{
			txtFacebookAlert.text = LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.FBAlert2");
		}
		CanvasGroup cg = rtFacebookAlert.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 1f;
		rtFacebookAlert.position = new Vector3(rtFacebookAlert.position.x, fPosY + fDiffPosY, rtFacebookAlert.position.z);
		// Stays fully visible for 1 s, then fades out over 1 s and deactivates; shown at t=0, it
		// is gone at t=2.
		LeanTween.alphaCanvas(cg, 0, 1f).setDelay (1f).setOnComplete(() => {
			rtFacebookAlert.gameObject.SetActive(false);
		});
	}

	public override void ClearPop()
	{
		base.ClearPop();
		goPhotoGroup.SetActive(false);
		uiOtherPlayerInfoPan.goContentsList.SetActive(false);
		uiPlayRecordPan.goContentsList.SetActive(false);
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
