using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class BQGameTutseq_Input : BQGameTutseq_Hightlight {

	public Button[]		targetbtns;

	private List<GraphicRaycaster> grlist = new List<GraphicRaycaster>();

	public GameObject[] inactiveTarget;

	public override void BeginSeq ()	{
		base.BeginSeq ();

		StartCoroutine (ActiveBtnsCrtn ());
	}

	private IEnumerator ActiveBtnsCrtn () {

		while (bDelaying)	yield return null;

		// Each button's raycaster is kept in grlist, so EndSeq removes them all.
		foreach (Button btn in targetbtns) {

			btn.enabled		= true;
			btn.interactable	= true;

			grlist.Add(btn.gameObject.AddComponent<GraphicRaycaster>());
		}

	}

	public override void EndSeq ()		{
		
		// The raycasters are removed before the base EndSeq deactivates the step.
		foreach (GraphicRaycaster gr in grlist)
			DestroyImmediate(gr);

		grlist.Clear();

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
