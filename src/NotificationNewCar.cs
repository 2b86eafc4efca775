/*
 * Schedules a reminder after only the configured day offset when there are enough donuts and a
 * locked car exists; a tap opens the slot machine.
 */
using UnityEngine;

public class NotificationNewCar : INotification
{
    protected override void Check()
    {
        if (PlayerPrize.isEnoughDonuts && SingletonMonoBehaviour<PlayerProfile>.instance.ExistLockedCar)
        {
            Push(0);
        }
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowSlotMachine();
    }
}
