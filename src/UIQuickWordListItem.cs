/*
 * Chat shortcut button that holds a localization key. Its text is looked up each time the item is
 * enabled, and a tap sends that text as a public chat message and hides the chat box.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIQuickWordListItem : MonoBehaviour
{
	public Text txtWord;

	private string strKey;


	//--------------------------------------------------------------------------------------------------
	public void SetInfo (string key)
	{
		strKey = key;
	}
	

	//--------------------------------------------------------------------------------------------------
	void OnEnable ()
	{
		// The text is looked up on enable, not in SetInfo, so SetInfo must run before the item
		// becomes active for its key to be used.
		txtWord.text = LanguageManager.Instance.GetTextValue(strKey);
	}
	
	
	//--------------------------------------------------------------------------------------------------
	public void OnBtn ()
	{
		UIBaseScene.active.SendToServer_PublicMessage (txtWord.text);
		UIHudView.active.uiChatBox.Hide();
	}
}
