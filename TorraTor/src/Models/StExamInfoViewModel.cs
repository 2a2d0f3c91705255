using System;

namespace TorraTor.Models
{
    /// <summary>
    /// Both Sh strings are read-only and recomputed from the DateTime values on each read.
    /// </summary>
    public class StExamInfoViewModel
    {
        public Guid ExamRegisterId { get; set; }
        public string ExamTitle { get; set; }
        public DateTime ValidFromDate { get; set; }
        public DateTime ValidUntilDate { get; set; }
        public string ShValidFromDate { get {return(PublicTools.MiladiToShamsiTime(ValidFromDate));  } }
        public string ShValidUntilDate { get { return (PublicTools.MiladiToShamsiTime(ValidUntilDate)); } }

    }
}
