/*
 * Final tutorial step: beginning it only calls the tutorial manager's ReturnToMain, with no
 * fade-in.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQGameTutseq_Endseq : BQGameTutseq {

	public override void BeginSeq () {

		if (BQTutorialMgr.active != null)
			BQTutorialMgr.active.ReturnToMain ();
	}
}
