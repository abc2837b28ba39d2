/*
 * Plays the named sound effect through the sound manager on each click of the Selectable; an empty
 * or null name turns the sound off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Selectable))]
public class ClickSound : MonoBehaviour, IPointerClickHandler
{
	public string strClickSoundName = "ui_button_click";

	// click 시 플레이 하기.
	public void OnPointerClick( PointerEventData eventData )
	{
		if ( !string.IsNullOrEmpty( strClickSoundName ) )
		{
			BQSingleton<BQSoundManager>.Instance.PlaySfx( strClickSoundName );
		}
	}
}
