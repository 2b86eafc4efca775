/*
 * Maps each configured car to its store product, turns the buyable ones into Soomla lifetime goods
 * for store setup, and starts and completes car purchases. Purchase keeps the caller's callback in
 * a static field and asks InAppStore to buy the product. When InAppStore raises its purchase
 * event, the handler unlocks the matching car in the player profile and passes the outcome to the
 * stored callback exactly once. Static lookups go through the singleton instance, so they need a
 * CarStore in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class CarStore : SingletonMonoBehaviour<CarStore> {



	#region members
	/// <summary>
	/// Pairs of car and product; lookups by car name or product id return the first match.
	/// </summary>
	[SerializeField]
	private  List<CarInApp> carInApps;

	#endregion

	#region utils

	/// <summary>
	/// Cars whose canBuyInStore is false get no store product; each kept entry becomes a
	/// market-bought lifetime good whose item id is the product id.
	/// </summary>
	public VirtualGood[] GetVirtualGoods(){
		List<VirtualGood> goods = new List<VirtualGood>();
		for (int i = 0; i < carInApps.Count; i++) {
			CarInApp info = carInApps [i];
			if(!info.car.canBuyInStore) continue;
			InAppItem inapp = info.inAppInfo;
			LifetimeVG goodNoAd = new LifetimeVG (inapp.productName, inapp.description, inapp.productMarketId, new PurchaseWithMarket(inapp.productMarketId,0.0));
			goods.Add (goodNoAd);
		}
		return goods.ToArray ();
	}

	#endregion
	/// <summary>
	/// Holds one pending caller callback; a second Purchase before a result arrives replaces the
	/// first.
	/// </summary>
	static Action<bool> callbackCached;

	protected override void OnEnable() {
		base.OnEnable ();
		InAppStore.OnPurchaseEvent += onPurchaseResult;
	}
	protected override void OnDisable() {
		base.OnDisable ();
		InAppStore.OnPurchaseEvent -= onPurchaseResult;
	}

	/// <summary>
	/// Runs for every purchase event, including events for other stores' products; for those the
	/// lookup fails, isSuccess stays false, and any pending car callback gets false and is cleared.
	/// </summary>
	void onPurchaseResult(string pductId, InAppStore.PurchaseResult result) {
		bool isSuccess = false;
		if (result == InAppStore.PurchaseResult.Successfull) {
			isSuccess = ApplyPurchase (pductId);
		}
		if (callbackCached != null) {
			callbackCached (isSuccess);
			callbackCached = null;
		}
	}

	bool ApplyPurchase(string pductId) {
		CarInApp offer = FindInAppById (pductId);
		if (offer == null) {
			Debug.Log ("not found offer for " + pductId);
			return false;
		}
	

		PlayerProfile.instance.UnlockCar (offer.car.name, true);
		return true;
	}


	/// <summary>
	/// Returns the market's formatted price string, or an empty string when the car has no product
	/// entry.
	/// </summary>
	public static string GetCarPrice(PlayerCar car) {
		CarInApp carInApp = FindInAppByCar(car);
		if(carInApp == null) {
			Debug.LogError ("not found car " + car.name);
			return string.Empty;
		}
		return InAppStore.GetPriceByItem (carInApp.inAppInfo.productMarketId);;
	}

	public static void Purchase(string carName, Action<bool> callback) {
		// With no network the dialog is shown and the callback gets false at once, without
		// contacting the store.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			NoInternetConnectionDialog.instance.Show ();
			if (callback != null) {
				callback.Invoke (false);
			}
			return;
		}
		CarInApp carInApp = FindInAppByCarName(carName);
		if(carInApp == null) {
			Debug.LogError ("not found car " + carName);
			if (callback != null) {
				callback (false);
			}
			return;
		}

		Debug.LogWarning("CarStore try to purchase " + carName);

		callbackCached = callback;
		currentCarID =  carInApp.inAppInfo.productMarketId;
		InAppStore.PurchaseVirtualGood (carInApp.inAppInfo.productMarketId, string.Empty);

	}
	static string currentCarID;

	static CarInApp FindInAppByCarName(string carName) {
		return instance._FindInAppByCarName (carName);
	}


	static CarInApp FindInAppByCar(PlayerCar car){
		return instance.carInApps.Find (a => a.car.name == car.name);
	}
	static CarInApp FindInAppById(string id){
		return instance.carInApps.Find (a => a.inAppInfo.productMarketId == id);
	}

	public CarInApp _FindInAppByCarName(string carName) {
		return carInApps.Find (a => a.car.name == carName);
	}
	/// <summary>
	/// Keeps at most one entry per car name; an existing entry only has its product replaced.
	/// </summary>
	public void AddInAppIfNotExist(PlayerCar playerCar, InAppItem inApp) {
		CarInApp req = carInApps.Find (a => a.car.name == playerCar.name);
		if (req == null) {
			carInApps.Add (new CarInApp () {
				car = playerCar,
				inAppInfo = inApp,
			});
		} else {
			req.inAppInfo = inApp;
		}

	}

	[Serializable]
	public class CarInApp {
		public PlayerCar car;
		public InAppItem inAppInfo;
	}


}
