/*
 * Shows the table's pots on up to six stackers and moves them to the winners. During betting,
 * SetTotalPot updates pot amounts and lays the pots out again when the number of pots with players
 * changes. At the result, SetResultPot redisplays the prize pots if their count differs, sends a
 * pooled clone of each pot to every winner, and credits the prize when the clone arrives. Reset
 * hides everything and clears the counters, so the next update lays the pots out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BQTotalPotMgr : MonoBehaviour {

	public BQPotStacker[] pots = new BQPotStacker[6];
	RectTransform mRT = null;
	int lastActivePotcount = 0;
	long total = 0;
	float potWidth = 100f;
	float potHeight = 100f;
	public float movingDur = 0.6f;

	List<BQPotStacker> clonePots = new List<BQPotStacker> ();

	void Awake()
	{
		mRT = GetComponent<RectTransform> (); 
		Reset ();
	}
	//리셋!
	public void Reset()
	{
		gameObject.SetActive (true);
		foreach (BQPotStacker item in pots) 
		{
			item.gameObject.SetActive(false);
		}
		lastActivePotcount = 0;
		foreach (BQPotStacker item in clonePots) 
		{
			item.gameObject.SetActive(false);
		}
		total = 0L;
	}


	//베팅중일때 베팅할 팟 업데이트
	public void SetTotalPot(List<sBettingPot> potlist)
	{
		int activecount = 0;
		foreach (sBettingPot item in potlist) 
		{
			if(item.players != null && item.players.Length > 0)
			{
				// Example: 100 each from three players plus 50 dead chips gives 350. The stacker
				// is set only when the amount changed.
				long potgold = (item.eachBettedAmount*item.players.Length) + item.deadChip;
				if(pots[activecount].potGold != potgold)
				{
					pots[activecount].gameObject.SetActive(true);
					pots[activecount].SetPot(potgold,false);
				}
				activecount++;
			}
		}

		// The layout is compared against the pots that have players.
		if (lastActivePotcount != activecount) 
		{
			lastActivePotcount = activecount;
			StartCoroutine(DividePotCrtn(lastActivePotcount));
		}
	}

	//결과가 나왔을때 팟을 승리자에게 보내주기만 합니다. 
	public IEnumerator SetResultPot(List<sPotResult> resultlist)
	{
		int idx = 0;
		if (lastActivePotcount != resultlist.Count) 
		{
			Reset();
			foreach (sPotResult item in resultlist) 
			{
				if(item.pot_winner != null && item.pot_winner.Count > 0)
				{
					long total = item.prize_total;
					pots[idx].gameObject.SetActive(true);
					pots[idx].SetPot(total,true);
					idx++;
				}
			}

			lastActivePotcount = idx;
			StartCoroutine(DividePotCrtn(lastActivePotcount));
		}

		yield return new WaitForSeconds (1f);

		//Winner에게 보냅니다.
		idx = 0;
		BQGamePlayer winner = null;
		BQPotStacker copy = null;
		int copycount = 0;
		foreach (sPotResult item in resultlist) 
		{
			if(item.pot_winner != null && item.pot_winner.Count > 0)
			{
				foreach (KeyValuePair<int,long> witem in item.pot_winner) 
				{
					winner = BQGameMode.active.GetPlayerSeat( witem.Key );
					if(winner != null)
					{
						pots[idx].Reset();
						// One clone per winner, each carrying that winner's share, so a split pot
						// sends several clones.
						ClonePot( pots[idx], copycount, out copy );
						pots[idx].gameObject.SetActive(false);
						copy.SetPot(witem.Value, true);
						copy.StartCoroutine( copy.MovetoCrtn(winner.rectTrans.position,movingDur ) );
						copy.StartCoroutine( copy.FadeAlpha( movingDur,0.5f  ) );
						StartCoroutine( NotifyTakePrize( winner, witem.Value, movingDur ) );
						copycount ++;
					}
				}
				idx++;
			}
			yield return new WaitForSeconds(movingDur);
		}

	}

	IEnumerator NotifyTakePrize(BQGamePlayer winner, long prize,float delay)
	{
		// The delay matches movingDur, so the prize is credited as the clone arrives.
		yield return new WaitForSeconds (delay);
		if (winner != null && winner.IsAlive ()) 
		{
			winner.TakePrize(prize);
		}
	}

	//팟 클론을 만듭니다.
	void ClonePot(BQPotStacker src, int curcopycount, out BQPotStacker clone)
	{
		//복사 갯수보다 팟클론수가 미치면 추가로 복사!
		if (curcopycount < clonePots.Count) 
		{
			// Clones are pooled by index, and copycount restarts at 0 in each SetResultPot, so
			// earlier clones are reused before new ones are made.
			clone = clonePots[curcopycount];
			clone.gameObject.SetActive(true);
		} 
		else 
		{
			clone = Instantiate( src );
			clone.gameObject.SetActive( true );
			clonePots.Add( clone );
		}

		if (clone == null) 
		{
			BQUtil.DebugLog("== Fail Clone PotStacker ==");
			return;
		}
		
		clone.Reset ();
		clone.rt.SetParent (src.rt.parent);
		clone.rt.localPosition = src.rt.localPosition;
		clone.rt.localScale = src.rt.localScale;
		clone.rt.localRotation = src.rt.localRotation;

	}

	//몇개인지에 따라서 팟의 간격을 다시 세팅함다 
	IEnumerator DividePotCrtn(int count)
	{

		Vector3 newpos = Vector3.zero;
		// row is count/3 rounded up. Example with count 5: row 2 and a starting y of 50. The first
		// row places three pots at x −100, 0, 100 and y 50, and the second places two at x −50, 50
		// and y −50. A count of 0 moves nothing.
		int row = (count % 3 > 0 ) ? count / 3 + 1 : (count / 3);

		newpos.y =  (row - 1) * potHeight * 0.5f;

		int idx = 0;
		int stackcount = count;
		for (int i = 0; i< row; ++i) 
		{
			int col = (stackcount > 3) ? 3 : stackcount;

			newpos.x =  -((col - 1) * potWidth * 0.5f);
			newpos.y -= i * potHeight;
			
			for(int j=0; j<col; ++j)
			{
				pots[idx].gameObject.SetActive(true);
				pots[idx].StartCoroutine(pots[idx].LocalMovetoCrtn(newpos, 0.6f));
				newpos.x += potWidth;
				idx++;
			}

			stackcount -= 3;
		}

		yield return null; 
	}

	//팟끼리 합쳐주기 
	public void GatherPots( BQPotStacker pot)
	{
		if (pot.gameObject.activeInHierarchy) 
		{
			total += pot.potGold;

			pot.StartCoroutine( pot.ChipMovetoCrtn(mRT.position, 0.5f) );
		}
	}
	
	//팟을 다 모을때까지 기다림 
	public IEnumerator WaitGatherChipFinishCrtn()
	{
		// 0.7 s covers the 0.5 s chip move that GatherPots starts.
		yield return new WaitForSeconds (0.7f);
	}
	
	IEnumerator StackChipCrtn()
	{
		
		yield return null;
	}
	
}
