/*
 * Schedules after only the configured day offset and interval whenever focus is lost.
 */
using UnityEngine;

public class NotificationSimple : INotification
{
    protected override void Check()
    {
        Push(0);
    }
}
