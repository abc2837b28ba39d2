using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// BQ game tutseq.
/// </summary>
public class BQGameTutseq : MonoBehaviour {

	/// <summary>The global dim.</summary>
	public GameObject		globalDim;

	/// <summary>The cg.</summary>
	protected CanvasGroup	cg;
	/// <summary>The nextbtncg.</summary>
	protected CanvasGroup	nextbtncg;

	/// <summary>The nextbtngroup.</summary>
	public GameObject		nextbtngroup;

	/// <summary>The b wait.</summary>
	public bool				bWait;

	/// <summary>The b nexting.</summary>
	public bool				bNextSeqing;

	/// <summary>
	/// B delaying.
	/// </summary>
	public bool				bDelaying;

	/// <summary>
	/// Base tutorial step: it fades in, shows a next button after a short delay and reports itself
	/// to the tutorial manager.
	/// </summary>
	public void Awake () {
		cg		= gameObject.GetComponent<CanvasGroup> ();
		bNextSeqing	= false;

		bDelaying	= false;

		if (nextbtngroup != null) {
			
			nextbtncg	= nextbtngroup.GetComponent<CanvasGroup> ();

			if (nextbtncg == null)
				nextbtncg	= nextbtngroup.AddComponent<CanvasGroup> ();
		}

		// The next button stays hidden until FadeinCrtn finishes.
		ActiveNextBtn (false);
	}

	/// <summary>
	/// Actives the next button.
	/// </summary>
	/// <param name="bact">If set to <c>true</c> bact.</param>
	public void ActiveNextBtn (bool bact) {

		if (nextbtngroup != null) {
			nextbtngroup.SetActive (bact);

			if (bact) {
				StartCoroutine (ActiveNextBtnCrtn ());
			}
		}
	}

	/// <summary>
	/// Actives the next button crtn.
	/// </summary>
	/// <returns>The next button crtn.</returns>
	private IEnumerator ActiveNextBtnCrtn () {

		if (nextbtncg == null)	yield break;

		float dur	= 0.25f;
		float remain	= dur;

		nextbtncg.alpha	= 0f;

		while (remain > 0f) {
			// Fades from 0 to 1 over 0.25 s; the last frame may stop short of 1, so alpha is set
			// to 1 after the loop.
			nextbtncg.alpha	= 1f - (remain / dur);

			remain	-= Time.deltaTime;
			
			yield return null;
		}

		nextbtncg.alpha	= 1f;
	}

	/// <summary>
	/// Inits the seq.
	/// </summary>
	public virtual	void InitSeq () {
	}

	/// <summary>
	/// Begins the seq.
	/// </summary>
	public virtual	void BeginSeq () {
		if (globalDim != null)
			globalDim.SetActive (true);
		gameObject.SetActive (true);

		StartCoroutine (FadeinCrtn (0.35f));
		
		if (BQTutorialMgr.active != null)
			BQTutorialMgr.active.SetCurSeq (gameObject);
	}

	/// <summary>
	/// Ends the seq.
	/// </summary>
	public virtual  void EndSeq () {
		if (globalDim != null)
			globalDim.SetActive (false);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Raises the next event.
	/// </summary>
	public virtual void OnNext () {

		// Guards against a double tap advancing two steps; bNextSeqing is never reset in this
		// class.
		if (bNextSeqing)	return;

		bNextSeqing		= true;

		BQTutoMode_Classic mode = BQGameMode.active as BQTutoMode_Classic;

		if (mode != null)
			mode.OnNextSeq ();
	}

	/// <summary>
	/// Fadeins the crtn.
	/// </summary>
	/// <returns>The crtn.</returns>
	/// <param name="dur">Dur.</param>
	public IEnumerator FadeinCrtn (float dur) {

		if (cg == null)	cg = gameObject.AddComponent<CanvasGroup> ();

		// bDelaying stays true through the fade plus 0.1 s; subclasses wait on it before enabling
		// input.
		bDelaying		= true;

		float remain	= dur;

		cg.alpha		= 0f;

		while (remain > 0f) {
			cg.alpha	= 1f - (remain / dur);
			
			remain	-= Time.deltaTime;
			
			yield return null;
		}
		
		cg.alpha	= 1f;

		yield return new WaitForSeconds (0.1f);

		bDelaying		= false;

		ActiveNextBtn (true);
	}
}
