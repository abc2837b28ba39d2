namespace BQKey
{
	/// <summary>
	/// The two pair scores of one way to split four tiles; the higher side is kept in lp.
	/// </summary>
	public struct sPipcountPair
	{
		public int lp;
		public int rp;
	}
}
