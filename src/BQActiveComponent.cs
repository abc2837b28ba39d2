/*
 * While enabled, forces the target behaviour's enabled flag to bactive; disabling restores the
 * flag it had before.
 */
using UnityEngine;

using UnityEngine.UI;

public class BQActiveComponent : MonoBehaviour {

	public bool bactive;
	public MonoBehaviour target;

	private bool orgstate;

	void OnEnable () {

		if (target != null) {
			orgstate		= target.enabled;
			target.enabled 	= bactive;            
        }
    }
    
    void OnDisable () {

		if (target != null) {
			target.enabled 	= orgstate;
        }
	}
}
