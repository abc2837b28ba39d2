/*
 * Shows the pot as text plus up to five chip stacks, one stack for each nonzero leading digit of
 * the gold value, arranged in rows of three. SetPot starts SetPotCrtn, which hides every stack,
 * activates one for each nonzero digit and animates it into place. The remaining coroutines move
 * or fade the whole pot. Reset, which also runs on enable, stops running animations and restores
 * the chip group. OnDisable zeroes potGold so the next SetPot redraws even when the value repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQPotStacker : MonoBehaviour
{
    public const int maxStack = 5;

	public Text potText;
	public RectTransform potTextGroup;
	public BQChipStack[] stacks = new BQChipStack[maxStack];
	public RectTransform chipGroup;
	public float chipSize = 32f;
	public float padding = 2f;
	public int maxColcount = 3;
	[HideInInspector] public RectTransform mrt;

	private List<BQChipStack> activeStacks = new List<BQChipStack>();
	private Vector3 chipOrgLocalpos;

	public RectTransform rt
	{
		get
		{
			// Falls back to looking up the component whenever mrt is null.
			return ( null == mrt )? gameObject.GetComponent<RectTransform>() : mrt;
		}
		set { mrt = value; }
	}

	public long potGold
	{
		get;
		set;
	}

	CanvasGroup chipcg;
	CanvasGroup textcg;


	public void SeatChange( sPlayerObjectsPosInfo save )
	{
		rt.position = save.pot_wp;
	}

	public void SaveObjectTransformInfo( ref sPlayerObjectsPosInfo save )
	{
		save.pot_wp = rt.position;
	}

	void Awake()
	{
		rt = gameObject.GetComponent<RectTransform>();

		textcg = potTextGroup.gameObject.GetComponent<CanvasGroup>();
		if ( null == textcg )
		{
			textcg = potTextGroup.gameObject.AddComponent<CanvasGroup>();
		}

		chipcg = chipGroup.gameObject.GetComponent<CanvasGroup>();
		if ( null == chipcg )
		{
			chipcg = chipGroup.gameObject.AddComponent<CanvasGroup>();
		}

		chipOrgLocalpos = chipGroup.localPosition;
	}



	public void Reset()
	{
        StopAllCoroutines();

		chipGroup.gameObject.SetActive( true );
		potTextGroup.gameObject.SetActive( true );

		chipGroup.localPosition = chipOrgLocalpos;

		activeStacks.Clear();

		foreach ( BQChipStack cs in stacks )
		{
			if ( null != cs )
			{
				cs.Reset( true );
				cs.gameObject.SetActive( false );
			}
		}
	}

	public void OnEnable()
	{
		Reset();
	}

	public void OnDisable()
	{
		potGold = 0;
	}

	public void SetPot( long gold, bool bImmed = false)
	{
		StartCoroutine( SetPotCrtn(gold, bImmed) );
	}

	public IEnumerator SetPotCrtn( long gold, bool bImmed = false )
	{
        // An unchanged value skips the redraw entirely, which is why OnDisable clears potGold.
        if (potGold == gold)
        {
            yield break;
        }

		potGold = gold;

		activeStacks.Clear();
        foreach (BQChipStack cs in stacks)
        {
            if (null != cs)
            {
                cs.gameObject.SetActive(false);
            }
        }

		chipcg.alpha = 1f;
		textcg.alpha = 1f;

		potText.text = BQUtil.ConvertGoldstring( gold, true );

		// Each digit maps to the stack at its index and unitnum carries its place value. For
		// example, 30250 starts at unitnum 5: stack 0 gets 3 chips of unit 5, stack 2 gets 2 of
		// unit 3 and stack 3 gets 5 of unit 2. Only the first five digits are used, so 1234567
		// yields units 7 down to 3.
		string goldstr = gold.ToString();
		int unitnum = goldstr.Length;
		goldstr = goldstr.Substring( 0, Mathf.Min( maxStack, goldstr.Length ) );
		string unitstr = string.Empty;
		int unitCount = 0;
		for ( int i = 0; i < goldstr.Length; ++i )
		{
			unitstr = goldstr.Substring( i, 1 );
			unitnum = Mathf.Min( unitnum, 15 );
			unitCount = Mathf.Min( int.Parse( unitstr ), 9 );

			if ( unitCount > 0 )
			{
				stacks[i].gameObject.SetActive( true );
				stacks[i].StartCoroutine(stacks[i].StackChipCrtn(
                    BQGlobal.GetUnitImg(unitnum), unitCount, chipSize, bImmed));

				activeStacks.Add( stacks[i] );
			}

			// Decremented even for zero digits so later digits keep their place value.
			--unitnum;
		}

		
		Vector3 newpos = Vector3.zero;
		// Rows fill three at a time. With five stacks, row 0 holds three at x -32, 0, 32 and row 1
		// holds two at x -16, 16, y 32, using chipSize 32. An exact multiple of three adds an
		// empty last row, where col is 0 and nothing moves.
		int row = 1 + activeStacks.Count / 3;
		int idx = 0;
		int stackcount = activeStacks.Count;

		for ( int r = 0; r < row; r++ )
		{
			int col = ( stackcount > 3 ) ? 3 : stackcount;
			newpos.x = r == 0 ? -((col-1) * chipSize * 0.5f) - r *  chipSize * 0.5f : ( - r *  chipSize * 0.5f );
			newpos.y = r * chipSize;
			for ( int c = 0; c < col; c++ )
			{
				activeStacks[idx].StartCoroutine ( activeStacks[idx].LocalMoveto ( newpos, 0.6f, bImmed ) );
				newpos.x += chipSize;

				++idx;
			}
			stackcount -= 3;
		}



		yield return null;
	}


	public IEnumerator ChipMovetoCrtn( Vector3 to, float dur )
	{
		float elpase = 0f;
		float speed = 8f;
		// The time is stretched by 35 percent. The lerp by deltaTime times speed eases toward the
		// target rather than landing exactly on it.
		dur += 0.35f * (dur);//dur 끝나고 0.*초 후에도 계속 이동한다

		while ( elpase < dur )
		{
			chipGroup.position = Vector3.Lerp ( chipGroup.position, to, Time.deltaTime * speed );

			// With dur 1, the stretched time is 1.35, fading starts at 0.4725 and alpha reaches 0
			// at 0.9.
			if ( elpase > dur * 0.35f )
			{
				float rate = 1f - Mathf.Clamp ( ( elpase * 1.5f )  / dur, 0f, 1f ); 

				chipcg.alpha = rate;
				textcg.alpha = rate;
			}

			elpase += Time.deltaTime;
			yield return null;
		}
	}

	public IEnumerator MovetoCrtn( Vector3 to, float dur )
	{
		float elpase = 0f;
		Vector3 start = rt.position;
		while ( elpase < dur )
		{
			// Eases toward the target with a fixed factor and does not snap to it when time runs
			// out.
			rt.position = Vector3.Lerp ( rt.position, to, Time.deltaTime * 5f);

			elpase += Time.deltaTime;
			yield return null;
		}
	}

	// 먼저 딜레이 시간만큼 기다렸다가 alpha값을 점차 줄인다
	public IEnumerator FadeAlpha ( float delay, float dur )
	{
		yield return new WaitForSeconds( delay );

		float elpase = 0f;
		float alpha = 1f;

		while ( elpase < dur )
		{
			// Lerps from the previous alpha rather than from 1, so the fade runs faster than
			// linear; the values are forced to 0 after the loop.
			alpha = Mathf.Lerp ( alpha, 0f, elpase / dur );

			chipcg.alpha = Mathf.Max ( 0f, alpha );
			textcg.alpha = Mathf.Max ( 0f, alpha );

			elpase += Time.deltaTime;
			yield return null;
		}

		chipcg.alpha = 0f;
		textcg.alpha = 0f;
	}

	public IEnumerator LocalMovetoCrtn( Vector3 to, float dur )
	{
		float elpase = 0f;

		while ( elpase < dur )
		{
			rt.localPosition = Vector3.Lerp( rt.localPosition, to, elpase / dur );

			elpase += Time.deltaTime;
			yield return null;
		}

		// Snaps to the exact target, since the lerp leaves a small gap.
		rt.localPosition = to;
	}
}
