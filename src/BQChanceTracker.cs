using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The owner's hand-power gauge. It shows how strong the own tiles are from the simulated win
/// rates (BQDataManager.simulatedWinningAvrg): for the first three tiles their rank among all
/// three-tile hands, for four tiles the win rate of an arrangement. After three tiles it also
/// knows whether some fourth tile would make a special hand (HaveChance), in which case the
/// fourth tile is opened by the player with the hidden opener.
/// </summary>
public class BQChanceTracker : MonoBehaviour
{
	public Image gauge;					// hand power 0..1 as its fillAmount
	public Text percentTxt;				// the same as a percentage
	public Text rankTxt;				// the hand's rank after Calc4BoneRank: a made hand's name or the two pair scores
	public float gaugeAnimTime = 0.5f;	// seconds the gauge takes to fill

	private float handsPower;			// the value shown, 0..1
	private bool bChance;				// set by Calc3BonesProbalbility
	private Coroutine gaugeCrtn;

	/// <summary>
	/// Clears the gauge for a new hand.
	/// </summary>
	public void Reset()
	{
		BQUtil.StopCrtn(this, gaugeCrtn);
		gaugeCrtn = null;

		handsPower = 0f;
		bChance = false;

		if (gauge != null)
			gauge.fillAmount = 0f;
		if (percentTxt != null)
			percentTxt.text = string.Empty;
		if (rankTxt != null)
			rankTxt.text = string.Empty;
	}

	/// <summary>
	/// Shows the power of the first three tiles and works out whether the fourth can make a special
	/// hand. bPlayAnim fills the gauge now; otherwise it is set at once and PlayGaugeAnim can play
	/// the fill later (the tutorial does so when it points at the gauge).
	/// </summary>
	public void Calc3BonesProbalbility(BQBoneDeck.Bone[] threeBones, bool bPlayAnim)
	{
		bChance = false;

		float power = 0f;
		if (IsHand(threeBones, 3))
		{
			BQSimulatedWinningAvrg avrg = BQSingleton<BQDataManager>.Instance.simulatedWinningAvrg;
			if (avrg != null)
				power = avrg.GetWinningAvrg3Bones(threeBones);

			bChance = CanMakeSpecial(threeBones);
		}

		if (rankTxt != null)
			rankTxt.text = string.Empty;
		ShowPower(power, bPlayAnim);
	}

	/// <summary>
	/// Shows the power of four tiles as they are arranged now (tiles 0+1 against 2+3).
	/// </summary>
	public void Calc4BoneHandsPower(BQBoneDeck.Bone[] fourBones)
	{
		ShowPower(Get4BoneWinningAvrg(fourBones), true);
	}

	/// <summary>
	/// Shows the rank of the own four tiles: the made hand if they make one, else the pair scores of
	/// the arrangement with the best win rate, and that win rate in the gauge.
	/// </summary>
	public void Calc4BoneRank(BQBoneDeck.Bone[] fourBones)
	{
		if (!IsHand(fourBones, 4))
		{
			ShowPower(0f, false);
			if (rankTxt != null)
				rankTxt.text = string.Empty;
			return;
		}

		BQBoneDeck.Bone[] best = fourBones;
		float bestPower = Get4BoneWinningAvrg(fourBones);
		eChance made = BQBoneDeck.HaveSpecial(fourBones);

		// The other two ways to pair the tiles: 0+2 against 1+3, and 0+3 against 1+2.
		for (int i = 2; i < 4; i++)
		{
			List<BQBoneDeck.Bone> arranged = new List<BQBoneDeck.Bone>();
			arranged.Add(fourBones[0]);
			arranged.Add(fourBones[i]);
			for (int j = 1; j < 4; j++)
			{
				if (j != i)
					arranged.Add(fourBones[j]);
			}

			BQBoneDeck.Bone[] comb = arranged.ToArray();
			float power = Get4BoneWinningAvrg(comb);
			if (power > bestPower)
			{
				bestPower = power;
				best = comb;
			}

			// A 9 and 9 in any arrangement is the hand's DOUBLE.
			eChance spec = BQBoneDeck.HaveSpecial(comb);
			if (spec < made)
				made = spec;
		}

		if (rankTxt != null)
		{
			if (made != eChance.NONE)
			{
				rankTxt.text = GetChanceName(made);
			}
			else
			{
				int lp = (best[0].unitsPipCount + best[1].unitsPipCount) % 10;
				int rp = (best[2].unitsPipCount + best[3].unitsPipCount) % 10;
				rankTxt.text = (lp >= rp) ? lp + "-" + rp : rp + "-" + lp;
			}
		}

		ShowPower(bestPower, true);
	}

	/// <summary>
	/// The simulated win rate (0..1) of four tiles as arranged, tiles 0+1 against 2+3; 0 without the
	/// simulation data.
	/// </summary>
	public float Get4BoneWinningAvrg(BQBoneDeck.Bone[] fourBones)
	{
		if (!IsHand(fourBones, 4))
			return 0f;

		BQSimulatedWinningAvrg avrg = BQSingleton<BQDataManager>.Instance.simulatedWinningAvrg;
		if (avrg == null)
			return 0f;

		return avrg.GetWinningAvrg4Bones(fourBones);
	}

	/// <summary>
	/// True when, by the last three tiles computed, some fourth tile would make a special hand.
	/// </summary>
	public bool HaveChance()
	{
		return bChance;
	}

	public void Active(bool bact)
	{
		gameObject.SetActive(bact);
	}

	/// <summary>
	/// Fills the gauge from empty to the value shown.
	/// </summary>
	public void PlayGaugeAnim()
	{
		BQUtil.StopCrtn(this, gaugeCrtn);
		gaugeCrtn = null;

		if (gauge == null)
			return;

		// A coroutine cannot run on an inactive object, so the gauge is then simply set.
		if (gameObject.activeInHierarchy)
			gaugeCrtn = StartCoroutine(GaugeCrtn(handsPower));
		else
			gauge.fillAmount = handsPower;
	}

	IEnumerator GaugeCrtn(float target)
	{
		float elapse = 0f;
		gauge.fillAmount = 0f;

		while (elapse < gaugeAnimTime)
		{
			yield return null;
			elapse += Time.deltaTime;
			gauge.fillAmount = Mathf.Lerp(0f, target, elapse / gaugeAnimTime);
		}

		gauge.fillAmount = target;
		gaugeCrtn = null;
	}

	void ShowPower(float power, bool bPlayAnim)
	{
		handsPower = Mathf.Clamp01(power);

		if (percentTxt != null)
			percentTxt.text = (int)(handsPower * 100f + 0.5f) + "%";

		if (bPlayAnim)
		{
			PlayGaugeAnim();
		}
		else
		{
			BQUtil.StopCrtn(this, gaugeCrtn);
			gaugeCrtn = null;
			if (gauge != null)
				gauge.fillAmount = handsPower;
		}
	}

	/// <summary>
	/// Whether one of the tiles not in hand, added to these three, makes a special hand in some
	/// arrangement.
	/// </summary>
	bool CanMakeSpecial(BQBoneDeck.Bone[] threeBones)
	{
		BQBoneDeck deck = BQSingleton<BQBoneDeck>.Instance;

		for (int i = 0; i < deck.deckBoneCount; i++)
		{
			BQBoneDeck.Bone fourth = deck.GetBone(i);
			if (fourth.idx == threeBones[0].idx || fourth.idx == threeBones[1].idx || fourth.idx == threeBones[2].idx)
				continue;

			// The fourth tile paired with each of the three in turn.
			for (int j = 0; j < 3; j++)
			{
				BQBoneDeck.Bone[] hand = new BQBoneDeck.Bone[4];
				int n = 0;
				for (int k = 0; k < 3; k++)
				{
					if (k != j)
						hand[n++] = threeBones[k];
				}
				hand[2] = threeBones[j];
				hand[3] = fourth;

				if (BQBoneDeck.HaveSpecial(hand) != eChance.NONE)
					return true;
			}
		}

		return false;
	}

	static bool IsHand(BQBoneDeck.Bone[] bones, int count)
	{
		if (bones == null || bones.Length != count)
			return false;

		for (int i = 0; i < bones.Length; i++)
		{
			if (bones[i] == null)
				return false;
		}
		return true;
	}

	static string GetChanceName(eChance chance)
	{
		// The game's own names of the made hands, as its card-rank voices are named.
		switch (chance)
		{
			case eChance.DOUBLE:
				return CardrankVoiceNames.ddouble;
			case eChance.HIGH_CARDS:
				return CardrankVoiceNames.bigcards;
			case eChance.LOW_CARDS:
				return CardrankVoiceNames.smallcards;
			case eChance.TWINS:
				return CardrankVoiceNames.twins;
			case eChance.SIXDEVIL:
				return CardrankVoiceNames.sixdevils;
		}
		return string.Empty;
	}
}
