/*
 * Schedules a reminder Gift.DeltaTime seconds ahead only while the free gift is not ready; a tap
 * opens the free gift.
 */
using UnityEngine;
using Rewards;

public class NotificationFreeGift : INotification
{
    protected override void Check()
    {
        if (!Gift.IsRewardReady)
        {
            Push((int)Rewards.Gift.DeltaTime.TotalSeconds);
        }
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowFreeGift();
    }
}
