/*
 * Highlight step that also plays the chance tracker's gauge animation once the base highlighting
 * is set up.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQGameTutseq_Handspower : BQGameTutseq_Hightlight {

	public BQChanceTracker	handspower;

	public override void BeginSeq () {
		base.BeginSeq ();

		handspower.PlayGaugeAnim ();
	}

	public override void EndSeq () {
		base.EndSeq ();
	}
}
