/*
 * Holds game-wide constants, enums, text and status colours, and two helpers that pick a chip
 * sprite for an amount. Both helpers read the chip sprite array from the BQDataManager singleton,
 * so its spriteSet must be loaded before either is called. Each helper clamps its index to the
 * array's last element, so amounts with more digits than there are sprites reuse the last chip
 * image.
 */
using UnityEngine;

public class BQGlobal {
	// 게임에서 상용할 상수들은 여기에 지정한다.
	// 	int		-> 접두어		의미		ex)nMaxRoleCount
	// 	foat	-> 접두어		의미		ex)fMoveSpeed
	// 	bool	-> 접두어		의미		ex)bIsGameOver
	//	char	-> 접두어		의미		ex)cMoveKey
	//	string	-> 접두어		의미		ex)strAniName
	//	object	-> 접두어		의미		ex)trFirePos


	public enum eAlarmType {
		AT_NONE = 0,
		AT_MISSION,
		AT_REQUEST_FRIEND,
		AT_LEVELUP,
	};

	public enum eShopTabType
	{
		STT_NONE = 0,
		STT_CHIP,
		STT_DIAMOND,
		STT_TICKET,
	}

    public enum eRoomListSortType
    {
        RLST_NONE = 0,
        RLST_ROOM_ID_ASC,
        RLST_ROOM_ID_DES,
        RLST_BLIND_ASC,
        RLST_BLIND_DES,
        RLST_MODE_ASC,
        RLST_MODE_DES,
        RLST_SPEED_ASC,
        RLST_SPEED_DES,
        RLST_PLAYERS_ASC,
        RLST_PLAYERS_DES,
    };

	public enum eBettingType {
		BT_NONE = 0,
		BT_RAISE,
		BT_CALL,
		BT_CHECK,
		BT_DIE
    }

    public enum eReserveBetType {
        RT_NONE = 0,
        RT_FOLD,
        RT_CHECK,
        RT_CALL,
        RT_CALLANY,
        RT_ALLIN
    }

	/// <summary>
	/// Pairs a chip sprite with a count of chips to show, as returned by GetChipImage_Count.
	/// </summary>
	public struct sTotalPotInfo
	{
		public int chipCount;
		public Sprite chipImage;
	}

	/// <summary>
	/// MaxPlayer is also the default that BQOption.LoadOption uses for the saved room max-player
	/// setting.
	/// </summary>
	public const int MinPlayer = 2;
	public const int MaxPlayer = 7;

	public static Color32 fntColorRed1 = new Color32(255, 102, 0, 255);
	public static Color32 fntColorYellow1 = new Color32(255, 179, 7, 255);
	public static Color32 fntColorYellow2 = new Color32(255, 198, 0, 255);
	public static Color32 fntColorGreen1 = new Color32(161, 218, 104, 255);
	public static Color32 fntColorGreen2 = new Color32(128, 255, 0, 255);
	public static Color32 fntColorGray1 = new Color32(121, 112, 103, 255);
    public static Color32 fntColorGray2 = new Color32(111, 111, 111, 255);
    public static Color32 fntColorGray3 = new Color32(130, 120, 120, 255);
	public static Color32 fntColorWhite1 = new Color32(255, 255, 255, 0);
	public static Color32 fntLightBlue = new Color32(44, 114, 206, 255);
	public static Color32 fntDarkGreen = new Color32(7, 178, 43, 255);
	public static Color32 fntBetBtntRed = new Color32(174, 58, 58, 255);
	public static Color32 fntBetBtnGray = new Color32(51, 51, 51, 255);

	public static Color32 spectatorBgColor = new Color32(159, 255, 188, 255);

	/// <summary>
	/// Colours for the player status labels, one per action state named in the field.
	/// </summary>
	public static Color32 instatur_wait = new Color32(0, 198, 255, 255);
	public static Color32 instatur_fold = new Color32(234, 150, 6, 255);
	public static Color32 instatur_done = new Color32(88, 204, 0, 255);
	public static Color32 instatur_bet = new Color32(234, 6, 10, 255);
	public static Color32 instatur_check = new Color32(0, 172, 126, 255);
	public static Color32 instatur_submitwait = new Color32(255, 95, 0, 255);

	/// <summary>
	/// These are static fields rather than const, so they can be changed at run time.
	/// </summary>
	public static float DealFlyTime	= 0.5f;
	public static float DealFlySpeed = 6.0f;

	/// <summary>
	/// Chooses the chip sprite by the number of decimal digits in gold and the count by the leading
	/// digit, so 350 gives sprite 3 with count 3.
	/// </summary>
	public static sTotalPotInfo GetChipImage_Count(long gold)
	{
		// Residue starts above zero only so that the loop body runs at least once.
		float residue = 1.0f;
		long divider = 1;
		int cetagory = 0; // how many units
        int count = 1;// unit count

		while(residue > 0.0f)
		{
			// This is long integer division converted to float, so residue takes whole values; for
			// gold 350 it is 350, then 35, then 3, then 0.
			residue = gold / divider;
			// Zero or negative gold breaks on the first pass, which leaves cetagory at 0 and count
			// at 1.
			if(residue <= 0.0f) break;
			cetagory ++;
            divider = divider*10;
			// Count keeps the last nonzero quotient, which is the leading digit of gold.
			count = (int)residue;
		}
		// The digit count is capped at the last sprite index.
		cetagory = Mathf.Min(cetagory, BQSingleton<BQDataManager>.Instance.spriteSet.chipimage.Length-1);
		return new sTotalPotInfo{ chipImage = BQSingleton<BQDataManager>.Instance.spriteSet.chipimage[cetagory], chipCount = count};
	}

	public static Sprite GetUnitImg(int unit)
	{
		int cetagory = unit;
		int en_max = BQSingleton<BQDataManager>.Instance.spriteSet.chipimage.Length-1;
		// Unit is treated as 1-based: unit 1 maps to sprite 0, and any unit beyond the array maps
		// to the last sprite.
		cetagory  = Mathf.Min(cetagory-1, en_max);// 가능한 이미지 넘버를 체크한다.

		return BQSingleton<BQDataManager>.Instance.spriteSet.chipimage[cetagory];
	}
}
