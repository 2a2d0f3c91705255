using System;

namespace TorraTor.Codes
{
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Title of notification.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Message of notification.
        /// </summary>
        public string Message { get; set; }
    }
}
