/*
 * Holds an outgoing mail with subject, body, sender, class and receiver IDs, and an attachment.
 */
namespace TorraTor.Models
{
    public class MailMessage
    {
        /// <summary>
        /// Attachment content; FileName names it.
        /// </summary>
        public byte[] DataBytes { get; set; }

        public string FileName { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public int SenderId { get; set; }

        public int ClassId { get; set; }

        public int ReceiverId { get; set; }
    }
}
