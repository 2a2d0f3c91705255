// Stand-in for the institute's web API server, which can't be had here: every route that the app's
// Services/ApiServices.cs calls, with its query names and the JSON shapes of src/Models, and the
// server pages and mail files that the app opens. It answers from in-memory data seeded from
// seed.json and from what the app sends.
// Start: dotnet run --project stubs/InstituteApi -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace InstituteApi;

public class InstituteServer
{
    readonly WebApplication _app;
    readonly SemaphoreSlim _gate = new(1, 1);

    readonly List<string> _requests = new();

    public InstituteData Data { get; }

    /// <summary>The requests answered so far, as "GET path?query".</summary>
    public IReadOnlyList<string> Requests
    {
        get { lock (_requests) return _requests.ToList(); }
    }

    /// <summary>The base address, ending with "/".</summary>
    public string Url => _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";

    InstituteServer(string[] args)
    {
        Data = InstituteData.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        _app = builder.Build();
        // One request at a time, so the lists are never changed while another request reads them.
        _app.Use(async (context, next) =>
        {
            var request = $"{context.Request.Method} {context.Request.Path.Value.TrimStart('/')}{context.Request.QueryString}";
            Console.WriteLine("api: " + request);
            lock (_requests) _requests.Add(request);
            await _gate.WaitAsync();
            try { await next(); } finally { _gate.Release(); }
        });
        MapRoutes(_app, Data);
    }

    public static Task Main(string[] args) => new InstituteServer(args)._app.RunAsync();

    /// <summary>Starts the server in this process, on a free loopback port unless told otherwise.</summary>
    public static async Task<InstituteServer> StartAsync(string url = "http://127.0.0.1:0")
    {
        var server = new InstituteServer(new[] { "--urls", url });
        await server._app.StartAsync();
        return server;
    }

    public Task StopAsync() => _app.StopAsync();

    /// <summary>Changes the data between two requests.</summary>
    public void Change(Action<InstituteData> change)
    {
        _gate.Wait();
        try { change(Data); } finally { _gate.Release(); }
    }

    static IResult JsonOrNull(object value) =>
        value == null ? Results.Content("null", "application/json") : Results.Json(value);

    static IResult Html(string title, string body) =>
        Results.Content($"<html dir=\"rtl\"><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head>"
            + $"<body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html; charset=utf-8");

    static string Shamsi(DateTime date, bool withTime)
    {
        var pc = new PersianCalendar();
        var text = $"{pc.GetYear(date)}/{pc.GetMonth(date):00}/{pc.GetDayOfMonth(date):00}";
        return withTime ? text + date.ToString(" HH:mm", CultureInfo.InvariantCulture) : text;
    }

    static object MailView(Mail m) => new
    {
        m.MailMessageId, m.CreatedOn, m.FileName, m.SenderName, m.Subject, m.Body, m.Status,
        FileUrl = string.IsNullOrEmpty(m.FileName) ? "" : $"MailFiles/{m.MailMessageId}/{Uri.EscapeDataString(m.FileName)}"
    };

    static void MapRoutes(WebApplication app, InstituteData d)
    {
        ClassInfo ClassOf(int id) => d.Classes.FirstOrDefault(c => c.ClassID == id);
        IEnumerable<ClassInfo> ClassesOf(int studentId) => d.Registrations.Where(r => r.StudentId == studentId)
            .Select(r => ClassOf(r.ClassId)).OrderByDescending(c => c.ClassID);
        bool VersionAccepted(string appVer) =>
            Version.TryParse(appVer, out var v) && v >= Version.Parse(d.MinAppVersion);
        bool Matches(ClassInfo c, int boysGirls, int isOnline, int branchId, int termId, int departmentId, int periodTypeId) =>
            c.IsOpen && c.BoysGirls == (boysGirls == 1) && c.IsOnline == (isOnline == 1)
            && (c.BranchID == branchId || c.IsOnline && d.DisableBranchForOnlineClasses)
            && c.TermID == termId && c.DepartmentID == departmentId
            && (periodTypeId == 0 || c.ClassPeriodTypeID == periodTypeId);

        app.MapGet("api/Public/GetCurrentDateTime", () => DateTime.Now);
        app.MapGet("api/Public/ValidateAppVersion", (byte userType, string appVer) =>
            VersionAccepted(appVer)
                ? Results.Json(new { UserId = 0 })
                : Results.Json(new { UserId = 1, FullName = d.UpdateMessage, PicUrl = d.UpdateLink }));
        app.MapGet("api/Account/GetLoginInfoByVer", (string userName, string password, byte userType, string appVer) =>
        {
            var s = d.Students.FirstOrDefault(s => userType == 1 && s.Username == userName && s.PasswordHash == password);
            return JsonOrNull(s == null ? null : new
            {
                s.UserId, s.Username, s.FullName, UserType = "student", UserTypeNum = userType, s.PicUrl
            });
        });
        app.MapGet("api/Account/GetStExtraInfo", (int studentId) =>
        {
            var s = d.Students.FirstOrDefault(s => s.UserId == studentId);
            return JsonOrNull(s == null ? null : new { s.StudentSex, s.FName, s.LName, s.FatherName, s.Mobile, s.HomePhone });
        });

        app.MapGet("api/Classes/GetStudentClassesAsync", (int studentId) => ClassesOf(studentId));
        app.MapGet("api/Classes/GetStudentClassesAsync2", (int studentId) =>
        {
            // No class at all answers null, as the home page expects.
            var classes = d.Registrations.Where(r => r.StudentId == studentId).OrderByDescending(r => r.ClassId).Select(r => ClassOf(r.ClassId) with
            {
                NewReceivedMails = d.Mails.Count(m => m.StudentId == studentId && m.ClassId == r.ClassId && !m.FromStudent && m.Status == 0),
                NewChatMsgs = d.Chats.Count(c => c.ClassId == r.ClassId && c.ChatId > r.LastReadChatId && c.StudentId != studentId)
            }).ToList();
            return JsonOrNull(classes.Count == 0 ? null : classes);
        });
        app.MapGet("api/Classes/GetStudentRegisteredExams", (int studentId) => d.Exams.Where(e => e.StudentId == studentId));
        app.MapGet("api/Classes/GetClassInfoAsync", (int classId) => JsonOrNull(ClassOf(classId)));
        app.MapGet("api/Classes/GetClassCapacity", (int classId) =>
            ClassOf(classId) is { } c ? Results.Json(new[] { c.Capacity, c.SeatsTaken }) : Results.NotFound());

        app.MapGet("api/Grades/GetGradesAsync", (int studentId, int classId, string type) =>
            d.Grades.Where(g => g.StudentId == studentId && g.ClassId == classId && g.Type == type)
                .Select(g => new { RegisterId = g.ClassId, g.ActionId, g.ActionName, g.MaxScore, g.Score }));

        app.MapGet("api/Register/GetStRegInfoAsync", (int studentId, int classId) =>
            JsonOrNull(d.Registrations.FirstOrDefault(r => r.StudentId == studentId && r.ClassId == classId)));
        app.MapGet("api/Register/GetStudentCanRegInNewClass", (int studentId) =>
        {
            var refusal = d.Students.FirstOrDefault(s => s.UserId == studentId)?.RegisterRefusal;
            return new KeyValue { Key = refusal == null ? 0 : 1, Value = refusal ?? "" };
        });
        app.MapGet("api/Register/GetRegDiscountPercent", () => d.RegDiscountPercent);
        app.MapGet("api/Register/GetDisableBranchForOnlineClasses", () => d.DisableBranchForOnlineClasses);
        app.MapGet("api/Register/GetBranchesSimpleInfo", () =>
            d.Branches.OrderBy(b => b.BranchId).Select(b => new KeyValue { Key = b.BranchId, Value = b.BranchTitle }));
        app.MapGet("api/Register/GetTermsSimpleInfo", () => d.Terms);
        app.MapGet("api/Register/GetDepartmentsSimpleInfo", () => d.Departments);
        app.MapGet("api/Register/GetClassNoSimpleInfoCon", (int boysGirls, int isOnline, int branchId, int termId, int departmentId, int classPeriodTypeId) =>
            d.Classes.Where(c => Matches(c, boysGirls, isOnline, branchId, termId, departmentId, classPeriodTypeId))
                .GroupBy(c => c.ClassNoId).OrderBy(g => g.Key)
                .Select(g => new KeyValue { Key = g.Key, Value = g.First().ClassNo }));
        app.MapGet("api/Register/GetViewClassInfoCon", (int boysGirls, int isOnline, int branchId, int termId, int departmentId, int classPeriodTypeId, int classNoId) =>
        {
            if (classNoId != 0)
                return Results.Json(d.Classes.Where(c => c.ClassNoId == classNoId
                    && Matches(c, boysGirls, isOnline, branchId, termId, departmentId, classPeriodTypeId)));
            // The suggestion: isOnline carries the student's id and branchId their last class; the
            // open classes of the next term in that class's branch, for the student's sex.
            var last = ClassOf(branchId);
            return Results.Json(last == null ? Enumerable.Empty<ClassInfo>() : d.Classes.Where(c => c.IsOpen
                && c.TermID == last.TermID + 1 && c.BranchID == last.BranchID && c.BoysGirls == (boysGirls == 1)));
        });

        app.MapGet("api/News/GetCategoryNews", (int categoryId) =>
            d.News.Where(n => n.CategoryId == categoryId).OrderByDescending(n => n.CreatedOn)
                .Select(n => new { n.NewsId, n.CreatedOn, n.ImageName, n.NewsTitle, CreatedOnSh = Shamsi(n.CreatedOn, false) }));
        app.MapGet("api/Branches/GetBranches", () => d.Branches);
        app.MapPost("api/Discontents/PostDiscontent", (Discontent dsc) =>
        {
            if (!d.AcceptsDiscontents)
                return Results.StatusCode(503);
            d.Discontents.Add(dsc);
            return Results.Ok();
        });

        app.MapGet("api/AppMessages/GetUserAppMessages", (string userType, int userId) =>
            d.Messages.Where(m => m.UserId == userId).OrderByDescending(m => m.AppMessageID).Select(m => new
            {
                m.AppMessageID, m.CreatedOn, m.SenderName, m.MessageTitle, m.MessageText, CreatedOnSh = Shamsi(m.CreatedOn, true)
            }));
        app.MapGet("api/AppMessages/GetUserAppMessagesCount", (string userType, int userId, int latestAppMessageId) =>
            d.Messages.Count(m => m.UserId == userId && m.AppMessageID > latestAppMessageId));

        app.MapGet("api/Chat/GetChatMsgs", (int classId, long latestChatId) =>
            d.Chats.Where(c => c.ClassId == classId && c.ChatId > latestChatId).OrderBy(c => c.ChatId));
        app.MapPost("api/Chat/SetChatMsg", (Chat msg) =>
        {
            var registration = d.Registrations.FirstOrDefault(r => r.StudentId == msg.StudentId && r.ClassId == msg.ClassId);
            if (registration == null || string.IsNullOrWhiteSpace(msg.ChatMsg))
                return Results.BadRequest();
            msg.ChatId = d.Chats.Select(c => c.ChatId).DefaultIfEmpty().Max() + 1;
            d.Chats.Add(msg);
            registration.LastReadChatId = msg.ChatId;
            return Results.Ok();
        });

        app.MapPost("api/MailBox/SendStMail", (MailMessage msg) =>
        {
            var student = d.Students.FirstOrDefault(s => s.UserId == msg.SenderId);
            if (student == null || ClassOf(msg.ClassId) == null || string.IsNullOrEmpty(msg.Subject))
                return Results.BadRequest();
            d.Mails.Add(new Mail
            {
                MailMessageId = d.Mails.Select(m => m.MailMessageId).DefaultIfEmpty().Max() + 1,
                ClassId = msg.ClassId, StudentId = msg.SenderId, FromStudent = true, CreatedOn = DateTime.Now,
                FileName = msg.FileName, DataBytes = msg.DataBytes, SenderName = student.FullName,
                Subject = msg.Subject, Body = msg.Body
            });
            return Results.Ok();
        });
        app.MapGet("api/MailBox/GetStSentMails", (int studentId, int classId) =>
            d.Mails.Where(m => m.FromStudent && m.StudentId == studentId && m.ClassId == classId)
                .OrderByDescending(m => m.CreatedOn).Select(MailView).ToList());
        app.MapGet("api/MailBox/GetStReceivedMails", (int studentId, int classId) =>
        {
            var mails = d.Mails.Where(m => !m.FromStudent && m.StudentId == studentId && m.ClassId == classId)
                .OrderByDescending(m => m.CreatedOn).ToList();
            var list = mails.Select(MailView).ToList();
            // Listed mails count as read.
            mails.ForEach(m => m.Status = 1);
            return list;
        });
        app.MapDelete("api/MailBox/DeleteStMailMassage", (int massageId) =>
            d.Mails.RemoveAll(m => m.MailMessageId == massageId) > 0 ? Results.Ok() : Results.NotFound());
        app.MapGet("MailFiles/{id:int}/{name}", (int id) =>
            d.Mails.FirstOrDefault(m => m.MailMessageId == id && m.DataBytes != null) is { } m
                ? Results.File(m.DataBytes, "application/octet-stream", m.FileName) : Results.NotFound());

        app.MapGet("api/ClassWorks/GetClassSessionToValidate", (int classId) =>
            JsonOrNull(d.Sessions.Where(s => s.ClassId == classId).OrderByDescending(s => s.SessionDate).FirstOrDefault()));
        app.MapGet("api/ClassWorks/ValidateClassSession", (int sessionId, int studentId) =>
        {
            var session = d.Sessions.FirstOrDefault(s => s.ClassSessionId == sessionId);
            if (session == null || session.ValidatedById != 0
                || !d.Registrations.Any(r => r.StudentId == studentId && r.ClassId == session.ClassId))
                return false;
            session.ValidatedById = studentId;
            session.ValidatedByType = 1;
            return true;
        });

        app.MapGet("Page/m/About", () => Html(d.Institute, string.Concat(d.Branches.Select(b =>
            $"<h2>{WebUtility.HtmlEncode(b.BranchTitle)}</h2><p>{WebUtility.HtmlEncode(b.BranchAddress)}</p>"))));
        app.MapGet("Page/m/Chart", () => Html("چارت آموزشی", string.Concat(d.Departments.Select(dep =>
            $"<h2>{WebUtility.HtmlEncode(dep.Value)}</h2><ol>" + string.Concat(d.Classes.Where(c => c.DepartmentID == dep.Key)
                .GroupBy(c => c.ClassNoId).OrderBy(g => g.Key).Select(g => $"<li>{WebUtility.HtmlEncode(g.First().ClassNo)}</li>")) + "</ol>"))));
        app.MapGet("News/m/{id:guid}", (Guid id) =>
            d.News.FirstOrDefault(n => n.NewsId == id) is { } n
                ? Html(n.NewsTitle, $"<p>{Shamsi(n.CreatedOn, false)}</p><p>{WebUtility.HtmlEncode(n.NewsText)}</p>")
                : Results.NotFound());
    }
}
