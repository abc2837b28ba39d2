/*
 * Shows a player's status as a colored balloon. Betting actions appear as localized text and fade
 * out after two seconds, while the submit state stays up as waiting or Done. Active stops every
 * coroutine, so each new status cancels the previous fade, and HaveDone reads back the Done text.
 * SaveObjectTransformInfo and SeatChange copy the balloon and text layout and the background
 * sprite into and out of an sPlayerObjectsPosInfo, which moves the balloon between seats.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class BQStatusBalloon : MonoBehaviour {

	public Image balloon;	//말풍선 이미지
	public Text statustxt;	//메세지 출력 텍스트
	CanvasGroup cr;			//relative with balloon
	public RectTransform rt;	//for position setting
	public RectTransform textrt;//for position setting

	//캔버스 상태 저장
	public void SaveObjectTransformInfo(ref sPlayerObjectsPosInfo save)
	{
		save.status_pivot = rt.pivot;
		save.status_ancpos = rt.anchoredPosition3D;
		save.status_ancmin = rt.anchorMin;
		save.status_ancmax = rt.anchorMax;
		save.status_lr = rt.localRotation;
		save.status_sizedelta = rt.sizeDelta;


		Image bg = gameObject.GetComponent<Image>();
		save.statusbg = bg.sprite;

		save.statustxt_ancpos = textrt.anchoredPosition;
		save.statustxt_ancmin = textrt.anchorMin;
		save.statustxt_ancmax = textrt.anchorMax;
		save.statustxt_lr = textrt.localRotation;
	
	}

	//자리 바꾸기
	public void SeatChange(sPlayerObjectsPosInfo save)
	{
		rt.pivot = save.status_pivot;
		rt.anchoredPosition3D = save.status_ancpos;
		rt.anchorMin = save.status_ancmin;
		rt.anchorMax = save.status_ancmax;
		rt.localRotation = save.status_lr;
		rt.sizeDelta = save.status_sizedelta;

		Image bg = gameObject.GetComponent<Image>();
		bg.sprite = save.statusbg;

		textrt.anchoredPosition = save.statustxt_ancpos;
		textrt.anchorMin = save.statustxt_ancmin;
		textrt.anchorMax = save.statustxt_ancmax;
		textrt.localRotation = save.statustxt_lr;

	}
	void Awake()
	{
		// Added at runtime and used only for fading; if it is null, FadeoutCrtn does nothing.
		cr = gameObject.AddComponent<CanvasGroup> ();
		rt = gameObject.GetComponent<RectTransform> ();
		textrt = statustxt.gameObject.GetComponent<RectTransform> ();

	}
	void Start () {
		
	}
	
	void OnDisable()
	{
		StopAllCoroutines ();
	}

	//활성화
	public void Active(bool bact)
	{
		gameObject.SetActive (bact);
		StopAllCoroutines ();
	}


	//베팅 상황이면서 옵저버가 아닌 유저의 상태를 표시해준다.
	public void UpdateBettingStatus(string type)
	{
		Active (true);

		string printstr = string.Empty;
		if(type == "FOLD")
		{
			balloon.color = BQGlobal.instatur_fold;
			printstr = LanguageManager.Instance.GetTextValue("Game.Fold");
		}
		else if(
			type == "RAISE"
			)
		{
			balloon.color = BQGlobal.instatur_bet;
			printstr = LanguageManager.Instance.GetTextValue("Game.Raise");
		}
		else if(
			type == "BET"
			)
		{
			balloon.color = BQGlobal.instatur_bet;
			printstr = LanguageManager.Instance.GetTextValue("Game.Bet");
		}
		else if(
			type == "CHECK"
			)
		{
			balloon.color = BQGlobal.instatur_check;
			printstr =  LanguageManager.Instance.GetTextValue("Game.Check");
		}
		else if(
			type == "ALLIN"
		)
		{
			balloon.color = BQGlobal.instatur_bet;
			printstr =  LanguageManager.Instance.GetTextValue("Game.Allin");
		}else
		{
			// Any other type, null included, is shown as Call.
			balloon.color = BQGlobal.instatur_check;
			printstr =  LanguageManager.Instance.GetTextValue("Game.Call");
		}
		
		statustxt.text = printstr;
		// StartCoroutine fails on an object that is inactive in the hierarchy, and Active(true)
		// cannot change that when a parent is inactive.
		if (gameObject.activeInHierarchy) 
		{
			StartCoroutine (FadeoutCrtn ());
		
		}

	}

	//제출을 기다리는 상태를 표시합니다.
	public void UpdateSubmitStatus(bool bdone)
	{
		Active (true);

		// A cancelled fade may have left alpha below 1.
		if(cr != null) cr.alpha = 1f;

		balloon.color = bdone? BQGlobal.instatur_done:BQGlobal.instatur_submitwait;
		statustxt.text = bdone? "Done":"···";
	}

	//말풍선을 사라지게 합니다.
	IEnumerator FadeoutCrtn()
	{
		if (cr == null) 
			yield break;

		float delta = 1f;
		cr.alpha = delta;

		yield return new WaitForSeconds (2f);
		// Alpha drops by 5 per second, so the fade takes about 0.2 s before the object hides
		// itself.
		while(delta > 0f)
		{
			cr.alpha = delta;
			delta -= Time.deltaTime * 5f;
			
			yield return null;
		}

		gameObject.SetActive (false);
	}

	//다 했는지 체크
	public bool HaveDone()
	{
		return (statustxt.text == "Done");
	}

}
