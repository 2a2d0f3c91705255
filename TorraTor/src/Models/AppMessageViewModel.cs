/*
 * Holds one app message with its sender, title, text and creation time.
 */
using System;

namespace TorraTor.Models
{
    public class AppMessageViewModel
    {
        public int AppMessageID { get; set; }
        public DateTime CreatedOn { get; set; }
        public string SenderName { get; set; }
        public string MessageTitle { get; set; }
        public string MessageText { get; set; }
        /// <summary>
        /// Set separately from CreatedOn; nothing here derives one from the other.
        /// </summary>
        public string CreatedOnSh { get; set; }
    }
}
