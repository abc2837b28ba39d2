using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Missions (GameData/mission), one row per quest id: its category, goal and rewards. Names and
/// descriptions come from BQLangManager.
/// </summary>
public class Xl_mission : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int ind;				// quest id
		public string catagory;		// "play", "money", "social" or "other"
		public int ticket;
		public int dia;
		public long chip;
		public long exp;
		public long goal;
	}

	public List<Data> data = new List<Data>();

	/// <summary>
	/// null when no row has that quest id.
	/// </summary>
	public Data GetData(int questId)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].ind == questId)
				return data[i];
		}
		return null;
	}
}
