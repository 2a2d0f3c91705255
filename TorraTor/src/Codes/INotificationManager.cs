using System;

namespace TorraTor.Codes
{
    /// <summary>
    /// Allows to receive the local system notifications to be shown.
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Occurs when a new notification arrives.
        /// </summary>
        event EventHandler NotificationReceived;

        /// <summary>
        /// Initialize a notification to receive events.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Schedules a local system notification.
        /// </summary>
        /// <param name="title">Title of notification</param>
        /// <param name="message">Body of notification</param>
        /// <returns>Id of the notification request</returns>
        int ScheduleNotification(string title, string message);

        /// <summary>
        /// Receives a notification with specified data.
        /// </summary>
        /// <param name="title">Title of notification</param>
        /// <param name="message">Body of notification</param>
        void ReceiveNotification(string title, string message);
    }
}
