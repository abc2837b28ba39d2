using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dealer's lines (GameData/dealer_speech): a language key per line, grouped by speech type
/// ("tip", or a table item's item_effect_type).
/// </summary>
public class Xl_dealer_speech : ScriptableObject
{
	[System.Serializable]
	public class Data
	{
		public string speech_type;
		public string speech_key;
	}

	public List<Data> data = new List<Data>();
}
