/*
 * Describes a branch by title, address, decimal latitude and longitude, and phone entries.
 */
using System.Collections.Generic;

namespace TorraTor.Models
{
    public class BranchesViewModel
    {
        public string BranchTitle { get; set; }
        public string BranchAddress { get; set; }
        public decimal LocationLatitude { get; set; }
        public decimal LocationLongitude { get; set; }
        /// <summary>
        /// Stays null unless assigned, because no default list is created.
        /// </summary>
        public List<BranchPhonesViewModel> BranchPhones { get; set; }
    }
}
