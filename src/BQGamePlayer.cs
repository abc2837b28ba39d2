/*
 * Base seat view for one player. It shows the nickname and chip count, keeps per-round betting
 * flags and exposes virtual hooks that the game mode calls to deal, bet and reveal. The classic
 * mode reads bFold to skip folded players and bRaise to wait on the current better. remainRaise is
 * set to 0 by the CS_ call, check and die actions and back to 2 by PlayerRaiseTurnOver and
 * RoundOver. Chip changes count up through UpdatePlayerChipCrtn, and ShowEmoticon plays a
 * LeanTween pop-in animation that hides itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
public class BQGamePlayer : MonoBehaviour {
	[HideInInspector]
	public RectTransform rectTrans;

	public Text nick_txt;
	public Text lv_txt;
	public Text chip_txt;


	// per round
	public bool bFold;					
	public bool bRaise;

	/// <summary>
	/// Amount currently shown; the count-up animation starts from it.
	/// </summary>
	protected long curPlayerGold;		// update gold 용
	protected bool bLockUpdateGold;

	public int remainRaise = 2;			// per round, enough to use a bool value
	public string lastBettingType = string.Empty;

	public Image imgEmoticon = null;

	public GameObject winnerEffect = null;

	public virtual void Awake()
	{
		rectTrans = GetComponent<RectTransform>();
		imgEmoticon.gameObject.SetActive(false);
	}

	public virtual void Start()
	{
	}

	

	public virtual void SetInfo(BQGameMode.SinglePlayerInfo player)
	{
		nick_txt.text = player.nick;
		BQUtil.AdjustLimitText(nick_txt);
		UpdatePlayerGold(player.chip);
		chip_txt.text = BQUtil.ConvertGoldstring (player.chip, true);
	}

	public virtual void SetInfo(UserInfo player)
	{
	}

	public virtual void UpdateInfo(UserInfo player)
	{
	}

	public virtual void SetInfo(TutoUserInfo player)
	{
	}

	/// <summary>
	/// Returns early when locked or inactive, since Unity cannot start a coroutine on an inactive
	/// object. Animates only when a nonzero amount is already shown and differs from the new one.
	/// Otherwise it writes the new amount directly, so the first value appears at once.
	/// </summary>
	public virtual void UpdatePlayerGold(long gold)
	{
		if (bLockUpdateGold == true || this.gameObject.activeInHierarchy == false) {
			return;
		}

		if (curPlayerGold > 0 && curPlayerGold != gold)
		{
			StartCoroutine(UpdatePlayerChipCrtn(gold));
		}
		else
		{
			curPlayerGold = gold;
			chip_txt.text = BQUtil.ConvertGoldstring(curPlayerGold, true);
		}
	}

	/// <summary>
	/// Counts linearly from the shown amount to newgold over about one second: 1000 to 3000 shows
	/// 2000 at 0.5 s. Skipped when both amounts format to the same text. The final assignment lands
	/// on the exact value.
	/// </summary>
	public IEnumerator UpdatePlayerChipCrtn(long newgold)
	{
		string curgoldstr = BQUtil.ConvertGoldstring (curPlayerGold, true);
		string newgoldstr = BQUtil.ConvertGoldstring (newgold, true);

		if (curgoldstr != newgoldstr) {

			long delta = newgold - curPlayerGold;
			long cur = curPlayerGold;
			float elapse = 0.0f;
			while (elapse < 1.0f) {
				curPlayerGold = cur + (long)(delta * Mathf.Lerp (0.0f, 1.0f, elapse));
				elapse += Time.deltaTime;
				chip_txt.text = BQUtil.ConvertGoldstring (curPlayerGold, true);
				yield return null;
			}

		}
		curPlayerGold = newgold;
		chip_txt.text = BQUtil.ConvertGoldstring (curPlayerGold, true);
		yield return null;
	}


	public virtual void SetSeatInfo(sUserSeat seatinfo) { }
	#region Client Interface functions
	public virtual void Blind(long gold)
	{
		
	}

	public virtual void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
	{
		
	}

	public virtual void TakeHideBone()
	{
		
	}

	public virtual void SC_PlayerOut()
	{
		
	}
	public virtual void SC_PlayerEnter()
	{

	}

	public virtual void SC_PlayerStartRound()
	{
		bFold = false;
	}

	/// <summary>
	/// Marks this player as the better the classic round coroutine waits on; PlayerBettingEnd
	/// clears it.
	/// </summary>
	public virtual void SC_PlayerBettingStart(long prev_gold)
	{
		bRaise = true;
	}

	public virtual void SetMaxRaiseAmount(long max)
	{
		
	}

	#region Betting 상태
	public virtual void SC_PlayerAllIn()
	{
		
	}

	public virtual void CS_AllIn()
	{
		
	}

	public virtual void SC_PlayerRaise(long gold, bool bBet = false)
	{
		
	}

	public virtual void CS_Raise(long roundPotTotal)
	{
		
	}



	public virtual void SC_PlayerCall(long gold)
	{
		
	}

	public virtual void CS_Call()
	{
		remainRaise = 0;
	}


	public virtual void SC_PlayerCheck()
	{
		
	}

	public virtual void CS_Check()
	{
		remainRaise = 0;
	}

	public virtual void SC_PlayerDie()
	{
		bFold = true;
	}

	public virtual void CS_Die()
	{
		remainRaise = 0;
		bFold = true;
	}

	public virtual void PlayerBettingEnd()
	{
		bRaise = false;
	}

	#endregion
	public virtual void PlayerRaiseTurnOver()
	{
		remainRaise = 2;
	}

	public virtual void PlayerGatherChipOver()
	{
		
	}

	public virtual void OpenCard()
	{
		
	}

	public virtual void SC_OpenCards(List<int[]> opens, int[] score)
	{

	}

	public virtual void RoundOver()
	{
		bFold = false;
		remainRaise = 2;
	}
	#endregion

	public virtual void Update()
	{

	}

	public virtual bool IsAlive()
	{
		return true;
	}

	public virtual void HiddenMaskOpened()
	{
		
	}

	public virtual void BettingStepBtnClicked(long raisegold)
	{
		
	}


	public virtual void TakeBoneFinish(BQBones bone)
	{
		
	}

	public virtual void ResultEffect(int[] score)
	{
		
	}

	public virtual bool SameUser(int id)
	{
		return false;
	}

	public virtual void TakePrize(long prize)
	{
		
	}

	public virtual void NotifyWin()
	{
		if (winnerEffect != null && winnerEffect.activeInHierarchy == false)
		{
			winnerEffect.SetActive(true);
		}
	}

	/// <summary>
	/// Cancels tweens still running on the image, so a new emoticon restarts from scratch. It then
	/// pops in by scale and alpha over 0.2 s, plays the frames once and hands off to HideEmoticon.
	/// A name with no sprites shows nothing.
	/// </summary>
	public void ShowEmoticon(string strEmoticonName)
	{
		Sprite[] sprites = BQSingleton<BQDataManager>.Instance.spriteSet.GetEmoticonSprite(strEmoticonName);
		if (sprites != null && sprites.Length > 0)
		{
			LeanTween.cancel(imgEmoticon.gameObject);
			imgEmoticon.gameObject.SetActive(true);
			imgEmoticon.sprite = sprites[0];
			imgEmoticon.rectTransform.localScale = Vector3.zero;
			imgEmoticon.canvasRenderer.SetAlpha(0);
			LeanTween.scale(imgEmoticon.rectTransform, Vector3.one, 0.2f);
			imgEmoticon.CrossFadeAlpha(1.0f, 0.2f, false);
			LeanTween.play(imgEmoticon.rectTransform, sprites).setDelay(0.2f).setLoopOnce().setOnComplete(HideEmoticon);
		}
		
	}

	/// <summary>
	/// Fading starts at 0.5 s and the image is deactivated at 0.7 s, as the 0.2 s fade ends. Both
	/// calls are tied to the image's object, so the next ShowEmoticon's cancel stops them.
	/// </summary>
	public void HideEmoticon()
	{
		LeanTween.delayedCall(imgEmoticon.gameObject, 0.5f, () => {
			imgEmoticon.CrossFadeAlpha(0.0f, 0.2f, false);
		});
		LeanTween.delayedCall(imgEmoticon.gameObject, 0.7f, () => {
			imgEmoticon.gameObject.SetActive(false);
		});
	}

	public virtual void NotifyPlayerAlone()
	{
		
	}
}
