using System;
using System.Collections.Generic;
using TorraTor.Codes;

namespace TorraTorHost
{
    /// <summary>
    /// The Android head's local notifications: each scheduled notification is kept and printed;
    /// ReceiveNotification is what the phone does when the user taps one.
    /// </summary>
    public class NotificationManager : INotificationManager
    {
        readonly List<NotificationEventArgs> _scheduled = new List<NotificationEventArgs>();

        public event EventHandler NotificationReceived;

        public IReadOnlyList<NotificationEventArgs> Scheduled => _scheduled;

        /// <summary>
        /// Nothing to set up: there is no notification channel without the phone.
        /// </summary>
        public void Initialize()
        {
        }

        public int ScheduleNotification(string title, string message)
        {
            _scheduled.Add(new NotificationEventArgs { Title = title, Message = message });
            Console.WriteLine($"notification {_scheduled.Count}: {title}: {message}");
            return _scheduled.Count;
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }
    }
}
