/*
 * Plain data holder for one phone entry: byte type, title, text, dialable number.
 */
namespace TorraTor.Models
{
    public class BranchPhonesViewModel
    {
        public byte PhoneType { get; set; }
        public string PhoneTitle { get; set; }
        public string PhoneText { get; set; }
        public string PhoneCallNumber { get; set; }

    }
}
