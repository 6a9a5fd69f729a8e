// Stands in for the UTNotifications plugin (local notifications): nothing is shown; the manager
// keeps the notifications that are scheduled and drops those that are cancelled.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        static readonly Manager instance = new Manager();
        readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        public static Manager Instance { get { return instance; } }

        /// <summary>The notifications scheduled and not cancelled, in the order they were scheduled.</summary>
        public IList<ScheduledNotification> Scheduled { get { return scheduled.AsReadOnly(); } }

        /// <summary>Sets up notifications; a tapped notification only opens the app when the argument is false.</summary>
        public bool Initialize(bool willHandleReceivedNotifications)
        {
            return true;
        }

        /// <summary>Schedules a notification; one with the same id replaces the earlier one.</summary>
        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, string notificationProfile)
        {
            CancelNotification(id);
            scheduled.Add(new ScheduledNotification(triggerDateTime, text, id, notificationProfile));
        }

        public void CancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.Id == id);
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
        }
    }

    public class ScheduledNotification
    {
        internal ScheduledNotification(DateTime triggerDateTime, string text, int id, string profile)
        {
            TriggerDateTime = triggerDateTime;
            Text = text;
            Id = id;
            Profile = profile;
        }

        public DateTime TriggerDateTime { get; private set; }

        public string Text { get; private set; }

        public int Id { get; private set; }

        /// <summary>The sound and look the notification uses.</summary>
        public string Profile { get; private set; }
    }
}
