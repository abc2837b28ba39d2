using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bonus wheel levels (GameData/wheel_level): the base prize and the tickets a spin costs.
/// </summary>
public class Xl_wheel_level : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int ind;				// wheel level
		public long base_chip;
		public int ticket;
	}

	public List<Data> data = new List<Data>();

	/// <summary>
	/// null when no row has that level.
	/// </summary>
	public Data GetData(int wheelLevel)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].ind == wheelLevel)
				return data[i];
		}
		return null;
	}
}
