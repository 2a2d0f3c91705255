/*
 * Holds a news item's GUID, title, image name, creation time and a preformatted date.
 */
using System;

namespace TorraTor.Models
{
    public class SimpleEvvomexNew
    {
        public Guid NewsId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ImageName { get; set; }
        public string NewsTitle { get; set; }
        public string CreatedOnSh { get; set; }
    }
}
