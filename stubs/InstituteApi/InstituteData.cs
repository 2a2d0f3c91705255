// Stand-in for the institute's server (see Program.cs): the data that it answers from, in the JSON
// shapes of the app's src/Models, seeded from seed.json.
using System.Text.Json;

namespace InstituteApi;

public class InstituteData
{
    public string Institute { get; set; }
    public string MinAppVersion { get; set; }
    public string UpdateMessage { get; set; }
    public string UpdateLink { get; set; }
    public double RegDiscountPercent { get; set; }
    public bool DisableBranchForOnlineClasses { get; set; }
    public bool AcceptsDiscontents { get; set; }
    public List<Student> Students { get; set; }
    public List<ClassInfo> Classes { get; set; }
    public List<Registration> Registrations { get; set; }
    public List<Grade> Grades { get; set; }
    public List<Exam> Exams { get; set; }
    public List<Chat> Chats { get; set; }
    public List<Mail> Mails { get; set; }
    public List<AppMessage> Messages { get; set; }
    public List<News> News { get; set; }
    public List<Branch> Branches { get; set; }
    public List<KeyValue> Terms { get; set; }
    public List<KeyValue> Departments { get; set; }
    public List<ClassSession> Sessions { get; set; }
    public List<Discontent> Discontents { get; set; } = new();

    public static InstituteData Load(string path) =>
        JsonSerializer.Deserialize<InstituteData>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
}

public class Student
{
    public int UserId { get; set; }
    public string Username { get; set; }
    public string PasswordHash { get; set; }
    public string FullName { get; set; }
    public string PicUrl { get; set; }
    public bool StudentSex { get; set; }
    public string FName { get; set; }
    public string LName { get; set; }
    public string FatherName { get; set; }
    public string Mobile { get; set; }
    public string HomePhone { get; set; }
    /// <summary>Why the student may not register in a new class; null when they may.</summary>
    public string RegisterRefusal { get; set; }
}

public record ClassInfo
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
    public int ClassNoId { get; set; }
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
    /// <summary>Open for registration.</summary>
    public bool IsOpen { get; set; }
    public int Capacity { get; set; }
    public int SeatsTaken { get; set; }
    public int NewReceivedMails { get; set; }
    public int NewChatMsgs { get; set; }
}

public class Registration
{
    public int StudentId { get; set; }
    public int ClassId { get; set; }
    public string RegDate { get; set; }
    public int Discount { get; set; }
    public int SumPaid { get; set; }
    public string MustPayDate { get; set; }
    public string PrintNote { get; set; }
    /// <summary>The newest chat message of the class that the student has seen.</summary>
    public long LastReadChatId { get; set; }
}

public class Grade
{
    public int StudentId { get; set; }
    public int ClassId { get; set; }
    /// <summary>Main or Sundry.</summary>
    public string Type { get; set; }
    public short ActionId { get; set; }
    public string ActionName { get; set; }
    public short MaxScore { get; set; }
    public decimal Score { get; set; }
}

public class Exam
{
    public int StudentId { get; set; }
    public Guid ExamRegisterId { get; set; }
    public string ExamTitle { get; set; }
    public DateTime ValidFromDate { get; set; }
    public DateTime ValidUntilDate { get; set; }
}

public class Chat
{
    public long ChatId { get; set; }
    public int ClassId { get; set; }
    public int StudentId { get; set; }
    public short TeacherId { get; set; }
    public string SenderName { get; set; }
    public DateTime SendDate { get; set; }
    public string ChatMsg { get; set; }
}

public class Mail
{
    public int MailMessageId { get; set; }
    public int ClassId { get; set; }
    public int StudentId { get; set; }
    /// <summary>Sent by the student to the teacher; else received from the teacher.</summary>
    public bool FromStudent { get; set; }
    public DateTime CreatedOn { get; set; }
    public string FileName { get; set; }
    public byte[] DataBytes { get; set; }
    public string SenderName { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public byte Status { get; set; }
}

public class AppMessage
{
    public int AppMessageID { get; set; }
    public int UserId { get; set; }
    public DateTime CreatedOn { get; set; }
    public string SenderName { get; set; }
    public string MessageTitle { get; set; }
    public string MessageText { get; set; }
}

public class News
{
    public Guid NewsId { get; set; }
    public int CategoryId { get; set; }
    public DateTime CreatedOn { get; set; }
    public string ImageName { get; set; }
    public string NewsTitle { get; set; }
    public string NewsText { get; set; }
}

public class Branch
{
    public int BranchId { get; set; }
    public string BranchTitle { get; set; }
    public string BranchAddress { get; set; }
    public decimal LocationLatitude { get; set; }
    public decimal LocationLongitude { get; set; }
    public List<BranchPhone> BranchPhones { get; set; }
}

public class BranchPhone
{
    public byte PhoneType { get; set; }
    public string PhoneTitle { get; set; }
    public string PhoneText { get; set; }
    public string PhoneCallNumber { get; set; }
}

public class KeyValue
{
    public int Key { get; set; }
    public string Value { get; set; }
}

public class ClassSession
{
    public int ClassSessionId { get; set; }
    public int ClassId { get; set; }
    public DateTime SessionDate { get; set; }
    public byte SessionNo { get; set; }
    public int ValidatedById { get; set; }
    public byte ValidatedByType { get; set; }
}

public class Discontent
{
    public string FName { get; set; }
    public string LName { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string DiscontentText { get; set; }
}

public class MailMessage
{
    public byte[] DataBytes { get; set; }
    public string FileName { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    public int SenderId { get; set; }
    public int ClassId { get; set; }
}
