/*
 * Shows either a waiting mark or a done mark; Awake hides both, and HaveDone reports done only
 * while its mark is active.
 */
using UnityEngine;

public class BQWaitDoneCircle : MonoBehaviour {

    public GameObject    waitmark;
    public GameObject    donemark;

	// Use this for initialization
	void Awake () 
    {
        Hide();
	}
	
	public void Change(bool bDone)
    {
        waitmark.SetActive(!bDone);
        donemark.SetActive(bDone);
    }

    public void Hide()
    {
        waitmark.SetActive(false);
        donemark.SetActive(false);
    }

    public bool HaveDone()
    {
        return donemark.activeInHierarchy;
    }
}
