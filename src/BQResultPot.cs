/*
 * One winnings pot in the result animation. SetGold fills its chip stacker, LocalMoveTo slides it
 * to its slot in the manager's layout, and MoveTo flies it to a player and then fades it out over
 * half a second before deactivating it. OnEnable puts it back at the local position captured in
 * Awake.
 */
using System.Collections;
using UnityEngine;

public class BQResultPot : MonoBehaviour
{
	public RectTransform mRT;
	public BQChipStacker chipStacker;
	public float movingDur = 1f;

	private CanvasGroup cg;
	private Vector3 startLocalPos;

	private void Awake()
	{
		startLocalPos = mRT.localPosition;
		if ( null == cg )
		{
			cg = gameObject.AddComponent<CanvasGroup>();
		}
	}

	private void OnEnable()
	{
		mRT.localPosition = startLocalPos;
	}

	public void SetEnable ( bool benable )
	{
		// SetActive runs before cg is touched, so on first activation Awake has already added the
		// CanvasGroup.
		gameObject.SetActive ( benable );
		cg.alpha = benable ? 1 : 0;
	}

	public void MoveTo( BQGamePlayer p, Vector3 to )
	{
		StartCoroutine( MoveToCrtn ( to ) );
	}

	public void SetGold( long gold )
	{
		chipStacker.gameObject.SetActive( true );
		chipStacker.StackChip( gold );
	}

	private IEnumerator MoveToCrtn( Vector3 to )
	{
		float dist = Vector3.Distance ( to, mRT.position );
		float dur = movingDur;
		float speed = dist / dur;

		float elapse = 0f;
		while ( elapse < dur )
		{
			float rate = elapse / dur;
			// The lerp runs from the current position with a growing factor, so the motion speeds
			// up and then snaps to the target.
			mRT.position = Vector3.Lerp ( mRT.position, to, rate );

			elapse += Time.deltaTime;
			yield return null;
		}
		mRT.position = to;

		elapse = 0f;
		// A fixed 0.5 second fade, after which the pot deactivates itself and needs
		// SetEnable(true) again.
		while ( elapse < 0.5f )
		{
			cg.alpha = 1f - ( elapse / 0.5f );

			elapse += Time.deltaTime;
			yield return null;
		}

		gameObject.SetActive( false );

	}


	public void LocalMoveTo ( Vector3 to )
	{
		StartCoroutine ( LocalMoveToCrtn ( to ) );
	}

	private IEnumerator LocalMoveToCrtn ( Vector3 to )
	{
		float dist = Vector3.Distance ( to, mRT.localPosition );
		float dur = movingDur;
		float speed = dist / dur;

		float elapse = 0f;
		while ( elapse < dur )
		{
			mRT.localPosition = Vector3.Lerp ( mRT.localPosition, to, elapse / dur );

			elapse += Time.deltaTime;
			yield return null;
		}

		mRT.localPosition = to;

	}
}
