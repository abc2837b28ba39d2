using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook invite milestones (GameData/facebook_invite), in rising order of invites needed.
/// </summary>
public class Xl_facebook_invite : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public int ind;						// milestone index sent to claim it
		public int invite;					// invites needed
		public string type;					// "chip", "ticket" or "diamond"
		public long count;
		public string product_image_name;	// sprite in the friend reward set
	}

	public List<Data> data = new List<Data>();
}
