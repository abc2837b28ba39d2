using UnityEngine;

/// <summary>
/// Where one seat's objects sit on the table, saved once per seat slot so that a player can be
/// moved to another slot (BQNetPlayer_Classic, BQChatBalloon, BQStatusBalloon and BQPotStacker
/// SaveObjectTransformInfo / SeatChange). _wp is a world position, _lp a local position, _lr a
/// local rotation, _anc* anchors and anchored positions.
/// </summary>
public struct sPlayerObjectsPosInfo
{
	// seat
	public Vector3 root_wp;
	public Vector3 gift_lp;
	public Vector3 lv_lp;
	public Vector2 dealermark_ancpos;
	public Vector3 pot_wp;
	public Vector3 close1_lp;
	public Vector3 close2_lp;
	public Vector3 close3_lp;
	public Vector3 close4_lp;
	public Quaternion close4_lr;

	// chat balloon
	public Vector2 chat_anc_min;
	public Vector2 chat_anc_max;
	public Vector3 chat_ancpos;
	public Vector2 chat_pivot;
	public TextAnchor chat_horizenalign;
	public Sprite chatbg;
	public Vector2 chatbg_ancmin;
	public Vector2 chatbg_ancmax;
	public Vector2 chatbg_ancpos;
	public Quaternion chatbg_lr;
	public Vector2 chattxt_ancmin;
	public Vector2 chattxt_ancmax;
	public Vector2 chattxt_ancpos;
	public Quaternion chattxt_lr;

	// status balloon
	public Vector2 status_ancmin;
	public Vector2 status_ancmax;
	public Vector3 status_ancpos;
	public Vector2 status_pivot;
	public Vector2 status_sizedelta;
	public Quaternion status_lr;
	public Sprite statusbg;
	public Vector2 statustxt_ancmin;
	public Vector2 statustxt_ancmax;
	public Vector2 statustxt_ancpos;
	public Quaternion statustxt_lr;
}
