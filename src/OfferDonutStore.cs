/*
 * Sells single-use donut offers, each exposed as a Soomla single-use good. A successful purchase
 * adds the offer's donut count to the player profile and logs an analytics event and a Facebook
 * app event. Unlike the car stores, this class subscribes to InAppStore's purchase event only
 * inside Purchase, and its handler unsubscribes once an event names one of its offers. Lookups go
 * through the singleton instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using CodeStage.AntiCheat.ObscuredTypes;

public class OfferDonutStore : SingletonMonoBehaviour<OfferDonutStore>
{

    [SerializeField]
    List<InAppDonut> donutOffers;

    public VirtualGood[] GetVirtualGoods()
    {
        VirtualGood[] goods = new VirtualGood[donutOffers.Count];

        for (int i = 0; i < donutOffers.Count; i++)
        {
            InAppDonut inapp = donutOffers[i];

            SingleUseVG goodNoAd = new SingleUseVG(inapp.productName, inapp.description, inapp.productMarketId, new PurchaseWithMarket (inapp.productMarketId,0.0));
            goods [i] = goodNoAd;
        }

        return goods;

    }

    /// <summary>
    /// Events for other products leave the subscription in place. Every event still answers and
    /// clears the pending callback, passing false unless it was a successful donut purchase.
    /// </summary>
    static void onPurchaseResult(string pductId, InAppStore.PurchaseResult result)
    {
        InAppDonut offer = FindOfferById (pductId);
        if (offer != null) {
            InAppStore.OnPurchaseEvent -= onPurchaseResult;
        }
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

    static bool ApplyPurchase(string pductId)
    {
        InAppDonut offer = FindOfferById (pductId);
        if (offer == null) {
            Debug.Log ("not found offer for " + pductId);
            return false;
        }
        // The cast reads the obscured count as a plain int before crediting it.
        PlayerProfile.instance.ChangeDonuts ((int)offer.donuts, true);

        StatisticsManager.LogEvent (StatisticsAction.BuyDonutsOffer, StatisticsCategory.Payment, offer.donuts.ToString(),0 );
        SocialFacebook.AppEvent ("BuyDonutsOffer_" + offer.donuts);
        return true;
    }

	public static InAppDonut FindOfferById(string id)
    {
        return instance.donutOffers.Find(a => a.productMarketId == id);
    }

    public static void Purchase(InAppDonut offer, Action<bool> callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NoInternetConnectionDialog.instance.Show ();
            if (callback != null) {
                callback.Invoke (false);
            }
            return;
        }
        // Removing before adding keeps a single subscription when Purchase is called repeatedly.
        InAppStore.OnPurchaseEvent -= onPurchaseResult;
        InAppStore.OnPurchaseEvent += onPurchaseResult;
        callbackCached = callback;
        InAppStore.PurchaseVirtualGood(offer.productMarketId, string.Empty);

    }

    public static string GetPrice(InAppDonut inapp)
    {
        return InAppStore.GetPriceByItem (inapp.productMarketId);
    }
}
