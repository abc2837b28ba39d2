// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): the action request handed to purchase and reward handlers.
namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public void Completed()
		{
		}
	}
}
