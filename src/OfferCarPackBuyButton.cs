/*
 * Drives the buy button for one car-pack in-app item. It shows the price and the discount from
 * OfferCarPackStore, and it switches to the completed state once the pack is bought or adds no new
 * cars. A click raises OnStartPurchace, starts the purchase and remembers the pack's first new
 * car. When the store reports success, onPurchase selects that car, then raises OnPurchased and
 * repaints the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferCarPackBuyButton : MonoBehaviour
{
    [SerializeField]
    InAppCarPack inApp;

    [SerializeField]
    UIButton buyBtn;

    [SerializeField]
    UILabel priceLbl;

    [SerializeField]
    GameObject completeGO;

    [SerializeField]
    GameObject buttonGO;

    [SerializeField]
    FormatLabel discountLabel;

    bool _inited;

    public event Action OnStartPurchace;
    public event Action<bool> OnPurchased;

    string needSelectCar;

    void Awake()
    {
        buyBtn.onClick.Add(new EventDelegate(onBuyClick));
    }

    void Start()
    {
        _inited = true;
        Repaint();
    }

    /// <summary>
    /// OnEnable runs before Start on the first enable, so the _inited flag lets Start do the first
    /// repaint and later enables refresh the view.
    /// </summary>
    void OnEnable()
    {
        if (_inited)
            Repaint();
    }

    void Repaint()
    {
        priceLbl.text = OfferCarPackStore.GetPrice(inApp);
        SetComplete(OfferCarPackStore.IsPurchased(inApp) || OfferCarPackStore.GetNewCarNames(inApp).Count == 0);

        if (discountLabel)
            discountLabel.SetText(OfferCarPackStore.GetDiscountPercent(inApp));
    }

    void onBuyClick()
    {
        if (OnStartPurchace != null)
            OnStartPurchace();

        OfferCarPackStore.Purchase(inApp, onPurchase);

        List<string> names = OfferCarPackStore.GetNewCarNames(inApp);
        needSelectCar = names.Count > 0 ? names[0] : null;
    }

    void onPurchase(bool success)
    {
        // The remembered car is cleared after it is selected, so a later purchase result cannot
        // select it a second time.
        if (success && !string.IsNullOrEmpty(needSelectCar))
        {
            SingletonMonoBehaviour<PlayerProfile>.instance.SelectCar(needSelectCar);
            needSelectCar = null;
        }

        if (OnPurchased != null)
            OnPurchased(success);

        Repaint();
    }

    public void SetComplete(bool complete)
    {
        if (completeGO)
            completeGO.SetActive(complete);

        buttonGO.SetActive(!complete);

        // Disabling the button's collider stops it from taking clicks while the pack is complete.
        buyBtn.GetComponent<Collider>().enabled = !complete;
    }
}
