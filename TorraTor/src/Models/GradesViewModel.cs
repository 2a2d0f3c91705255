/*
 * Holds one scored action for a registration, with its name and maximum score.
 */
using System;

namespace TorraTor.Models
{
    public class GradesViewModel
    {
        public int RegisterId { get; set; }
        public Int16 ActionId { get; set; }
        public string ActionName { get; set; }
        public Int16 MaxScore { get; set; }
        public Decimal Score { get; set; }
    }
}
