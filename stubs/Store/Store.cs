// Stand-in for the phone's billing service (namespace Stores): every purchase answers unpaid unless a test has said otherwise;
// it keeps the ids of the orders that it paid, for the game server to check.
using System;
using System.Collections.Generic;

namespace Stores
{
	public class PurchaseResult
	{
		public bool Success;
		public string Reason;	// "unpaid" when nothing was paid; null on success
		public string ProductId;
		public string Payload;
		public string OrderId;	// set only on success
	}

	public static class Store
	{
		private static bool paidForTest;
		private static int orderCount;
		private static readonly HashSet<string> paidOrders = new HashSet<string>();

		// Test hook: only a test's own call turns paying on; nothing else sets this.
		public static void SetPaidForTest(bool paid)
		{
			paidForTest = paid;
		}

		// Answers at once, before returning.
		public static void Purchase(string productId, string payload, Action<PurchaseResult> onDone)
		{
			PurchaseResult result = new PurchaseResult();
			result.ProductId = productId;
			result.Payload = payload;
			if (paidForTest)
			{
				result.Success = true;
				result.OrderId = "order-" + (++orderCount);
				paidOrders.Add(result.OrderId);
			}
			else
			{
				result.Reason = "unpaid";
			}
			if (onDone != null)
				onDone(result);
		}

		// Whether this store paid the order (the game server checks each purchase here).
		public static bool Paid(string orderId)
		{
			return paidOrders.Contains(orderId);
		}
	}
}
