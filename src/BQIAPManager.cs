using UnityEngine;
using SmartLocalization;

/// <summary>
/// In-app purchases through the phone's store (Stores.Store): a cash product is bought with the payload the server
/// handed out for it, and a paid purchase goes back to the server, which credits it.
/// </summary>
public class BQIAPManager : BQSingleton<BQIAPManager>
{
	private bool bReady = false;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		// The store needs no setup of its own, so the manager is ready at once.
		bReady = true;
	}

	public void Purchase(CashShopInfo csi, string strPayload)
	{
		if (!bReady || csi == null)
			return;

		// The store knows the product by its Android id.
		Stores.Store.Purchase(string.IsNullOrEmpty(csi.aos_id) ? csi.id : csi.aos_id, strPayload, (result) =>
		{
			if (result.Success)
				UIBaseScene.active.SendToServer_ReqGooglePurchase(csi.id, strPayload, result.OrderId);
			else
				UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Shop.PurchaseFailed"));
		});
	}
}
