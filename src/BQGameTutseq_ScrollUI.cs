using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class BQGameTutseq_ScrollUI : BQGameTutseq_Hightlight {

	public GameObject		targetscrollui;

	private GraphicRaycaster gr;

	public override void BeginSeq () {

		base.BeginSeq ();
		
		StartCoroutine (ActiveScroolUICrtn ());
	}

	private IEnumerator ActiveScroolUICrtn () {
		
		while (bDelaying)	yield return null;

		// A raycaster is added only when missing, and only an added one is destroyed in EndSeq.
		if(targetscrollui.GetComponent<GraphicRaycaster>() == null)
			gr = targetscrollui.gameObject.AddComponent<GraphicRaycaster>();

	}

	/// <summary>
	/// Raises the scroll change event.
	/// </summary>
	/// <param name="var">Variable.</param>
	public void OnScrollChange (float var) {

		// Moves on once the scroll value reaches 0 or below, and only while this step is showing.
		if(var <= 0f && gameObject.activeInHierarchy)
			OnNext ();
	}

	public override void EndSeq ()		{
		
		DestroyImmediate(gr);
		
		base.EndSeq ();
		
	}
}
