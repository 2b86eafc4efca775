// Part of the UTNotifications stand-in: a notification the device holds, as scheduled by the game.
namespace UTNotifications
{
    public class ScheduledNotification
    {
        public readonly int id;
        public readonly string title;
        public readonly string text;
        public readonly int triggerInSeconds;
        public readonly int intervalSeconds;

        public ScheduledNotification(int id, string title, string text, int triggerInSeconds, int intervalSeconds) {
            this.id = id;
            this.title = title;
            this.text = text;
            this.triggerInSeconds = triggerInSeconds;
            this.intervalSeconds = intervalSeconds;
        }
    }
}
