/*
 * Holds one chat message in a class, with student and teacher IDs, sender, send time and display
 * colors.
 */
using System;

namespace TorraTor.Models
{
    public class Chat
    {
        public long ChatId { get; set; }
        public int ClassId { get; set; }
        public int StudentId { get; set; }
        public short TeacherId { get; set; }
        public string SenderName { get; set; }
        public DateTime SendDate { get; set; }
        /// <summary>
        /// Has no setter; each read converts SendDate through PublicTools.MiladiToShamsiTime.
        /// </summary>
        public string SendDateSh { get { return PublicTools.MiladiToShamsiTime(SendDate); } }
        public string ChatMsg { get; set; }
        public string TextColor { get; set; }
        public string BorderColor { get; set; }
        public string BackgroundColor { get; set; }

    }
}
