/*
 * Popup showing one box message in full: sender, age, title and body, taken from a BoxContentInfo.
 * The sender portrait is always set to the default portrait sprite. Awake registers the instance
 * in the static active field so that message rows can open and fill it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxMessagePop : UIBasePop
{
	public static UIBoxMessagePop active = null;

    // 1. 캐릭터 이미지는 아직이니 기본 이미지로 표시
    // 2. 하단 || 하트 버튼은 없앰 (추가로 없앨 버튼도 없음)
    public Image imgSenderPortrait;
    public Text txtSender;
    public Text txtSendAgo;
    public Text txtTitle;
    public Text txtBody;

	public override void Awake()
    {
        base.Awake();
		// Static handle used by UIBoxMessageListItem.OnReadBtn. It holds the last instance to run
		// Awake.
		active = this;
	}
	
	public void SetInfo(BoxContentInfo bci)
    {
        imgSenderPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

        txtSender.text = bci.sender_name;
        txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);
        txtTitle.text = bci.title;
        txtBody.text = bci.body;
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
