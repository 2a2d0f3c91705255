/*
 * Data holder for one class record, mostly plain auto-properties that raise no change
 * notification. Only the two unread counters, NewReceivedMails and NewChatMsgs, notify listeners.
 * Each of them also announces StrAllNewItems, because that read-only string is computed from both
 * and has no setter of its own to raise the event.
 */
using System.ComponentModel;

namespace TorraTor.Models
{
    public class ClassInfoViewModel : INotifyPropertyChanged
    {
        public int ClassID { get; set; }
        public string ClassCode { get; set; }
        public byte TermID { get; set; }
        public string TermNo { get; set; }
        public short TeacherID { get; set; }
        public string TeacherName { get; set; }
        public byte ClassTypeID { get; set; }
        public string ClassType { get; set; }
        public byte DepartmentID { get; set; }
        public byte ClassPeriodTypeID { get; set; }
        public string ClassPeriodType { get; set; }
        public string ClassNo { get; set; }
        public bool BoysGirls { get; set; }
        public int Cost { get; set; }
        public int FirstCost { get; set; }
        public string DiscountDesc { get; set; }
        public string StartDate { get; set; }
        public string ClassDaysTimes { get; set; }
        public byte BranchID { get; set; }
        public string BranchTitle { get; set; }
        public bool IsOnline { get; set; }
        public string ClassUrl { get; set; }
        public bool IsFinished { get; set; }
        private byte _NewReceivedMails;
        public byte NewReceivedMails
        {
            get
            {
                return _NewReceivedMails;
            }
            set
            {
                // The value is stored before the events fire, so a handler reading StrAllNewItems
                // gets the new total; the events fire even when the value is unchanged.
                _NewReceivedMails = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NewReceivedMails)));
                // Without this second event, a binding to StrAllNewItems would keep showing the
                // old total after either counter changes.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StrAllNewItems)));
            }
        }
        private byte _NewChatMsgs;
        public byte NewChatMsgs
        {
            get
            {
                return _NewChatMsgs;
            }
            set
            {
                _NewChatMsgs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NewChatMsgs)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StrAllNewItems)));
            }
        }
        public string StrAllNewItems
        {
            // The two bytes are added as int, so the sum cannot wrap (at most 510). The format
            // "###" has no zero placeholder, so a total of 0 gives an empty string: 0+0 gives "",
            // 3+4 gives "7".
            get { return (NewReceivedMails + NewChatMsgs).ToString("###"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
