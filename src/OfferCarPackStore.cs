/*
 * Sells car bundles by exposing each configured pack as a Soomla lifetime good and starting pack
 * purchases. When InAppStore reports a successful purchase of a pack id, it unlocks every car in
 * the pack and appends the pack id to a stored, semicolon-terminated list. Like the single-car
 * store, it keeps one static pending callback that the next purchase event answers and clears. The
 * stored list drives IsPurchased, and the pack and single-car prices drive the displayed discount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;


public class OfferCarPackStore : MonoBehaviour
{
    [SerializeField]
    List<InAppCarPack> carPackInApps;

    /// <summary>
    /// Reads and writes one string of ids such as "packA;packB;"; a missing value reads as empty.
    /// </summary>
    private static string storedPacks{
        get{ 
            var str = CachedKeyValueStorage.GetString ("offer_car_pack_list");
            return string.IsNullOrEmpty (str) ? string.Empty : str;
        }
        set{
            CachedKeyValueStorage.SetString ("offer_car_pack_list", value);
        }
    }

    public VirtualGood[] GetVirtualGoods()
    {
        VirtualGood[] goods = new VirtualGood[carPackInApps.Count];

        for (int i = 0; i < carPackInApps.Count; i++)
        {
            InAppCarPack inapp = carPackInApps[i];

            LifetimeVG goodNoAd = new LifetimeVG (inapp.productName, inapp.description, inapp.productMarketId, new PurchaseWithMarket (inapp.productMarketId, 0.0));
            goods [i] = goodNoAd;
        }
        return goods;
    }

    protected void OnEnable()
    {
        InAppStore.OnPurchaseEvent += onPurchaseResult;
    }
    protected void OnDisable()
    {
        InAppStore.OnPurchaseEvent -= onPurchaseResult;
    }

    /// <summary>
    /// Any purchase event answers the pending callback, so a result for another store's product
    /// reports false here.
    /// </summary>
    void onPurchaseResult(string pductId, InAppStore.PurchaseResult result)
    {
        bool isSuccess = false;
        if (result == InAppStore.PurchaseResult.Successfull)
        {
            isSuccess = ApplyPurchase(pductId);
        }
        if (callbackCached != null)
        {
            callbackCached(isSuccess);
            callbackCached = null;
        }
    }

    static Action<bool> callbackCached;

    bool ApplyPurchase(string pductId)
    {
        InAppCarPack offer = FindOfferById (pductId);
        if (offer == null) {
            Debug.Log ("not found offer for " + pductId);
            return false;
        }
       

        // Unlocks each car by the asset name of the listed car product, passing the same true flag
        // that the single-car store uses.
        foreach (var car in offer.cars) {
            var carId = car.name;
            PlayerProfile.instance.UnlockCar (carId, true);
        }
        SavePackInProfile (offer);
        return true;
    }

    public InAppCarPack FindOfferById(string id)
    {
        return carPackInApps.Find(a => a.productMarketId == id);
    }

    public static void Purchase(InAppCarPack offer, Action<bool> callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionDialog.instance.Show ();
            if (callback != null) {
                callback.Invoke (false);
            }
            return;
        }
        callbackCached = callback;
        InAppStore.PurchaseVirtualGood(offer.productMarketId, string.Empty);

    }

    public static string GetPrice(InAppCarPack inapp)
    {
        return InAppStore.GetPriceByItem (inapp.productMarketId);
    }

    public static bool IsPurchased(InAppCarPack inapp)
    {
        // True when the pack id occurs anywhere in the stored string.
        return storedPacks.Contains (inapp.productMarketId);
    }
    /// <summary>
    /// Lists only cars that exist in the car library and are still locked, which are the cars the
    /// pack would newly unlock.
    /// </summary>
    public static List<string> GetNewCarNames(InAppCarPack inapp)
    {
        List<string> newCars = new List<string> ();
        foreach (var car in inapp.cars) {
            string carName = car.name;
            bool isInGarage = PlayerCarLibrary.instance.Cars.Exists (a => a.name == carName);
            if (isInGarage && PlayerProfile.instance.IsCarLocked (carName)) {
                newCars.Add (carName);
            }
        }
        return newCars;
    }

    /// <summary>
    /// Compares the pack price with the summed single-car prices. Cars at 2.00 and 3.00 with a pack
    /// at 4.00 give 1 - 4/5 = 0.2, which returns 20. Unknown prices count as 0, and an all-zero sum
    /// returns 0. Truncation turns 19.9 into 19, and a pack dearer than the sum gives a negative
    /// result.
    /// </summary>
    public static int GetDiscountPercent(InAppCarPack inapp)
    {
        float disPrecent = 0;

        float foolPrice = 0;
        for (int i = 0; i < inapp.cars.Length; i++) {
            string carProductId = inapp.cars [i].productMarketId;
            foolPrice += InAppStore.GetPrice (carProductId);

        }
        if (foolPrice == 0) {
            return  0;
        }

        disPrecent =  1 - InAppStore.GetPrice (inapp.productMarketId) / foolPrice; 
        return (int)(disPrecent * 100);
    }
   

    void SavePackInProfile(InAppCarPack pack)
    {
        // Skips ids already in the list, so repeated purchases or restores keep a single entry.
        if (IsPurchased(pack)) {
            Debug.Log ("OfferCarPackStore. already saved pack " + pack.productMarketId);
            return;
        } 
        storedPacks = storedPacks + pack.productMarketId + ";";



    }


}
