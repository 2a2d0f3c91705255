/*
 * Holds a received mail for display, with sender, subject, body, status, dates and an optional
 * file.
 */
using System;

namespace TorraTor.Models
{
    public class MailMessageViewModel
    {
        public int MailMessageId { get; set; }

        public DateTime CreatedOn { get; set; }
        public string CreatedOnSh { get; set; }
        public string FileUrl { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// True only when FileName is neither null nor empty; FileUrl is not checked.
        /// </summary>
        public bool HasFile { get { return !string.IsNullOrEmpty(FileName); } }
        public string SenderName { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// True only when Body is neither null nor empty.
        /// </summary>
        public bool HasBody { get { return !string.IsNullOrEmpty(Body); } }
        public byte Status { get; set; }
    }
}
