/*
 * Holds a student's sex as a bool, first, last and father names, and two phones.
 */
namespace TorraTor.Models
{
    public class StudentExtraInfoViewModel
        {
        public bool StudentSex { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string FatherName { get; set; }

        public string Mobile { get; set; }

        public string HomePhone { get; set; }
    }
}
