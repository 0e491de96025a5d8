/*
 * Connects the Soomla store to the game when the portal is Bazaar or PlayBazaar. Awake registers
 * the singleton and creates the Soomla event objects, then Start initializes Soomla with
 * BazaarAssets and subscribes the store handlers. PurchaseItem maps a game item id to its BazaarId
 * and passes the game id as payload, which comes back with the market purchase and is reported
 * through OnPurchaseFinishedEvent. Between the restore-started and restore-finished callbacks,
 * arriving purchases are reported as restored, followed by one summary with an empty item.
 */
using Soomla;
using Soomla.Store;
using TapsellSDK;
using UnityEngine;

// StoreManager raises the purchase names and ShopManager switches on the state names: each purchase
// name is the state its listener handles (a restore that brought something back has no branch there).
public enum PurchaseState { Succeed, Restored, FailedOrInvalid, Canceled, Pending, RestoreSuccessful,
    PurchaseSuccessful = Succeed, PurchaseSuccessfulNoAlarm = Restored, PurchaseFailed = FailedOrInvalid, RestoreFailed = FailedOrInvalid }

public class StoreManager : MonoBehaviour
{
    public ProductData[] ProductsArr;

    /// <summary>
    /// True only between the restore-started and restore-finished callbacks.
    /// </summary>
    private bool _restoring;
    /// <summary>
    /// Set once any purchase arrives while _restoring is true.
    /// </summary>
    private bool _isAnyBazaarPurchaseRestored;

    public delegate void PurchaseFinishedEvent(PurchaseState state, string itemId);
    public static event PurchaseFinishedEvent OnPurchaseFinishedEvent;

    public delegate void StoreFocusEvent(bool focus);
    public static event StoreFocusEvent OnStoreFocus;

    private static StoreManager _reference;
    /// <summary>
    /// Null until Awake runs.
    /// </summary>
    public static StoreManager Instance
    {
        get
        {
            return _reference;
        }
    }

    private void Awake()
    {
        _reference = this;

        var storeEvents = new GameObject("StoreEvents").AddComponent<StoreEvents>();
        storeEvents.transform.parent = transform;

        var coreEvents = new GameObject("CoreEvents").AddComponent<CoreEvents>();
        coreEvents.transform.parent = transform;
    }

    private void Start()
    {
        // برای عدم فعال سازی چند باره
        // استارت ، به جای اواک استفاده میشود
        if (PortalManager.MyPortal == PortalNames.Bazaar || PortalManager.MyPortal == PortalNames.PlayBazaar)
        {

            // Start runs after every Awake, so Instance is already assigned when BazaarAssets
            // reads ProductsArr during initialization.
            SoomlaStore.Initialize(new BazaarAssets());
            // The payload is the game item id sent by PurchaseItem, so listeners receive the game
            // id, not the BazaarId.
            StoreEvents.OnMarketPurchase += (PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra) =>
            {
                onPurchaseSuccessful(payload);
            };

            StoreEvents.OnUnexpectedErrorInStore += (message) => { };
            StoreEvents.OnMarketPurchaseCancelled += (pvi) => { };

            StoreEvents.OnRestoreTransactionsStarted += () =>
            {
                _restoring = true;
            };

            // A successful restore that brought at least one purchase back raises
            // RestoreSuccessful with an empty item; a failed restore, or one that brought nothing
            // back, raises no event.
            StoreEvents.OnRestoreTransactionsFinished += (success) =>
            {
                _restoring = false;
                if (success && _isAnyBazaarPurchaseRestored)
                    onPurchaseFinished(true, true, string.Empty);
            };
        }
    }

    /// <summary>
    /// On other portals, or when no product has this ItemId, nothing is bought and no event is
    /// raised; the first matching product wins.
    /// </summary>
    public void PurchaseItem(string item)
    {
        if (PortalManager.MyPortal == PortalNames.Bazaar || PortalManager.MyPortal == PortalNames.PlayBazaar)
        {

            for (int i = 0; i < ProductsArr.Length; i++)
            {
                if (ProductsArr[i].ItemId == item)
                {
                    print(item);
                    SoomlaStore.BuyMarketItem(ProductsArr[i].BazaarId, item);
                    break;
                }
            }
        }
    }

    private void onPurchaseSuccessful(string item)
    {
        // The state is chosen from _restoring before the flag is recorded, so each purchase
        // arriving mid-restore is reported as Restored.
        onPurchaseFinished(true, _restoring, item);
        if (_restoring)
            _isAnyBazaarPurchaseRestored = true;
    }

    /// <summary>
    /// For example, (true, true, "") gives RestoreSuccessful, (true, true, "gem") gives Restored,
    /// (true, false, "gem") gives Succeed, and any failure gives FailedOrInvalid, because both
    /// failure aliases share that value.
    /// </summary>
    private void onPurchaseFinished(bool success, bool restore, string item)
    {
        if (OnPurchaseFinishedEvent != null)
        {
            PurchaseState purchaseState;
            if (success)
            {
                if (restore)
                {
                    if (string.IsNullOrEmpty(item))
                        purchaseState = PurchaseState.RestoreSuccessful;
                    else
                        purchaseState = PurchaseState.PurchaseSuccessfulNoAlarm;
                }
                else
                {
                    purchaseState = PurchaseState.PurchaseSuccessful;
                }
            }
            else
            {
                purchaseState = !restore ? PurchaseState.PurchaseFailed : PurchaseState.RestoreFailed;
            }
            OnPurchaseFinishedEvent(purchaseState, item);
        }
    }

    private void setActivityView(bool focus)
    {
        if (OnStoreFocus != null)
        {
            OnStoreFocus(focus);
        }
    }

    public void AppleRestoreTransactions()
    {
    }
}
