/*
 * Offer screen that shows a loading overlay while any buy button is purchasing, and closes itself
 * by popping the screen stack when a purchase succeeds. The overlay is cleared on enable and on
 * either outcome.
 */
using UnityEngine;

public class OfferCarPackScreen : IScreen
{
    [SerializeField] private OfferCarPackBuyButton[] buttonsBuy;
    [SerializeField] private GameObject loading;

    void Awake()
    {
        for (int i = 0; i < buttonsBuy.Length; i++)
        {
            buttonsBuy[i].OnPurchased += OnPurchased;
            buttonsBuy[i].OnStartPurchace += OnStartPurchace;
        }
    }


    private void OnEnable()
    {
        loading.SetActive(false);
    }

    private void OnStartPurchace()
    {
        loading.SetActive(true);
    }

    private void OnPurchased(bool success)
    {
        loading.SetActive(false);
        if (success)
        {
            ScreenController.instance.PopScreen();
        }
    }
}
