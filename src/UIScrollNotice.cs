/*
 * Ticker that takes notices one at a time from the shared notice list and scrolls each one
 * leftward across its area. Polling every second runs only while idle: it is cancelled when a
 * notice starts and started again after the scroll ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollNotice : MonoBehaviour {
	public static UIScrollNotice active;

	public RectTransform rectTransform;
	public RectTransform rtNotice;
	public Text txtNotice;
	public float fSpeed = 100f;

	private Vector2 posStart;

	void Awake()
	{
		UIScrollNotice.active = this;
	}

	void Start ()
	{
		posStart = rtNotice.anchoredPosition;
		this.gameObject.SetActive(false);
		this.InvokeRepeating("CheckNotice", 1f, 1f);
	}

	private void CheckNotice()
	{
		if(BQDataManager.Instance.noticeList.Count > 0)
		{
			this.CancelInvoke("CheckNotice");
			txtNotice.text = BQDataManager.Instance.noticeList[0];
			// Removing the notice here means each one is shown once.
			BQDataManager.Instance.noticeList.RemoveAt(0);
			this.gameObject.SetActive(true);

			LeanTween.delayedCall(1f, MoveNotice);
		}
	}

	private void MoveNotice()
	{
		// Distance is the container width plus the notice width; with 800 and 400 at speed 100,
		// the scroll takes 12 s.
		float fTotalWidth = rectTransform.rect.width + rtNotice.sizeDelta.x;
		float fTime = fTotalWidth / fSpeed;
		LeanTween.moveX(rtNotice, fTotalWidth * -1f, fTime).setOnComplete(MoveComplete);
	}

	private void MoveComplete()
	{
		rtNotice.anchoredPosition = posStart;
		if(BQDataManager.Instance.noticeList.Count == 0)
		{
			this.gameObject.SetActive(false);
		}
		this.InvokeRepeating("CheckNotice", 1f, 1f);
	}
}
