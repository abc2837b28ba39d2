/*
 * One pot-multiple raise button: SetBtn writes its caption and gold text, and SetEnable switches
 * interactability while the optional dim overlay marks the disabled state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BQRaiseStepBtn : MonoBehaviour
{
    public Button btn;
    public Text desc;
    public Text gold;
    public Image dim;

	private BQButtonMgr btnMgr;

	public void Start()
	{
		btnMgr = GetComponent<BQButtonMgr>();
	}


    public void SetBtn(string d, string g)
    {
        desc.text = d;
        gold.text = g;
    }

    public void SetEnable(bool benable)
    {
        btn.interactable = benable;

		if ( null != dim )
			dim.enabled = !benable;
    }
}
