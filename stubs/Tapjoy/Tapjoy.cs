// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): always connected; the user id and level go nowhere.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected
		{
			get { return true; }
		}

		public static void SetUserID(string userId)
		{
		}

		public static void SetUserLevel(int userLevel)
		{
		}
	}
}
