using System;

namespace TorraTor.Models
{
    /// <summary>
    /// Score is decimal while MaxScore is Int16, so scores may be fractional.
    /// </summary>
    public class GradesViewModel
    {
        public int RegisterId { get; set; }
        public Int16 ActionId { get; set; }
        public string ActionName { get; set; }
        public Int16 MaxScore { get; set; }
        public Decimal Score { get; set; }
    }
}
