/*
 * Serializable record of a user's id, nickname, level, chips and seat.
 */
using UnityEngine;

using System;


[System.Serializable]
public class TutoUserInfo {

	public bool IsItMe = false;
	
	public int user_id;
	
	public string nick;
	
	public int lv;
	
	public long chip;
	

	public int seatNum;


}
