using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bonus wheel pieces (GameData/wheel_win), numbered from 1 as the server numbers prizes: the
/// multiplier of the base prize, the piece's sprite and the sound of a win on it.
/// </summary>
public class Xl_wheel_win : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int ind;				// piece number, from 1
		public int X;				// multiplier of the level's base_chip; 0 is a blank
		public string sprname;
		public string sfx_name;
	}

	public List<Data> data = new List<Data>();

	/// <summary>
	/// null when no row has that piece number.
	/// </summary>
	public Data GetData(int pieceNum)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].ind == pieceNum)
				return data[i];
		}
		return null;
	}
}
