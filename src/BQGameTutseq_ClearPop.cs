/*
 * Tutorial step that clears the target popup when it begins and again when it ends, then advances
 * to the next step at once.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQGameTutseq_ClearPop : BQGameTutseq {

	public UIBasePop	targetpop;

	public override void BeginSeq () {
		base.BeginSeq ();
		targetpop.ClearPop ();

		bDelaying	= false;

		OnNext ();
	}

	public override void EndSeq () {
		base.EndSeq ();
		if (targetpop != null && targetpop.gameObject.activeInHierarchy)
			targetpop.ClearPop ();
	}
}
