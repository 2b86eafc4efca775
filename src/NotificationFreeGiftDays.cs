/*
 * Schedules a reminder Gift.DeltaTime seconds plus the configured days ahead without checking
 * readiness; a tap opens the free gift.
 */
using UnityEngine;
using Rewards;

public class NotificationFreeGiftDays : INotification
{
    protected override void Check()
    {
        Push((int)Gift.DeltaTime.TotalSeconds);
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowFreeGift();
    }
}
