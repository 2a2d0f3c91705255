using System;

namespace TorraTor.Models
{
    /// <summary>
    /// CreatedOnSh is a plain settable string and is not computed from CreatedOn.
    /// </summary>
    public class SimpleEvvomexNew
    {
        public Guid NewsId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ImageName { get; set; }
        public string NewsTitle { get; set; }
        public string CreatedOnSh { get; set; }
    }
}
