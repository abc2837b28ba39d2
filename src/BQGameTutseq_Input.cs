using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class BQGameTutseq_Input : BQGameTutseq_Hightlight {

	public Button[]		targetbtns;

	private GraphicRaycaster gr;

	public GameObject[] inactiveTarget;

	public override void BeginSeq ()	{
		base.BeginSeq ();

		StartCoroutine (ActiveBtnsCrtn ());
	}

	private IEnumerator ActiveBtnsCrtn () {

		while (bDelaying)	yield return null;

		// Only the last button's raycaster is kept in gr, so EndSeq removes only that one.
		foreach (Button btn in targetbtns) {

			btn.enabled		= true;
			btn.interactable	= true;

			gr = btn.gameObject.AddComponent<GraphicRaycaster>();
		}

	}

	public override void EndSeq ()		{
		
		// The raycaster is removed before the base EndSeq deactivates the step.
		DestroyImmediate(gr);

		base.EndSeq ();

		foreach (Button btn in targetbtns) {

			btn.enabled	= false;
			btn.interactable	= false;
		}
	}

	void OnTargetClick () {

		OnNext ();
	}
}
