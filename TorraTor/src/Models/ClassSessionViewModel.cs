/*
 * Describes one numbered session of a class, its date, and who validated it.
 */
using System;

namespace TorraTor.Models
{
    public class ClassSessionViewModel
    {
        public int ClassSessionId { get; set; }
        public int ClassId { get; set; }
        public DateTime SessionDate { get; set; }
        /// <summary>
        /// Read-only; each read converts SessionDate through PublicTools.MiladiToShamsiTime.
        /// </summary>
        public string SessionDateSh
        { get { return PublicTools.MiladiToShamsiTime(SessionDate); } }
        public byte SessionNo { get; set; }
        public int ValidatedById { get; set; }
        public byte ValidatedByType { get; set; }
    }
}
