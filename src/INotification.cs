/*
 * Schedules local reminders through the UTNotifications manager and sends a tapped reminder back
 * to the component that scheduled it. Each instance joins a shared static list in Awake and leaves
 * it in OnDestroy. The first access to utManager initializes the manager and subscribes the static
 * click handler. When the app loses focus, a subclass's Check may call Push, which cancels the
 * entry under the same Id before it schedules a new one. Regaining focus cancels the reminder and
 * clears the badge.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UTNotifications;

public class INotification : MonoBehaviour
{
    [Localized]
    [SerializeField]
    string title;
    [SerializeField,TextArea(minLines:3, maxLines:10), Localized]
    string text;

    [SerializeField]
    float daysBeforeNotification;

    [SerializeField]
    float daysIntervalRepeat;

    [SerializeField]
    string notificationsProfileName;

    /// <summary>
    /// Static registry of every instance woken and not yet destroyed, so a clicked id is matched
    /// against the live reminders only.
    /// </summary>
    static readonly List<INotification> allnotifications = new List<INotification>();

    /// <summary>
    /// The hash of the GameObject name is the Id, so Push, Cancel and click matching all use one
    /// number for each object.
    /// </summary>
    protected int Id { get { return name.GetHashCode(); } }
    /// <summary>
    /// An empty title falls back to the application's product name; any other title goes through
    /// LocaleContainer.Process.
    /// </summary>
    protected string Title { get { return string.IsNullOrEmpty(title) ? Application.productName : LocaleContainer.Process(title); } }
    protected string Text { get { return LocaleContainer.Process(text); } }
    protected string NotificationsProfileName { get { return string.IsNullOrEmpty(notificationsProfileName) ? null : notificationsProfileName; } }

    static Manager _manager;
    public static Manager utManager
    {
        get
        {
            if(_manager == null)
            {
                _manager = Manager.Instance;
                _manager.OnNotificationClicked += OnNotificationClicked;
                _manager.Initialize(requestPermissions: true);

                Debug.Log("UTNotifications initialize!");
            }

            return _manager;
        }
    }


    static void OnNotificationClicked(ReceivedNotification notification) 
    {
        Debug.Log("UTNotifications OnNotificationClicked " + notification.id);
        // The first listed instance whose Id matches handles the click; with no match the click is
        // ignored.
        var n = allnotifications.Find(a => a.Id == notification.id);
        if (n != null)
            n.OnNotificationClicked_Impl();
    }

    void Awake()
    {
        allnotifications.Add(this);
    }

    void OnDestroy()
    {
        allnotifications.Remove(this);
    }

    protected virtual void OnNotificationClicked_Impl()
    {
    }

    protected void Cancel()
    {
        utManager.CancelNotification(Id);
        Debug.Log("UTNotifications CancelNotification " + Id);
    }

    protected virtual void Push(int triggerInSeconds, int intervalSeconds = 0)
    {
        // The configured day offsets are added to the caller's seconds, e.g. Push(3600) with
        // daysBeforeNotification 0.5 gives 3600 + 43200 = 46800.
        triggerInSeconds += (int)TimeSpan.FromDays(daysBeforeNotification).TotalSeconds;
        intervalSeconds += (int)TimeSpan.FromDays(daysIntervalRepeat).TotalSeconds;
        
        // on some devices this notification is getting duplicated, manually cancel before setting this up
        Cancel();

        // A summed interval of zero or less schedules a single reminder; any positive sum
        // schedules a repeating one.
        if (intervalSeconds <= 0)
        {
            utManager.ScheduleNotification(triggerInSeconds, Title, Text, Id, notificationsProfileName:NotificationsProfileName);
            Debug.Log(string.Format("UTNotifications ScheduleNotification({0}, {1}, {2}, {3}, {4}, {5}) ", triggerInSeconds, Title, Text, Id, null, NotificationsProfileName));
        }
        else
        {
            utManager.ScheduleNotificationRepeating(triggerInSeconds, intervalSeconds, Title, Text, Id, notificationsProfileName: NotificationsProfileName);
            Debug.Log(string.Format("UTNotifications ScheduleNotificationRepeating({0}, {1}, {2}, {3}, {4}, {5}, {6}) ", triggerInSeconds, intervalSeconds, Title, Text, Id, null, NotificationsProfileName));
        }
    }

    protected virtual void Check()
    {
    }

    protected void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Cancel();
            utManager.SetBadge(0);
        }
        else
        {
            Check();
        }
    }
}
