/*
 * Toggles an empty seat between an invite button and a sit-down button, starting with the invite
 * button shown.
 */
using UnityEngine;

public class BQEmptySeatMgr : MonoBehaviour {
    public GameObject inviteBtnGO;
    public GameObject sitdownBtnGO;
    bool blaststate = false;

	void Awake () {
        if (inviteBtnGO != null)
        {
            inviteBtnGO.SetActive(true);
        }
        if ( sitdownBtnGO != null )
        {
            sitdownBtnGO.SetActive(false);
        }
	}
	public void OnEnable()
    {
    }
    public void OnDisable()
    {
    }
    void CheckPlayState()
    {
    }
    /// <summary>
    /// True shows invite and hides sit-down, false does the reverse; unlike Awake, this needs both
    /// references assigned.
    /// </summary>
    public void ChangeState(bool bdown)
    {
        sitdownBtnGO.SetActive(!bdown);
        inviteBtnGO.SetActive(bdown );
    }
}
