/// <summary>
/// The win rate of one way to split four tiles into two pairs: the two pair scores (the higher in
/// leftPipcount), the wins counted in the simulation and wins/deals (0..1).
/// </summary>
[System.Serializable]
public struct s4BoneWinaverage
{
	public int leftPipcount;
	public int rightPipcount;
	public int totalwin;
	public float avrg;
}
