// Stand-in for UTNotifications' Manager: device stand-in. It keeps the scheduled local
// notifications in Scheduled; the host's Tap stands for the user tapping a delivered notification.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        private static readonly Manager s_Instance = new Manager();

        public static Manager Instance { get { return s_Instance; } }

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public event Action<ReceivedNotification> OnNotificationClicked;

        private Manager() { }

        public bool Initialize(bool requestPermissions) { return true; }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, string notificationsProfileName = null) {
            Schedule(new ScheduledNotification(id, title, text, triggerInSeconds, 0));
        }

        public void ScheduleNotificationRepeating(int triggerInSeconds, int intervalSeconds, string title, string text, int id, string notificationsProfileName = null) {
            Schedule(new ScheduledNotification(id, title, text, triggerInSeconds, intervalSeconds));
        }

        public void CancelNotification(int id) { Scheduled.RemoveAll(n => n.id == id); }

        /// <summary>
        /// The badge number is dropped, whereas UTNotifications shows it on the app icon.
        /// </summary>
        public void SetBadge(int badgeNumber) { }

        public bool Tap(int id) {
            var n = Scheduled.Find(a => a.id == id);
            if (n == null) return false;
            if (n.intervalSeconds <= 0) Scheduled.Remove(n);
            if (OnNotificationClicked != null) OnNotificationClicked(new ReceivedNotification(n.id));
            return true;
        }

        private void Schedule(ScheduledNotification n) {
            CancelNotification(n.id);
            Scheduled.Add(n);
        }
    }
}
