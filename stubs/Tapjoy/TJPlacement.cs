// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): placements whose requests succeed at once and never have content.
using System;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		// Never raised: there is no content, no failure and no offer.
#pragma warning disable CS0067
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
#pragma warning restore CS0067

		private readonly string name;

		private TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement(placementName);
		}

		public string GetName()
		{
			return name;
		}

		// The request succeeds at once; no content is ever ready, so the other events are never raised.
		public void RequestContent()
		{
			Action<TJPlacement> handler = OnRequestSuccess;
			if (handler != null)
				handler(this);
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		// There is never content to show.
		public void ShowContent()
		{
		}
	}
}
