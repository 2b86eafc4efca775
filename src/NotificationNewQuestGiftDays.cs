/*
 * Schedules a reminder after only the configured day offset when the quest gift is enabled; a tap
 * opens the quest gift.
 */
using UnityEngine;

public class NotificationNewQuestGiftDays : INotification
{
    protected override void Check()
    {
        if (SingletonMonoBehaviour<PlayerQuestGift>.instance.isEnableGift)
        {
            Push(0);
        }
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowQuestGift();
    }
}
