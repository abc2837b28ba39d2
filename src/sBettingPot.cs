/// <summary>
/// One pot (main or side) as the room variable "betting_pots" holds it. It is worth
/// eachBettedAmount from each player in it plus deadChip.
/// </summary>
public struct sBettingPot
{
	public long eachBettedAmount;
	public int[] players;		// seats in this pot
	public long deadChip;		// chips left in it by players who folded
}
