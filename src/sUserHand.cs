using System.Collections.Generic;

/// <summary>
/// A hand opened at the end of a game: the tiles in the order they were arranged, each as
/// [down, up], and the score. handScore holds the two pair scores, or a special hand's eRule code in
/// [0].
/// </summary>
public struct sUserHand
{
	public List<int[]> cards;
	public int[] handScore;
}
