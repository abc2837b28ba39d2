/*
 * Splits the result pot among the winners, with one BQResultPot per winner, each showing the same
 * gold. DivideResultPot centres rows of up to maxColSize pots on the panel's horizontal middle,
 * waits 1.2 seconds, then sends the pots to their winners in order, 0.8 seconds apart. The number
 * of winners must not exceed the length of pots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BQResultPotsMgr : MonoBehaviour
{
	public RectTransform mRT;
	public BQResultPot[] pots = new BQResultPot[6];

	public float firstgroup_y = 430f;
	public float secondgroup_y = 346f;
	public float potWidth = 100f;
	public float potHeight = 100f;
	public int maxColSize = 3;

	private Dictionary<int, int> arrange = new Dictionary<int,int>();

	public void Awake()
	{
		mRT = GetComponent<RectTransform>();
	}

	public void Start()
	{
		Reset();
	}

	public void Reset()
	{
		foreach ( BQResultPot p in pots )
		{
			p.SetEnable ( false );
		}
	}
	public IEnumerator DivideResultPot ( List<BQGamePlayer> winners, long gold, Vector3 ownerPos )
	{
		arrange.Clear();

		Vector3 newpos = Vector3.zero;
		int rowIdx = 0;
		int remain = winners.Count;

		float pos_y = firstgroup_y;
		int idx = 0;
		while ( remain > 0 )
		{
			int colsize = ( remain >= maxColSize ) ? maxColSize : remain;

			for ( int i = 0; i < colsize; ++i )
			{
				// With four winners, maxColSize 3, potWidth 100 and a panel 800 wide, row 0 sits
				// at x 300, 400, 500 with y 430, and row 1 holds one pot at x 400 with y 330.
				newpos.x = ( mRT.sizeDelta.x * 0.5f) - (colsize - 1 ) * (potWidth) * 0.5f + (i * potWidth);
				newpos.y = firstgroup_y - (potHeight * rowIdx);

				pots[idx].SetEnable(true);
				pots[idx].SetGold( gold );
				pots[idx].LocalMoveTo(newpos);

				++idx;
			}
			++rowIdx;

			remain -= colsize;
		}

		yield return new WaitForSeconds ( 1.2f );

		idx = 0;
		foreach(BQGamePlayer p in winners)
		{
			// The win sound plays only for a winner whose position equals ownerPos.
			if (p.rectTrans.position == ownerPos)
			{
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_win_chip", false);
			}

			pots[idx].MoveTo ( p, p.rectTrans.position );
			yield return new WaitForSeconds ( 0.8f );
			++idx;
		}
	}
}
