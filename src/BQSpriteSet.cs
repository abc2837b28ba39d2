using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// G sprite set.
/// </summary>
public class BQSpriteSet : ScriptableObject {
	
	/// <summary>
	/// Shared sprites loaded from the asset, plus emoticon and table item sprites loaded at runtime
	/// from Resources.
	/// </summary>
	public Sprite[] dominos;
	public Sprite[] tableItemThumb;

	/// <summary>
	/// The chipimage.
	/// </summary>
	public Sprite[] chipimage;

	/// <summary>
	/// The default portrait.
	/// </summary>
	public Sprite defaultPortrait;

	/// <summary>
	/// The vipimage.
	/// </summary>
	public Sprite[] vipimage;

	public Sprite[] profileline;

	public Sprite[] shopchip;
	
	public Sprite[] shopdia;

	public Sprite[] shopticket;
	
	public Sprite shoptag_event;
	
	public Sprite shoptag_hot;
	
	public Sprite shoptag_new;

	/// <summary>
	/// The chip_icon.
	/// </summary>
	public Sprite chip_icon;
	
	/// <summary>
	/// The diamond_icon.
	/// </summary>
	public Sprite diamond_icon;
	
	/// <summary>
	/// The ticket_icon.
	/// </summary>
	public Sprite ticket_icon;

	public Sprite alarmicon_box;
	public Sprite alarmicon_lvup;
	public Sprite alarmicon_mission;
	public Sprite[] card_rank;
	public Sprite[] wheel_piece;
	public Sprite[] wheel_piece_eff;

	public Sprite[] wheel_lv;

	public Sprite[] totalpip_num;

	public Sprite gamespeed_normal;

	public Sprite gamespeed_fast;

	public Sprite roominfo_speed_normal;

	public Sprite roominfo_speed_fast;

	public Sprite[] friend_reward;

	public Sprite[] dealer_tip;

	/// <summary>
	/// The emoticon list.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<string, Sprite []>	emoticonList = new Dictionary<string, Sprite[]>();
	[System.NonSerialized]
	public Dictionary<string, Sprite []>	tableItemList = new Dictionary<string, Sprite[]>();

	Sprite GetSpriteFromArray(Sprite[] arr, string strName) {

		Sprite sp = null;
		
		// The loop does not stop at a match, so with duplicate names the last one wins; null
		// entries are skipped. Returns null if nothing matches.
		for (int idx=0; idx<arr.Length; idx++)
		{
			if(arr[idx] != null && arr[idx].name == strName) {
                sp = arr[idx];
            }
		}
		
		return sp;
	}

	public Sprite GetCardRankSprite (string strName) {
		return GetSpriteFromArray (card_rank, strName);
	}

	public Sprite GetWheelPieceSprite (string name) {
		return GetSpriteFromArray (wheel_piece, name);
	}

	public Sprite GetWheekPieceEffectSprite (string name) {
		return GetSpriteFromArray (wheel_piece_eff, name);
	}

	public Sprite GetWheelLvSprite (int lv) {
		// Wheel level 2 maps to index 0; values out of range clamp to the first or last sprite.
		return wheel_lv [Mathf.Clamp (lv-2, 0, wheel_lv.Length-1)];
	}

	/// <summary>
	/// Gets the shop chip sprite.
	/// </summary>
	/// <returns>The shop chip sprite.</returns>
	/// <param name="name">Name.</param>
	public Sprite GetShopChipSprite (string name) {
		return GetSpriteFromArray(shopchip, name);
	}

	public Sprite GetShopTicketSprite (string name) {
		return GetSpriteFromArray(shopticket, name);
	}

	/// <summary>
	/// Gets the shop diamond sprite.
	/// </summary>
	/// <returns>The shop diamond sprite.</returns>
	/// <param name="name">Name.</param>
	public Sprite GetShopDiamondSprite (string name) {
		return GetSpriteFromArray(shopdia, name);
	}

	/// <summary>
	/// Gets the total pipcount number.
	/// </summary>
	/// <returns>The total pipcount number.</returns>
	/// <param name="num">Number.</param>
	public Sprite GetTotalPipcountNum    (int num) {
		// A negative num is not guarded and will throw.
		return num < totalpip_num.Length ? totalpip_num [num] : null;
	}

	/// <summary>
	/// Loads the table item sprite.
	/// </summary>
	public void LoadTableItemSprite() {

		// Each texture under Resources/TableItem names a sliced sheet; all its sprites are loaded
		// under that name.
		Object[] objs = Resources.LoadAll("TableItem", typeof(Texture));

		if(objs != null && objs.Length > 0) {

			for (int idx=0; idx<objs.Length; idx++) {

				Sprite[] spr = Resources.LoadAll<Sprite>("TableItem/" + objs[idx].name);

				if (spr != null && spr.Length > 0) {
					// Dictionary.Add throws on a repeated name, so this must run only once per
					// set.
					tableItemList.Add(objs[idx].name, spr);
				}
			}
		}
	}

	public Sprite[] GetTableItemSpriteArray(string name) {
		
		if(tableItemList.ContainsKey(name)) {
			return tableItemList[name];
		}

		return null;
	}

	public Sprite GetTableItemSprite(string name) {
		return GetSpriteFromArray(tableItemThumb, name);
	}

	/// <summary>
	/// Loads the emoticon sprite.
	/// </summary>
	public void LoadEmoticonSprite() {

		Object[] objs = Resources.LoadAll ("Emoticon", typeof(Texture));

		if(objs != null && objs.Length > 0) {
			
			for (int idx=0; idx<objs.Length; idx++) {
				
				Sprite[] spr = Resources.LoadAll<Sprite>("Emoticon/" + objs[idx].name);

				if (spr != null && spr.Length > 0) {
					// Same rule as the table items: calling this twice throws on the first
					// repeated key.
					emoticonList.Add(objs[idx].name, spr);
				}
			}
		}
	}

	/// <summary>
	/// Gets the emoticon sprite.
	/// </summary>
	/// <returns>The emoticon sprite.</returns>
	/// <param name="name">Name.</param>
	public Sprite[] GetEmoticonSprite(string name) {

		if(emoticonList.ContainsKey(name)) {
			return emoticonList[name];
		}

		return null;
	}

	/// <summary>
	/// Gets the emoticon first sprite.
	/// </summary>
	/// <returns>The emoticon first sprite.</returns>
	/// <param name="name">Name.</param>
	public Sprite GetEmoticonFirstSprite(string name) {

		if(emoticonList.ContainsKey(name)) {
			// Only entries with at least one sprite are stored, so index 0 always exists here.
			return emoticonList[name][0];
		}

		return null;
	}

	public List<Sprite> GetEmoticonFirstSpriteList() {
		
		List<Sprite> arrSp = new List<Sprite>();
		
		foreach(KeyValuePair<string, Sprite[]> pair in emoticonList)
		{
			arrSp.Add(pair.Value[0]);
		}
		
		return arrSp;
	}

	public List<Sprite> GetEmoticonLastSpriteList() {
		
		List<Sprite> arrSp = new List<Sprite>();
		
		foreach(KeyValuePair<string, Sprite[]> pair in emoticonList)
		{
			arrSp.Add(pair.Value[pair.Value.Length-1]);
		}
		
		return arrSp;
	}

	public Sprite GetFriendRewardSprite(string name) {
		return GetSpriteFromArray (friend_reward, name);
	}

}
