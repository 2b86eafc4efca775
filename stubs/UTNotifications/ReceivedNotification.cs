// Stand-in for UTNotifications' ReceivedNotification: the notification the user tapped.
namespace UTNotifications
{
    public class ReceivedNotification
    {
        public readonly string title;
        public readonly string text;
        public readonly int id;

        public ReceivedNotification(string title, string text, int id) {
            this.title = title;
            this.text = text;
            this.id = id;
        }
    }
}
