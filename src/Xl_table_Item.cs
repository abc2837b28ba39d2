using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table gifts (GameData/table_Item) a player sends to a seat or the dealer, in list order.
/// </summary>
public class Xl_table_Item : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int item_id;
		public long item_price;			// per receiving seat
		public string item_anim_name;	// thumbnail sprite and Resources/TableItem sheet
		public string item_sfx;
		public string item_effect_type;	// the dealer's speech type when the dealer receives it
	}

	public List<Data> data = new List<Data>();
}
