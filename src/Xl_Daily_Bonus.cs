using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weekly attendance bonus (GameData/Daily_Bonus), one row per day from 1 to 7.
/// </summary>
public class Xl_Daily_Bonus : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int ind;						// day, from 1
		public string type;					// "chip", "ticket" or "diamond"
		public string product_image_name;	// sprite in the shop set of that type
		public long count;
	}

	public List<Data> data = new List<Data>();

	/// <summary>
	/// null when no row has that day.
	/// </summary>
	public Data GetData(int day)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].ind == day)
				return data[i];
		}
		return null;
	}
}
