/*
 * Collects the virtual goods from the car, donut-offer and car-pack stores in Awake and
 * initializes InAppStore with them and the store version. All three references must be set, and
 * their product lists filled, before this object wakes.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

public class InAppStoreInitializer : MonoBehaviour
{

    [HideInInspector]
    public int storeVersion;


    [SerializeField]
    CarStore carStore;


    [SerializeField]
    OfferDonutStore offerDonutsStore;

    [SerializeField]
    OfferCarPackStore offerCarPackStore;
    // Use this for initialization
    void Awake()
    {

		List<VirtualGood> goods = new List<VirtualGood>();
        goods.AddRange(carStore.GetVirtualGoods());
        goods.AddRange (offerDonutsStore.GetVirtualGoods());
		goods.AddRange (offerCarPackStore.GetVirtualGoods());

       

        InAppStore.Init(goods.ToArray(), storeVersion ); 




}
}
