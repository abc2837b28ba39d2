/*
 * Each time this component is disabled, fires the named trigger on the animator.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQAnimController : MonoBehaviour {

	public Animator anim;

	public string triggername;

	public void Start () {

	}
	
	public void OnDisable () {
		anim.SetTrigger (triggername);
	}
}
