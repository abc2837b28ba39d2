using UnityEngine;

/// <summary>
/// Tapjoy manager.
/// </summary>
public class BQTapjoyManager : BQSingleton<BQTapjoyManager> 
{
    /// <summary>
    /// Guards Init so the placement event handlers are subscribed only once, even if Init is called
    /// repeatedly.
    /// </summary>
    bool bInitialized = false;

    void Awake()
    {
        // Keeps this object and its event subscriptions alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // Initialize the TapjoyManager.
    public void Init()
    {
        if(bInitialized) return;

        bInitialized = true;

        // The handlers are static events on TJPlacement, so they fire for every placement this
        // manager requests.
        TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
    }

    public void RequestPlacement(string strPlacementName)
    {
        // Requests made while the SDK is disconnected are dropped with a warning; they are not
        // queued for later.
        if(TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.TJPlacement _targetPlacement = TapjoyUnity.TJPlacement.CreatePlacement (strPlacementName);
            
            if (_targetPlacement != null)
            {
                BQUtil.DebugLog("== Request Placement : " + _targetPlacement.GetName());
                _targetPlacement.RequestContent();
            }
        }
        else
        {
            BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
        }
    }

    /// <summary>
    /// Requests the levelup placement.
    /// </summary>
    /// <param name="nLevel">N level.</param>
    public void RequestLevelupPlacement(int nLevel)
    {
        if(TapjoyUnity.Tapjoy.IsConnected)
        {
            // Placement names are built from the level, e.g. level 7 gives "Lv7"; they must match
            // the names configured on the Tapjoy side.
            TapjoyUnity.TJPlacement _targetPlacement = TapjoyUnity.TJPlacement.CreatePlacement ("Lv" + nLevel.ToString ());
            
            if (_targetPlacement != null)
            {
                BQUtil.DebugLog("== Request Placement : " + _targetPlacement.GetName());
                _targetPlacement.RequestContent();
            }
        }
        else
        {
            BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
        }
    }

    /// <summary>
    /// Requests the wheel levelup placement.
    /// </summary>
    /// <param name="nWheelLevel">N wheel level.</param>
    public void RequestWheelLevelupPlacement(int nWheelLevel)
    {
        if(TapjoyUnity.Tapjoy.IsConnected)
        {
            // Wheel level 3 gives the placement name "WheelLv3".
            TapjoyUnity.TJPlacement _targetPlacement = TapjoyUnity.TJPlacement.CreatePlacement ("WheelLv" + nWheelLevel.ToString ());
            
            if (_targetPlacement != null)
            {
                BQUtil.DebugLog("== Request Placement : " + _targetPlacement.GetName());
                _targetPlacement.RequestContent();
            }
        }
        else
        {
            BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
        }
    }

    /// <summary>
    /// When the placement request is succeeded, the HandlePlacementRequestSuccess method is called.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
        // Content is shown as soon as the request succeeds, so every successful request with
        // content pops an offer straight away.
        if (placement.IsContentAvailable())
        {
            BQUtil.DebugLog("C#: Content available for " + placement.GetName());
            
            placement.ShowContent ();
        }
        else
        {
            BQUtil.DebugLog("C#: No content available for " + placement.GetName());
        }
    }

    /// <summary>
    /// If the placement request fails, the HandlePlacementRequestFailure method is called.
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="error">Error.</param>
    public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {
        BQUtil.DebugLog("C#: HandlePlacementRequestFailure");

        BQUtil.DebugLog("C#: Request for " + placement.GetName() + " has failed because: " + error);
    }

    /// <summary>
    /// If the placement content is available, method HandlePlacementContentReady is called.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
    {
        BQUtil.DebugLog("C#: HandlePlacementContentReady");
        
        if (!placement.IsContentAvailable())
        {
            Debug.Log ("C#: no content");
        }
    }

    /// <summary>
    /// If showing placement content, method HandlePlacementContentShow is called.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
    {
        BQUtil.DebugLog("C#: HandlePlacementContentShow");
    }

    /// <summary>
    /// If finishing placement content, method HandlePlacementContentDismiss is called.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        BQUtil.DebugLog("TJPlacement " + placement.GetName() + " has been dismissed");
    }

    /// <summary>
    /// This method is called when the OnPurchaseRequest triggers.
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="request">Request.</param>
    /// <param name="productId">Product identifier.</param>
    void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
    {
        BQUtil.DebugLog("C#: HandleOnPurchaseRequest");
        
        // The request is completed without granting anything, so no purchase is applied on the
        // client here.
        request.Completed();
    }

    /// <summary>
    /// This method is called when the OnRewardRequest triggers.
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="request">Request.</param>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="quantity">Quantity.</param>
    void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
    {
        BQUtil.DebugLog("C#: HandleOnRewardRequest");
        
        // The reward request is acknowledged but the item and quantity are not applied on the
        // client.
        request.Completed();
    }
}
