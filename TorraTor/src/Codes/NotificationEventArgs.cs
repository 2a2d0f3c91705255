using System;

namespace TorraTor.Codes
{
    /// <summary>
    /// Both properties are plain settable strings and neither is checked for null.
    /// </summary>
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
