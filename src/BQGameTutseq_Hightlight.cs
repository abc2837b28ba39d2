/*
 * Tutorial step that switches a set of objects on for its duration. It lifts other objects above
 * the dim by giving each one a Canvas with override sorting, order 2, on the Tutorial layer.
 * Canvases it adds are destroyed on EndSeq, while canvases that already existed get their saved
 * sorting back. BeginSeq and EndSeq therefore have to be called in pairs.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class BQGameTutseq_Hightlight : BQGameTutseq {

	public GameObject[]		activetarget;
	public GameObject[]		highlighttarget;

	private List<GameObject> activetargetlist = new List<GameObject>();
	private List<GameObject> highlighttargetlist = new List<GameObject>();
	
	private List<Canvas> highlightcanvaslist = new List<Canvas>();
	/// <summary>
	/// Original sorting of canvases that already existed, restored and cleared in EndSeq.
	/// </summary>
	private List<(Canvas cv, bool overrideSorting, int sortingOrder, string sortingLayerName)> orgcanvaslist = new List<(Canvas, bool, int, string)>();
	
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
				
				// Only added canvases are listed for EndSeq to destroy; one that already existed keeps
				// its sorting to put back.
				if(cv == null)
					highlightcanvaslist.Add(cv = highlightTarget.AddComponent<Canvas>());
				else
					orgcanvaslist.Add((cv, cv.overrideSorting, cv.sortingOrder, cv.sortingLayerName));
				
				if(cv == null)	continue;
					
				cv.overrideSorting		= true;
				cv.sortingOrder			= 2;
				cv.sortingLayerName		= "Tutorial";
			}
			
		}
	}

	public override void EndSeq ()
	{
		base.EndSeq ();

		ActiveTargets (false);
		
		for(int i=0; i<highlightcanvaslist.Count; i++) {
			// DestroyImmediate removes the added canvases at once, so the sorting reverts in the
			// same frame.
			DestroyImmediate(highlightcanvaslist[i]);
		}
		
		highlightcanvaslist.Clear();

		foreach (var org in orgcanvaslist) {
			org.cv.overrideSorting	= org.overrideSorting;
			org.cv.sortingOrder		= org.sortingOrder;
			org.cv.sortingLayerName	= org.sortingLayerName;
		}

		orgcanvaslist.Clear();
	}

	void ActiveTargets(bool bact) {
		// activetarget has to be assigned; a null array or entry throws here.
		foreach (GameObject target in activetarget) {
			target.SetActive (bact);
		}
	}
}
