/*
 * Tutorial step that hides the real HUD menu and disables every button under cloneMenu, inactive
 * ones included; ending the step shows the real menu again.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQGameTutseq_Hudmenu : BQGameTutseq {

	public GameObject	orgTargetmenu;
	public GameObject	cloneMenu;

	public override void BeginSeq () {

		base.BeginSeq ();

		orgTargetmenu.SetActive (false);

		Button[] btns = cloneMenu.GetComponentsInChildren<Button> (true);

		foreach (Button btn in btns) {
			btn.enabled		= false;
		}
	}

	public override void EndSeq () {
		base.EndSeq ();

		orgTargetmenu.SetActive (true);
	}

	void OnTargetClick () {

		OnNext ();
	}
}
