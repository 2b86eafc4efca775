/*
 * Schedules a reminder Quest.DeltaTime seconds ahead while the quest reward is not ready.
 */
using UnityEngine;
using Rewards;

public class NotificationNewQuest : INotification
{
    protected override void Check()
    {
        if (!Quest.IsRewardReady)
        {
            Push((int)Quest.DeltaTime.TotalSeconds);
        }
    }
}
