using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Room types (GameData/RoomType): the blind and buy-in of a table, and the chip range a player
/// must be in to sit there. A max_chip of 0 means no upper limit.
/// </summary>
public class Xl_RoomType : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int roomtype_id;
		public string room_class;	// "ROOKIE", "EXPERT" or "MASTER"
		public int blind;
		public long buyin;
		public long min_chip;
		public long max_chip;
	}

	public List<Data> data = new List<Data>();

	/// <summary>
	/// null when no row has that id.
	/// </summary>
	public Data GetData(int roomTypeId)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].roomtype_id == roomTypeId)
				return data[i];
		}
		return null;
	}
}
