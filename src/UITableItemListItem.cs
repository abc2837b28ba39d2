/*
 * One entry in the table-item picker. It shows an item's sprite and price, and its check mark
 * serves as the selected state. Selection stays single because a tap asks UITableItemSelectPop to
 * clear every item before checking this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITableItemListItem : MonoBehaviour
{
	private Xl_table_Item.Data tableItemData;
	public Image imgItem;
	public Image imgCheck;
	public Text txtPrice;
	
	
	public void SetInfo (Xl_table_Item.Data itemData)
	{
		tableItemData = itemData;
		if (itemData != null)
		{
			imgItem.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTableItemSprite (itemData.item_anim_name);
			// Example: a price of 5000 shows as "$5,000". A null entry shows "??" and no sprite.
			txtPrice.text = "$" + itemData.item_price.ToString ("#,##0");
		}
		else
		{
			imgItem.sprite = null;
			txtPrice.text = "??";
		}

		imgCheck.gameObject.SetActive (false);
	}
	
	public void OnBtn ()
	{
		if (imgCheck.gameObject.activeInHierarchy)
		{
			Unselect();
		}
		else
		{
			UITableItemSelectPop.active.UnselectAllItem();
			imgCheck.gameObject.SetActive (true);
		}
	}
	
	public void Unselect ()
	{
		imgCheck.gameObject.SetActive (false);
	}

	public int GetItemIndex ()
	{
		int nTableItemIndex = 0;
		// An empty entry returns 0, which the select pop treats as nothing chosen.
		if (tableItemData != null) nTableItemIndex = tableItemData.item_id;
		return nTableItemIndex;
	}

	public bool IsSelected ()
	{
		return imgCheck.gameObject.activeInHierarchy;
	}
}
