/*
 * Network status indicator that shows exactly one of the good and bad objects; it disables itself
 * at Awake when the net manager is not checking network status, after first setting the static
 * active field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINetStatus : MonoBehaviour
{
    public static UINetStatus active;

    public GameObject goGood;
    public GameObject goBad;

	void Awake()
    {
        active = this;

        if (BQSingleton<BQNetManager>.Instance.bCheckNetStatus == false)
        {
            this.gameObject.SetActive(false);
        }
    }
	
    public void ToggleStatus(bool bGood)
    {
        goGood.SetActive(bGood);
        goBad.SetActive(!bGood);
    }
}
