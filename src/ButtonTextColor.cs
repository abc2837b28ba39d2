/*
 * Recolours a button's child Text every frame. The text is pressedColor while the pointer is held
 * on an interactable button, normalColor after release, and disabledColor whenever the button is
 * not interactable. Pointer events only set the bDown and bUp flags, and Update applies the
 * colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonTextColor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Button button = null;
	private Text text = null;

	public Color32 normalColor	= BQGlobal.fntColorGray2;
	public Color32 pressedColor	= BQGlobal.fntColorYellow1;
	public Color32 disabledColor = BQGlobal.fntColorGray2;

	private bool bDown = false;
	/// <summary>
	/// bDown and bUp are always changed together to opposite values, so exactly one of the two
	/// branches in Update matches.
	/// </summary>
	private bool bUp = true;

	void Awake()
	{
		button = GetComponent<Button>();
		if ( button != null )
		{
			this.text = button.GetComponentInChildren<Text>();
		}
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		// The flags are only tracked when a Text child was found in Awake.
		if ( this.text != null )
		{
			bDown = true;
			bUp = false;
		}
	}
	
	public void OnPointerUp( PointerEventData eventData )
	{
		if ( this.text != null )
		{
			bDown = false;
			bUp = true;
		}
	}

	void Update()
	{
		if (this.button != null && this.text != null)
		{
			if (this.button.IsInteractable())
			{
				if ( bDown == true && bUp == false )
				{
					this.text.color = this.pressedColor;
				}
				else if ( bDown == false && bUp == true )
				{
					this.text.color = this.normalColor;
				}
			}
			else
			{
				this.text.color = this.disabledColor;
			}
		}
	}
}
