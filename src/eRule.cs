/// <summary>
/// The server's codes for a special hand in handScore[0]. A plain hand scores its two pairs
/// instead (0..9 each).
/// </summary>
public enum eRule
{
	HIGH_CARDS = 200,
	LOW_CARDS = 300,
	TWINS = 400,
	SIXDEVIL = 500,
}
