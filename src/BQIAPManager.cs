using UnityEngine;

/// <summary>
/// In-app purchases through the phone's store (Stores.Store). Buying is not here yet; Init only
/// makes the manager ready.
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
}
