/*
 * Wraps the Soomla store. It registers the game's virtual goods, starts purchases and restores,
 * and turns Soomla callbacks into one static OnPurchaseEvent carrying a product id and a
 * PurchaseResult. Init must run first: it fills the id-to-item dictionary used by purchase and
 * price lookups, and it sets storeAssets, which together with the inited flag gates Purchase. Only
 * the instance's Awake subscribes to the market purchase events, so a component must exist in the
 * scene for results to reach listeners. State and lookups are static and shared by every store
 * class that listens.
 */
using Soomla;
using Soomla.Store;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppStore : MonoBehaviour {
	#region Type declarations
	/// <summary>
	/// Listeners receive the product id and the outcome; the id is empty for unexpected store
	/// errors.
	/// </summary>
	public delegate void OnPurchase (string pductId, PurchaseResult result);
	public static event OnPurchase OnPurchaseEvent;

    public enum PurchaseResult
    {
        None = 0,
        Successfull,
        Canceled,
        VerificationError,
        NetworkError,
        Last,
    }
    #endregion
    #region Properties
    public static IStoreAssets storeAssets { get; private set; }
	#endregion
	private static bool inited = false;
	/// <summary>
	/// Maps item id to purchasable item; Init overwrites same-id entries, so the last good with a
	/// duplicated id wins.
	/// </summary>
	static Dictionary<string, PurchasableVirtualItem> inapps = new Dictionary<string, PurchasableVirtualItem>();

	#region Unity methods 

	public static bool isInited {
		get { return inited && storeAssets != null; }
	}

    public static bool isCallForRestorePurchaseByUser { get; private set; }

    void Awake() {
        // The object survives scene loads only if Awake runs before Init has set storeAssets.
        if (storeAssets == null)
            DontDestroyOnLoad(gameObject);

        // Unsubscribing first keeps these three static handlers registered once, even if Awake
        // runs again.
        StoreEvents.OnMarketPurchase              -= OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled     -= OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError        -= OnUnexpectedStoreError;
        StoreEvents.OnMarketPurchase              += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled     += OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError        += OnUnexpectedStoreError;
        StoreEvents.OnRestoreTransactionsStarted  += OnRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;

        StoreEvents.OnMarketPurchaseDeferred += OnMarketPurchaseDeferred;

    }

    private void OnMarketPurchaseDeferred(PurchasableVirtualItem pvi, string message)
    {
        Debug.LogWarning("InAppStore OnMarketPurchaseDeferred " + message);
    }

    private void OnRestoreTransactionsStarted()
    {
        Debug.LogWarning("InAppStore OnRestoreTransactionsStarted ");
    }

    private void OnRestoreTransactionsFinished(bool result)
    {
        Debug.LogWarning("InAppStore OnRestoreTransactionsFinished " + result);
    }
    #endregion

    #region Event handlers
    static void OnUnexpectedStoreError(int result)
    {
        Debug.LogWarning("InAppStore OnUnexpectedStoreError " + result);
        // The error carries no product id, so listeners get an empty id together with
        // NetworkError.
        NotifyResult(string.Empty, PurchaseResult.NetworkError);
    }

    static void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
    {
        Debug.LogWarning("InAppStore OnMarketPurchaseCancelled " + item.ItemId);
        NotifyResult(item.ItemId, PurchaseResult.Canceled);


    }
    static void OnItemPurchased(PurchasableVirtualItem item, string info)
    {
        Debug.LogWarning("InAppStore OnItemPurchased " + item.ItemId );
        NotifyResult(item.ItemId, PurchaseResult.Successfull);
    }



    /// <summary>
    /// A completed market purchase is reported as Successfull under the item id; info and payload
    /// are ignored.
    /// </summary>
    static void OnMarketPurchase(PurchasableVirtualItem item, string info, Dictionary<string, string> payload)
    {
        Debug.LogWarning("InAppStore On market ItemPurchased " + item.ItemId);
        NotifyResult(item.ItemId, PurchaseResult.Successfull);
    }


    #endregion
    static void NotifyResult(string id, PurchaseResult result) {
        if (OnPurchaseEvent != null) {
            OnPurchaseEvent (id, result);
        }
    }

    /// <summary>
    /// Registers the goods for lookup and wraps them as assets with no currencies or categories. It
    /// then hooks the statistics handlers for encryption and validation timing, and initializes
    /// Soomla with the device id. The version is only passed through to GetVersion.
    /// </summary>
    public static void Init(VirtualGood[] goods, int version) {

        foreach (VirtualGood good in goods) {
            inapps[good.ItemId] = good;
        }

        storeAssets = new StoreAssetsImpl(new VirtualCurrencyPack[0], goods, version);

		SoomlaStore.OnPurchaseEncrypted   -= OnPurchaseEncrypted;
		SoomlaStore.OnPurchaseValidated   -= OnPurchaseValidated;
		SoomlaStore.OnPurchaseValidateFailed-= OnPurchaseValidateFailed;
		SoomlaStore.OnPurchaseEncrypted   += OnPurchaseEncrypted;
		SoomlaStore.OnPurchaseValidated   += OnPurchaseValidated;
		SoomlaStore.OnPurchaseValidateFailed+= OnPurchaseValidateFailed;
        SoomlaStore.Initialize(storeAssets, JCSystemInfo.SystemInfo.DeviceId);
		// Set only after Initialize returns, so an exception there leaves Purchase refusing every
		// request.
		inited = true;
	}

	static void OnPurchaseValidateFailed()
	{
		StatisticsManager.LogEvent (StatisticsAction.ValidateOnServerNotConfirm, StatisticsCategory.Payment, string.Empty, 0);


	}
	static void OnPurchaseEncrypted(long timing)
	{
		
		StatisticsManager.LogTiming (StatisticsTimingCategory.Payment, StatisticsTimingName.Encrypt, timing, Application.platform.ToString ());
	}
	static void OnPurchaseValidated(long timing)
	{
		StatisticsManager.LogTiming (StatisticsTimingCategory.Payment, StatisticsTimingName.ValidateOnServer, timing, Application.platform.ToString ());

	}

	/// <summary>
	/// Returns false for ids that Init never registered; true only means a buy was started, not
	/// that it succeeded.
	/// </summary>
	public static bool PurchaseVirtualGood(string id, string payload) {
		PurchasableVirtualItem req;
		if (!inapps.TryGetValue (id, out req)) {
			Debug.LogError ("No such product " + id);
			return false;
		}

		return Purchase (req, payload);
	}

	public class StoreAssetsImpl : IStoreAssets {
		private readonly int _version;
		public StoreAssetsImpl(VirtualCurrencyPack[] currencyPacks, VirtualGood[] goods, int vesrion) {
			_version = vesrion;
			this.currencyPacks = currencyPacks;
			this.goods = goods;
		}

		public int GetVersion() {
			return _version;
		}

		VirtualGood[] goods;
		VirtualCurrencyPack[] currencyPacks;
		public VirtualGood[] GetGoods() {
			return goods;
		}
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return currencyPacks;
		}
		public VirtualCurrency[] GetCurrencies() {
			return new VirtualCurrency[0];
		}
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[0];
		}
	}

	public static bool Purchase(PurchasableVirtualItem item, string payload) {
		if (!isInited) {
			Debug.LogError("InAppStore is not inited! return");
			return false;
		}


		// Buy starts the market flow; the outcome arrives later through the store events and then
		// OnPurchaseEvent.
		item.Buy (payload);
		return true;
	}

	public static void RestorePurchases(){
        Debug.LogWarning("InAppStore RestorePurchases");
        // Marks the restore as user-requested for code that reads isCallForRestorePurchaseByUser.
        isCallForRestorePurchaseByUser = true;
        SoomlaStore.RestoreTransactions();
	}
    static PurchaseWithMarket GetPWM(string id)
    {
        // Any exception from the lookup or the cast is logged and null is returned; an unknown id
        // makes pvi.PurchaseType throw and end up in the catch.
        try {
            PurchasableVirtualItem pvi = StoreInfo.GetItemByItemId (id) as PurchasableVirtualItem;
            return pvi.PurchaseType as PurchaseWithMarket;
        } catch (Exception e) {
            Debug.LogException (e);
        }
        return null;
    }


    static MarketItem GetMarketByItem(PurchasableVirtualItem item)
    {
        if (item == null)
        {
            Debug.LogError ("Item == null");
            return null;
        }
        return GetMarketByItem (item.ID);
    }

    static MarketItem GetMarketByItem(string id)
    {
        var pwm = GetPWM(id);

        if (pwm == null)
            return null;
        return pwm.MarketItem;
    }

    /// <summary>
    /// Returns null when the item has no market data; the string overload returns empty only for
    /// unregistered ids.
    /// </summary>
    public static string GetPriceByItem(PurchasableVirtualItem item)
    {
        MarketItem mi = GetMarketByItem(item);
        if (mi == null)
        {
            return null;
        }
        string price = mi.MarketPriceAndCurrency;

        return price;
    }

	/// <summary>
	/// Converts micros to units: 1990000 micros gives 1.99. Both unknown ids and items without
	/// market data give 0.
	/// </summary>
	public static float GetPrice(string id) {
		float price = 0;
		PurchasableVirtualItem pvi;
		if (inapps.TryGetValue(id, out pvi))
		{
            MarketItem mi = GetMarketByItem(pvi);
            if (mi == null)
            {
                return 0;
            }
            price = mi.MarketPriceMicros / 1000000.0f;

			return price;
		}
		Debug.LogError ("No such product " + id);
		return 0;
	}
	public static string GetPriceByItem(string id)
    {
        PurchasableVirtualItem pvi;
        if (inapps.TryGetValue(id, out pvi))
        {
            return GetPriceByItem(pvi);
        }
		Debug.LogError ("No such product " + id);

        return string.Empty;
    }
}
