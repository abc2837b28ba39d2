/*
 * Shows one domino bone in the UI: a background sprite plus top and bottom pip images, all taken
 * from BQBoneDeck's shared sprites. Coroutines fly the bone from a source rect into a destination
 * rect, flip it from face-down to face-up by turning it about the y axis, straighten it, or fade
 * it out. Awake must run first, because it caches the RectTransform, adds the CanvasGroup used for
 * alpha and finds the BQGamePlayer on the parent. When a deal or an int flip finishes, that
 * player's TakeBoneFinish is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class BQBones : MonoBehaviour {

	public Image upPips;
	public Image downPips;
	public Image boneBg;

	RectTransform mRT;

	private CanvasGroup cg;

	private BQGamePlayer player;

	public void Awake ()	{

		if (upPips != null)
			upPips.enabled	= false;
		if (downPips != null)
			downPips.enabled	= false;

		mRT		= transform.GetComponent<RectTransform> ();

		// A CanvasGroup is added on every Awake; DealingCrtn resets its alpha to 1 and FadeoutCrtn
		// lowers it.
		cg		= gameObject.AddComponent<CanvasGroup> ();

		// player stays null when the parent has no BQGamePlayer, and the finish callbacks are then
		// skipped.
		player	= mRT.parent.GetComponent<BQGamePlayer> ();
	}

	// Use this for initialization
	public void Start () 
	{
	}

	/// <summary>
	/// Also activates the object. A negative value on either half shows closeBg with no pips. A 0
	/// hides that half. Any other value looks up BQBoneDeck.pips by its decimal string, so bone 3-5
	/// uses the keys "3" and "5".
	/// </summary>
	public void SetBone (int up, int down) {
		
		gameObject.SetActive (true);

		if (up < 0 || down < 0) {
			boneBg.sprite	= BQBoneDeck.closeBg;
			upPips.enabled 	= false;
			downPips.enabled 		= false;
		} else {
			boneBg.sprite	= BQBoneDeck.baseBg;

			if (up == 0)
				upPips.enabled 	= false;
			else {
				upPips.enabled 		= true;
				upPips.sprite 	= BQBoneDeck.pips [up.ToString ()];
			}

			if (down == 0)
				downPips.enabled 	= false;
			else {
				downPips.enabled 		= true;
				downPips.sprite 	= BQBoneDeck.pips [down.ToString ()];
			}
		}

	}

	/// <summary>
	/// Attachs to P.
	/// </summary>
	/// <param name="p">P.</param>
	public void AttachTo (RectTransform p) {

		// Does nothing if Awake has not cached mRT yet.
		if (mRT == null)	return;

		mRT.SetParent (p);
		mRT.localPosition 	= Vector3.zero;
		mRT.localRotation 	= Quaternion.identity;
		mRT.localScale 		= Vector3.one;

		mRT.sizeDelta		= p.sizeDelta;
	}

	/// <summary>
	/// Dealings the crtn.
	/// </summary>
	/// <returns>The crtn.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="bSpeaded">If set to <c>true</c> b speaded.</param>
	/// <param name="bFlip">If set to <c>true</c> b flip.</param>
	public IEnumerator DealingCrtn (RectTransform from, RectTransform to, bool bSpeaded = false, bool bFlip = false) {

		BQSingleton<BQSoundManager>.Instance.PlaySfx ("action_distribute_card", false);

		gameObject.SetActive (true);

		// The bone is reparented first. Its world position is still set from 'from' below, so it
		// starts at the source.
		mRT.SetParent (to);

		cg.alpha	= 1f;

		mRT.position	= from.position;
		// The flight starts at half the destination size and grows toward the full size.
		mRT.sizeDelta 	= to.sizeDelta * 0.5f;

		float elapse 	= 0f;
		float speed 	= BQGlobal.DealFlySpeed;

		// Each frame closes a Time.deltaTime*speed share of the remaining gap. At 60 fps with
		// speed 10, that is about 1/6 of the gap per frame. The loop ends on elapsed time, not on
		// arrival.
		while (elapse < BQGlobal.DealFlyTime) {
			mRT.position	= Vector3.Lerp (mRT.position, to.position, Time.deltaTime * speed);
			mRT.sizeDelta 	= Vector3.Lerp (mRT.sizeDelta, to.sizeDelta, Time.deltaTime * speed);

			if (bSpeaded) {
				mRT.localRotation		= Quaternion.Lerp (mRT.localRotation, Quaternion.identity, Time.deltaTime * speed);
			}

			mRT.localScale			= Vector3.one;

			elapse 			+= Time.deltaTime;
			// Speed grows by 10 per second, so the pull tightens late in the flight.
			speed			+= Time.deltaTime * 10f;
			
			yield return null;
		}
		
		// Lerp never quite reaches the target, so the final placement is snapped exactly.
		mRT.localPosition			= Vector3.zero;
		mRT.localScale				= Vector3.one;
		mRT.sizeDelta				= to.sizeDelta;
		
		// A flipped deal reports completion from FlipCloseCard instead, after the face is shown.
		if (player != null && !bFlip)
			player.TakeBoneFinish (this);
		
		yield return null;
	}

	/// <summary>
	/// Dealings the crtn.
	/// </summary>
	/// <returns>The crtn.</returns>
	/// <param name="up">Up.</param>
	/// <param name="down">Down.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="bSpeaded">If set to <c>true</c> b speaded.</param>
	/// <param name="bFlip">If set to <c>true</c> b flip.</param>
	public IEnumerator DealingCrtn (int up, int down, RectTransform from, RectTransform to, bool bSpeaded = false, bool bFlip = false) {

		BQSingleton<BQSoundManager>.Instance.PlaySfx ("action_distribute_card", false);

		// With bFlip the bone flies face-down, and the real pips are set only in the middle of the
		// flip.
		if(bFlip)
			SetBone (-1, -1);
		else
			SetBone (up, down);

		// A coroutine cannot be started on an object that is inactive in the hierarchy, so the
		// sequence ends here.
		if (!gameObject.activeInHierarchy)	yield break;

		// Waits for the whole flight before any flip begins.
		yield return StartCoroutine(DealingCrtn (from, to, bSpeaded, bFlip));

		if (bFlip) {
			if (!gameObject.activeInHierarchy)	yield break;
			// The flip is started without waiting, so this coroutine ends while the flip is still
			// running.
			StartCoroutine(FlipCloseCard (up, down));
		}
	}
	
	/// <summary>
	/// Spreads the close card.
	/// </summary>
	/// <returns>The close card.</returns>
	public IEnumerator SpreadCloseCard () {
		
		RectTransform pt	= mRT.parent.GetComponent<RectTransform>();
		
		Quaternion q		= pt.localRotation;
		// For a parent rotated only about z, negating z gives the opposite rotation. The bone
		// therefore starts upright on screen and then eases into the parent's angle.
		q.z					= -q.z;
		
		mRT.localRotation	= q;
		
		float elapse 		= 0f;
		
		// Runs a fixed 0.5 s. At 60 fps each frame closes about a quarter of the remaining angle,
		// since 16/60 ≈ 0.27.
		while (elapse < 0.5f) {
			mRT.localRotation 		= Quaternion.Lerp (mRT.localRotation, Quaternion.identity, Time.deltaTime * 16f);
			elapse 					+= Time.deltaTime;
			
			yield return null;
		}
		
		yield break;
	}

	/// <summary>
	/// Flips the close card.
	/// </summary>
	/// <returns>The close card.</returns>
	/// <param name="bone">Bone.</param>
	public IEnumerator FlipCloseCard (BQBoneDeck.Bone bone) {

		// The bone turns at 500 degrees per second from 0 to 90, jumps to -90, gets its face, then
		// turns back to 0. Each half takes about 0.18 s. Unlike the int overload, this one does
		// not notify the player.
		Vector3 eu 	= Vector3.zero;

		float speed	= 500f;

		while (true) {
			eu.y		+= Time.deltaTime * speed;
			
			if (eu.y >= 90) {
				// The bone is edge-on at both 90 and -90, so the sprite swap happens while the
				// bone is edge-on.
				eu.y		= -90;
				mRT.localEulerAngles	= eu;
				break;
			}

			mRT.localEulerAngles	= eu;
			yield return null;
		}
		
		SetBone (bone.uppip, bone.downpip);

		while (true) {
			eu.y		+= Time.deltaTime * speed;
			
			if (eu.y >= 0) {
				mRT.localEulerAngles	= Vector3.zero;
				break;
			}
			
			mRT.localEulerAngles	= eu;
			yield return null;
		}
		
		yield break;
	}

	/// <summary>
	/// Flips the close card.
	/// </summary>
	/// <returns>The close card.</returns>
	/// <param name="up">Up.</param>
	/// <param name="down">Down.</param>
	public IEnumerator FlipCloseCard (int up, int down) {

		Vector3 eu 	= Vector3.zero;
		
		float speed	= 500f;
		
		while (true) {
			eu.y		+= Time.deltaTime * speed;
			
			if (eu.y >= 90) {
				eu.y		= -90;
				mRT.localEulerAngles	= eu;
				break;
			}
			
			mRT.localEulerAngles	= eu;
			yield return null;
		}
		
		SetBone (up, down);
		
		while (true) {
			eu.y		+= Time.deltaTime * speed;
			
			if (eu.y >= 0) {
				mRT.localEulerAngles	= Vector3.zero;
				break;
			}
			
			mRT.localEulerAngles	= eu;
			yield return null;
		}
		
		// For bFlip deals, completion is reported here rather than from DealingCrtn.
		if (player != null) {
			player.TakeBoneFinish (this);
		}
		
		yield break;
	}

	/// <summary>
	/// Fadeouts the crtn.
	/// </summary>
	/// <returns>The crtn.</returns>
	/// <param name="delay">Delay.</param>
	public IEnumerator FadeoutCrtn (float delay) {

		yield return new WaitForSeconds (delay);

		float elapse	= 0f;
		float dur		= 0.3f;

		while (elapse < dur) {
			// Alpha falls linearly from 1 to 0 over 0.3 s. The object is then deactivated with
			// alpha left near 0 until the next deal resets it.
			cg.alpha	= 1f - elapse / dur;

			elapse		+= Time.deltaTime;

			yield return null;
		}

		gameObject.SetActive (false);
	}

	public void Open () {
	}
	
	public void Close () {
	}


}
