// Stand-in for the LocalNotification plugin (no OS notification centre here): scheduled notifications are kept in a list that can be read back and cancelled.
using System;
using System.Collections.Generic;

namespace LocalNotification
{
    public static class LocalNotificationManager
    {
        public class Notification
        {
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            public DateTime FireTime { get; internal set; }
        }

        static readonly List<Notification> scheduled = new List<Notification>();

        public static IList<Notification> Notifications
        {
            get { return scheduled.AsReadOnly(); }
        }

        // Schedules a notification delaySeconds from now.
        public static void SetNotification(string title, int delaySeconds, string message)
        {
            scheduled.Add(new Notification
            {
                Title = title,
                Message = message,
                FireTime = DateTime.Now.AddSeconds(delaySeconds),
            });
        }

        public static void CancelAllNotification()
        {
            scheduled.Clear();
        }
    }
}
