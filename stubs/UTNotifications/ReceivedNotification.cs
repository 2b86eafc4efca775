// Stand-in for UTNotifications' ReceivedNotification: the notification the user tapped.
namespace UTNotifications
{
    public class ReceivedNotification
    {
        public readonly int id;

        public ReceivedNotification(int id) {
            this.id = id;
        }
    }
}
