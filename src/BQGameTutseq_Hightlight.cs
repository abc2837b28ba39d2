using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// Shows extra objects and raises targets above the dim with an override-sorting Canvas.
/// </summary>
public class BQGameTutseq_Hightlight : BQGameTutseq {

	public GameObject[]		activetarget;
	public GameObject[]		highlighttarget;

	private List<GameObject> activetargetlist = new List<GameObject>();
	private List<GameObject> highlighttargetlist = new List<GameObject>();
	
	private List<Canvas> highlightcanvaslist = new List<Canvas>();
	
	public override void InitSeq () {

		base.InitSeq ();

		ActiveTargets (false);
	}

	public override void BeginSeq ()
	{
		base.BeginSeq ();

		ActiveTargets (true);

		if(highlighttarget != null && highlighttarget.Length > 0) {
		
			Canvas cv;

			foreach (GameObject highlightTarget in highlighttarget) {
				
				if(highlightTarget == null)	continue;
				
				cv = highlightTarget.GetComponent<Canvas>();
				
				// Canvases that already existed are also listed, so EndSeq will destroy them too.
				if(cv == null)
					cv = highlightTarget.AddComponent<Canvas>();
				
				if(cv == null)	continue;
					
				cv.overrideSorting		= true;
				// Order 2 on the "Tutorial" layer must sit above the dim; that sorting layer must
				// exist in the project.
				cv.sortingOrder			= 2;
				cv.sortingLayerName		= "Tutorial";
				
				highlightcanvaslist.Add(cv);
			}
			
		}
	}

	public override void EndSeq ()
	{
		base.EndSeq ();

		ActiveTargets (false);
		
		for(int i=0; i<highlightcanvaslist.Count; i++) {
			// Destroyed immediately so the sorting is undone in the same frame the step ends.
			DestroyImmediate(highlightcanvaslist[i]);
		}
		
		highlightcanvaslist.Clear();
	}

	void ActiveTargets(bool bact) {
		// activetarget must not hold null entries, or this throws.
		foreach (GameObject target in activetarget) {
			target.SetActive (bact);
		}
	}
}
