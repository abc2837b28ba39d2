using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Play-record tab of both profile popups (mine and another player's). Each field of
/// PlayRecordInfo has its own Text; the owning popup shows and hides goContentsList.
/// </summary>
public class UIPlayRecordPan : MonoBehaviour {
	public Text txtHandCount;
	public Text txtTournamentWon;
	public Text txtWinCount;
	public Text txtWinRate;
	public Text txtTopBuyin;
	public Text txtTopWonPot;
	public Text txtBestHand;
	public Text txtRaiseFreq;
	public Text txtFoldAt3;
	public Text txtFoldAt4;

	public GameObject goContentsList;

	/// <summary>
	/// Everything shown comes from the record; the FriendInfo is the same profile the popup hands
	/// its profile tab. A null record shows "??" in every field, as the profile tab does.
	/// </summary>
	public void SetInfo(FriendInfo frInfo, PlayRecordInfo recordInfo)
	{
		if(recordInfo != null)
		{
			txtHandCount.text = recordInfo.hand_count.ToString("#,##0");
			txtTournamentWon.text = recordInfo.tournament_won.ToString("#,##0");
			txtWinCount.text = recordInfo.win_count.ToString("#,##0");
			txtWinRate.text = recordInfo.win_rate + "%";
			txtTopBuyin.text = BQUtil.ConvertGoldstring(recordInfo.top_buy_in, true);
			txtTopWonPot.text = BQUtil.ConvertGoldstring(recordInfo.top_won_pot, true);
			txtBestHand.text = recordInfo.best_hand.ToString();
			txtRaiseFreq.text = recordInfo.raise_freq + "%";
			txtFoldAt3.text = recordInfo.fold_at_3_pct + "%";
			txtFoldAt4.text = recordInfo.fold_at_4_pct + "%";
		}
		else
		{
			txtHandCount.text = "??";
			txtTournamentWon.text = "??";
			txtWinCount.text = "??";
			txtWinRate.text = "??";
			txtTopBuyin.text = "??";
			txtTopWonPot.text = "??";
			txtBestHand.text = "??";
			txtRaiseFreq.text = "??";
			txtFoldAt3.text = "??";
			txtFoldAt4.text = "??";
		}
	}
}
