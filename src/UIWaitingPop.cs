/*
 * Waiting overlay reached through a static reference; showing it activates the object and sets the
 * message, and clearing it deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaitingPop : MonoBehaviour {
	public static UIWaitingPop active;
	public Text txtMessage;

	void Awake()
	{
		UIWaitingPop.active = this;
	}
	public void ActivePop(string strMessage)
	{
		this.gameObject.SetActive(true);
		txtMessage.text = strMessage;
	}
	public void ClearPop()
	{
		this.gameObject.SetActive(false);
	}
}
