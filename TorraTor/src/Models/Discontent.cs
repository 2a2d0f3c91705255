/*
 * Holds a submitted complaint with the sender's names, phone, email, text, a status byte and
 * timestamps.
 */
using System;

namespace TorraTor.Models
{
    public class Discontent
    {
        public int DiscontentId { get; set; }

        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Nullable, like ModifiedOn, so a record never modified can leave both unset.
        /// </summary>
        public short? ModifiedBy { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string FName { get; set; }

        public string LName { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string DiscontentText { get; set; }

        public byte Status { get; set; }
    }
}
