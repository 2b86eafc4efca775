/*
 * Schedules a reminder Video.DeltaTime seconds plus the configured days ahead without checking
 * readiness; a tap shows the video on the result screen.
 */
using UnityEngine;
using Rewards;

public class NotificationNewVideoDays : INotification
{
    protected override void Check()
    {
        Push((int)Video.DeltaTime.TotalSeconds);
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowVideoOnResultScreen();
    }
}
