/*
 * Donut offer screen that shows a loading overlay during purchases and updates a countdown from
 * the offer timer every frame. A successful purchase pops this screen, stops the offer and opens
 * the slot machine screen if the player still has a locked car. A failed purchase only hides the
 * overlay.
 */
using UnityEngine;

public class OfferDonutsScreen : IScreen
{
    [SerializeField] private FormatLabel timeLabel;
    [SerializeField] private OfferDonutsBuyButton[] buttonsBuy;
    [SerializeField] private GameObject loading;

    void Awake()
    {
        for(int i = 0; i < buttonsBuy.Length; i++)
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

            OfferDonuts.instance.StopOffer();

            if (PlayerProfile.instance.ExistLockedCar)
            {
                ScreenController.instance.SelectScreen<SlotMachineScreen>(true);
            }
        }
    }

    void LateUpdate()
    {
        if (!OfferDonuts.instance.isAvailable)
        {
        }

        timeLabel.SetText(OfferDonuts.instance.OfferTimerToString());
    }
}
