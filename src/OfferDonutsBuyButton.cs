/*
 * Drives the buy button for one donut in-app item. Each enable shows the store price and the donut
 * count. A click raises OnStartPurchace, starts OfferDonutStore.Purchase and passes the store's
 * result on through OnPurchased.
 */
using System;
using UnityEngine;

public class OfferDonutsBuyButton : MonoBehaviour
{
    [SerializeField]
    InAppDonut inApp;

    [SerializeField]
    UIButton buyBtn;

    [SerializeField]
    UILabel priceLbl;

    [SerializeField]
    FormatLabel countLbl;

    public event Action OnStartPurchace;
    public event Action<bool> OnPurchased;

    void Awake()
    {
        buyBtn.onClick.Add(new EventDelegate(onBuyClick));
    }

    void OnEnable()
    {
        Repaint();
    }

    void Repaint()
    {
        priceLbl.text = OfferDonutStore.GetPrice(inApp);
        countLbl.SetText(inApp.donuts);
    }

    void onBuyClick()
    {
        if (OnStartPurchace != null)
            OnStartPurchace();

        OfferDonutStore.Purchase(inApp, onPurchase);
    }

    void onPurchase(bool success)
    {
        if (OnPurchased != null)
            OnPurchased(success);
    }
}
