/*
 * Schedules a reminder Video.DeltaTime seconds ahead only while the video reward is not ready; a
 * tap shows the video on the result screen.
 */
using Rewards;

public class NotificationNewVideo : INotification
{
    protected override void Check()
    {
        if (!Video.IsRewardReady)
        {
            Push((int)Video.DeltaTime.TotalSeconds);
        }
    }

    protected override void OnNotificationClicked_Impl()
    {
        GamePlaySession.ShowVideoOnResultScreen();
    }
}
