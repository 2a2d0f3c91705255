/*
 * Holds an exam registration's title and validity window, plus both bounds converted for display.
 */
using System;

namespace TorraTor.Models
{
    public class StExamInfoViewModel
    {
        public Guid ExamRegisterId { get; set; }
        public string ExamTitle { get; set; }
        public DateTime ValidFromDate { get; set; }
        public DateTime ValidUntilDate { get; set; }
        /// <summary>
        /// Both Sh properties have no setter and convert their date through
        /// PublicTools.MiladiToShamsiTime on each read.
        /// </summary>
        public string ShValidFromDate { get {return(PublicTools.MiladiToShamsiTime(ValidFromDate));  } }
        public string ShValidUntilDate { get { return (PublicTools.MiladiToShamsiTime(ValidUntilDate)); } }

    }
}
