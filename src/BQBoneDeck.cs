using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The double-six domino deck: 28 tiles, 0-0 to 6-6, each one shared Bone object that can be had
/// by index or by its pips. It also holds the sprites a tile is drawn with (BQBones) and tells the
/// special four-tile hands apart (HaveSpecial).
/// </summary>
public class BQBoneDeck : BQSingleton<BQBoneDeck>
{
	/// <summary>
	/// One tile. The deck makes each tile once, so a tile is the same object wherever it is used;
	/// tiles read back from a saved asset are copies and are told apart by idx.
	/// </summary>
	[System.Serializable]
	public class Bone
	{
		public int idx;				// 0..27
		public int uppip;			// 0..6
		public int downpip;			// 0..6, not below uppip
		public int totalPipsCount;	// uppip + downpip, 0..12
		public int unitsPipCount;	// the units digit of totalPipsCount; a pair scores the units digit of the two summed
	}

	const int MaxPip = 6;

	// Tile sprites: the face, the closed back, and one pip sprite for each number 1..6 keyed by
	// the number as a string (a 0 half is left blank).
	public static Sprite baseBg;
	public static Sprite closeBg;
	public static Dictionary<string, Sprite> pips = new Dictionary<string, Sprite>();

	// The tiles are made once for the whole run, so every deck instance hands out the same objects.
	static Bone[] bones;
	static Bone[,] bonesByPips;

	public int deckBoneCount
	{
		get
		{
			Init();
			return bones.Length;
		}
	}

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Builds the tiles and the tile sprites the first time; later calls do nothing.
	/// </summary>
	public void Init()
	{
		if (bones == null)
		{
			List<Bone> deck = new List<Bone>();
			Bone[,] byPips = new Bone[MaxPip + 1, MaxPip + 1];

			// 0-0, 0-1 ... 0-6, 1-1 ... 6-6
			for (int up = 0; up <= MaxPip; up++)
			{
				for (int down = up; down <= MaxPip; down++)
				{
					Bone b = new Bone();
					b.idx = deck.Count;
					b.uppip = up;
					b.downpip = down;
					b.totalPipsCount = up + down;
					b.unitsPipCount = b.totalPipsCount % 10;
					deck.Add(b);
					byPips[up, down] = b;
					byPips[down, up] = b;
				}
			}

			bonesByPips = byPips;
			bones = deck.ToArray();
		}

		// The sprite set has no tile parts (its dominos are not what a tile is drawn with), so the
		// parts are blank sprites named after them.
		if (baseBg == null)
			baseBg = NewSprite("baseBg");
		if (closeBg == null)
			closeBg = NewSprite("closeBg");
		for (int pip = 1; pip <= MaxPip; pip++)
		{
			string key = pip.ToString();
			if (!pips.ContainsKey(key) || pips[key] == null)
				pips[key] = NewSprite("pips_" + key);
		}
	}

	static Sprite NewSprite(string strName)
	{
		Sprite sp = new Sprite();
		sp.name = strName;
		return sp;
	}

	/// <summary>
	/// The tile at idx (0..27), or null when there is none.
	/// </summary>
	public Bone GetBone(int idx)
	{
		Init();
		if (idx < 0 || idx >= bones.Length)
			return null;
		return bones[idx];
	}

	/// <summary>
	/// The tile with these two pips, whichever way round they are given (3-5 and 5-3 are the same
	/// tile), or null when they make no tile.
	/// </summary>
	public Bone GetBone(int up, int down)
	{
		Init();
		if (up < 0 || up > MaxPip || down < 0 || down > MaxPip)
			return null;
		return bonesByPips[up, down];
	}

	/// <summary>
	/// The special hand that four tiles make, the strongest first, or NONE. All but DOUBLE depend on
	/// the tiles alone:
	/// SIXDEVIL - every tile has six pips (0-6, 1-5, 2-4, 3-3);
	/// TWINS - every tile is a double;
	/// LOW_CARDS (small cards) - the four tiles have 9 pips or fewer in all;
	/// HIGH_CARDS (big cards) - the four tiles have 39 pips or more in all;
	/// DOUBLE - the hand as arranged, tiles 0+1 against 2+3, scores 9 and 9.
	/// Anything but four tiles is NONE.
	/// </summary>
	public static eChance HaveSpecial(Bone[] fourBones)
	{
		if (fourBones == null || fourBones.Length != 4)
			return eChance.NONE;

		bool bSixEach = true;
		bool bAllDouble = true;
		int total = 0;
		for (int i = 0; i < fourBones.Length; i++)
		{
			if (fourBones[i] == null)
				return eChance.NONE;

			if (fourBones[i].totalPipsCount != 6)
				bSixEach = false;
			if (fourBones[i].uppip != fourBones[i].downpip)
				bAllDouble = false;
			total += fourBones[i].totalPipsCount;
		}

		if (bSixEach)
			return eChance.SIXDEVIL;
		if (bAllDouble)
			return eChance.TWINS;
		if (total <= 9)
			return eChance.LOW_CARDS;
		if (total >= 39)
			return eChance.HIGH_CARDS;

		int first = (fourBones[0].unitsPipCount + fourBones[1].unitsPipCount) % 10;
		int second = (fourBones[2].unitsPipCount + fourBones[3].unitsPipCount) % 10;
		if (first == 9 && second == 9)
			return eChance.DOUBLE;

		return eChance.NONE;
	}
}
