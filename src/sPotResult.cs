using System.Collections.Generic;

/// <summary>
/// How one pot was shared out at the end of a hand.
/// </summary>
public struct sPotResult
{
	public Dictionary<int, long> pot_winner;	// seat -> amount won
	public long prize_total;
}
