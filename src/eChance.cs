/// <summary>
/// The made four-tile hands, as BQBoneDeck.HaveSpecial finds them. The values are ordered: a
/// stronger hand has a lower value and NONE, a plain hand, is above every special, so
/// "a &lt; b" reads "a beats b" (BQSimulatedWinningAvrg). The strength order is the one of the
/// server's score codes in eRule (SIXDEVIL 500 &gt; TWINS 400 &gt; LOW_CARDS 300 &gt; HIGH_CARDS 200
/// &gt; DOUBLE 99). NONE is 0, so a default value is a plain hand.
/// </summary>
public enum eChance
{
	NONE = 0,
	DOUBLE = -1,		// both pairs score 9 (9,9 = 99)
	HIGH_CARDS = -2,	// big cards
	LOW_CARDS = -3,		// small cards
	TWINS = -4,
	SIXDEVIL = -5,
}
