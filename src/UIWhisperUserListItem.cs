/*
 * Whisper target entry showing a nickname. A tap opens the text input prefilled with "@", the name
 * and a space.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWhisperUserListItem : MonoBehaviour
{
	public Text txtName;


	//--------------------------------------------------------------------------------------------------
	public void SetInfo (string strName)
	{
		txtName.text = strName;
	}
	
	
	//--------------------------------------------------------------------------------------------------
	public void OnBtn ()
	{
		BQPlugin.ShowEditText ("@" + txtName.text + " ");
	}

}
