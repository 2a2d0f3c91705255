/*
 * Wraps the HTTP endpoints of a remote API as static async methods that the app's pages call for
 * login, classes, grades, registration, news, chat and mail. Every request goes through the shared
 * App._webClient using a relative path, so that client must already have a base address. Most
 * student-specific calls read App._CurrentUser.UserId, which means a successful login has to set
 * the current user before they are used. Each method turns a non-success status into a fallback
 * value (null, zero, false or an error pair) instead of throwing. Network failures and JSON
 * deserialization errors are not caught and reach the caller.
 */
using System;
using TorraTor.Models;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorraTor.Services
{
    /// <summary>
    /// Stateless holder of static request methods; instances carry no data, and the shared client
    /// and current user live on App.
    /// </summary>
    public class ApiServices
    {
        public ApiServices()
        {
        }
        /// <summary>
        /// Returns null on any non-success status. Because of ConfigureAwait(false), the code after
        /// the first await may run off the caller's synchronization context.
        /// </summary>
        public static async Task<DateTime?> GetServerCurrentDateTime()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Public/GetCurrentDateTime").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                DateTime dt = await response.Content.ReadAsAsync<DateTime>();
                return dt;
            }
            return null;
        }

        /// <summary>
        /// On failure it returns a hand-built pair with key 1 and a fixed message rather than null,
        /// so callers can always read key and value. Key 1 is the failure marker here; what the
        /// server's own keys mean is decided by the server.
        /// </summary>
        public static async Task<SimpleKeyValue> GetStudentCanRegInNewClass(int StudentId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetStudentCanRegInNewClass?StudentId=" + StudentId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                SimpleKeyValue item = await response.Content.ReadAsAsync<SimpleKeyValue>();
                return item;
            }
            return new SimpleKeyValue() { key = 1, value = "خطا در ارتباط با سرور" };//unsuccess
        }

        /// <summary>
        /// The password is passed through PublicTools.HsFunction before it goes into the query, and
        /// each value is escaped. A null argument becomes an empty string, so a null user name is
        /// sent as "UserName=" rather than causing an error. UserType is fixed at 1 in the query.
        /// </summary>
        public static async Task<UserDataViewModel> LoginByVerAsync(string userName, string password, string AppVer)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Account/GetLoginInfoByVer?UserName=" + Uri.EscapeDataString(userName ?? string.Empty) + "&Password=" + Uri.EscapeDataString(PublicTools.HsFunction(password) ?? string.Empty) + "&UserType=1&AppVer=" + Uri.EscapeDataString(AppVer ?? string.Empty)).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                UserDataViewModel usr = await response.Content.ReadAsAsync<UserDataViewModel>();
                if (usr != null)
                {
                    // Rewrites app-relative picture paths into absolute URLs, for example
                    // "~/img/a.jpg" becomes App._BaseApiUrl + "EvvomexFtpRoot/img/a.jpg". A null
                    // PicUrl stays null because of the ?. operator.
                    usr.PicUrl = usr.PicUrl?.Replace("~/", App._BaseApiUrl + "EvvomexFtpRoot/");
                    // Overwrites the returned Password with the caller's original argument, not
                    // the HsFunction result that was sent, so later code holding this object sees
                    // the value the user typed.
                    usr.Password = password;
                }
                return usr;
            }
            return null;
        }
        /// <summary>
        /// UserType is a byte and is appended as its decimal value. The response is read into the
        /// same UserDataViewModel type that login returns, and null comes back on failure.
        /// </summary>
        public static async Task<UserDataViewModel> ValidateAppVersionAsync(byte UserType, string AppVer)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Public/ValidateAppVersion?UserType=" + UserType + "&AppVer=" + Uri.EscapeDataString(AppVer ?? string.Empty)).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                UserDataViewModel usr = await response.Content.ReadAsAsync<UserDataViewModel>();
                return usr;
            }
            return null;
        }
        //-------------------------------------------------------Web Services

        public static async Task<StudentExtraInfoViewModel> GetStudentExtraInfo()
        {
            // Reads App._CurrentUser.UserId before the request is sent, so if no user is logged in
            // this throws NullReferenceException instead of returning null.
            HttpResponseMessage response = await App._webClient.GetAsync("api/Account/GetStExtraInfo?StudentId=" + App._CurrentUser.UserId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                StudentExtraInfoViewModel std = await response.Content.ReadAsAsync<StudentExtraInfoViewModel>();
                return std;
            }
            return null;
        }
        /// <summary>
        /// Pulls the class list for the logged-in student. A null result means a failed status, not
        /// an empty list; an empty list comes only from the server.
        /// </summary>
        public static async Task<List<ListView_ClassInfo>> StudentClassesAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Classes/GetStudentClassesAsync"
                + "?StudentId=" + App._CurrentUser.UserId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<ListView_ClassInfo> classes = await response.Content.ReadAsAsync<List<ListView_ClassInfo>>();
                return classes;
            }
            return null;
        }
        /// <summary>
        /// Same student id query as StudentClassesAsync but against a second endpoint, deserialized
        /// straight into an ObservableCollection of ClassInfoViewModel.
        /// </summary>
        public static async Task<ObservableCollection<ClassInfoViewModel>> StudentClassesAsync2()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Classes/GetStudentClassesAsync2" + "?StudentId=" + App._CurrentUser.UserId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                ObservableCollection<ClassInfoViewModel> lst = await response.Content.ReadAsAsync<ObservableCollection<ClassInfoViewModel>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Registered exams for the current user. Null on failure, so callers should check for it
        /// before enumerating.
        /// </summary>
        public static async Task<List<StExamInfoViewModel>> StudentRegisteredExams()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Classes/GetStudentRegisteredExams"
                + "?StudentId=" + App._CurrentUser.UserId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<StExamInfoViewModel> lst = await response.Content.ReadAsAsync<List<StExamInfoViewModel>>();
                return lst;
            }
            return null;
        }

        /// <summary>
        /// Single class lookup by id. It does not depend on the current user, so it works before
        /// login as long as the client is configured.
        /// </summary>
        public static async Task<ListView_ClassInfo> GetClassInfoAsync(int ClassId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Classes/GetClassInfoAsync"
                + "?ClassId=" + ClassId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                ListView_ClassInfo classInfo = await response.Content.ReadAsAsync<ListView_ClassInfo>();
                return classInfo;
            }
            return null;
        }
        /// <summary>
        /// Shares its endpoint with SundryGradesAsync; the two differ only in the Type value,
        /// "Main" here. Both add the current user's id and the given class id to the query.
        /// </summary>
        public static async Task<List<GradesViewModel>> MainGradesAsync(int ClassId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Grades/GetGradesAsync"
                + "?StudentId=" + App._CurrentUser.UserId
                + "&ClassId=" + ClassId
                + "&Type=" + "Main"
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<GradesViewModel> gr = await response.Content.ReadAsAsync<List<GradesViewModel>>();
                return gr;
            }
            return null;
        }
        /// <summary>
        /// Same request as MainGradesAsync with Type set to "Sundry".
        /// </summary>
        public static async Task<List<GradesViewModel>> SundryGradesAsync(int ClassId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Grades/GetGradesAsync"
                + "?StudentId=" + App._CurrentUser.UserId
                + "&ClassId=" + ClassId
                + "&Type=" + "Sundry"
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<GradesViewModel> gr = await response.Content.ReadAsAsync<List<GradesViewModel>>();
                return gr;
            }
            return null;
        }

        /// <summary>
        /// Registration details for the current user in one class. Null on failure.
        /// </summary>
        public static async Task<RegisterInfoViewModel> StRegisterInfo(int ClassId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetStRegInfoAsync"
                + "?StudentId=" + App._CurrentUser.UserId
                + "&ClassId=" + ClassId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                RegisterInfoViewModel registerInfo = await response.Content.ReadAsAsync<RegisterInfoViewModel>();
                return registerInfo;
            }
            return null;
        }
        /// <summary>
        /// Returns 0.0 on a failed status, which callers cannot tell apart from a real zero
        /// percent.
        /// </summary>
        public static async Task<double> RegDiscountPercent()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetRegDiscountPercent").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                double val = await response.Content.ReadAsAsync<double>();
                return val;
            }
            return 0.0;
        }
        public static async Task<bool> DisableBranchForOnlineClasses()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetDisableBranchForOnlineClasses").ConfigureAwait(false);
            // The && short-circuits, so the body is only read when the status is a success. A
            // failed call therefore yields false, the same as a server answer of false.
            return (response.IsSuccessStatusCode && await response.Content.ReadAsAsync<bool>());
        }
        /// <summary>
        /// News items for one category id. Null on failure.
        /// </summary>
        public static async Task<List<SimpleEvvomexNew>> GetCategoryNews(int CategoryId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/News/GetCategoryNews"
                + "?CategoryId=" + CategoryId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<SimpleEvvomexNew> list = await response.Content.ReadAsAsync<List<SimpleEvvomexNew>>();
                return list;
            }
            return null;
        }

        /// <summary>
        /// Full branch list from the Branches controller. Null on failure.
        /// </summary>
        public static async Task<List<BranchesViewModel>> GetBranchesInfoAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Branches/GetBranches").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<BranchesViewModel> brh = await response.Content.ReadAsAsync<List<BranchesViewModel>>();
                return brh;
            }
            return null;
        }
        /// <summary>
        /// PostAsJsonAsync serializes dsc as the JSON request body. Only the status code decides
        /// the result, and the response body is never read.
        /// </summary>
        public static async Task<bool> PostDiscontent(Discontent dsc)
        {
            HttpResponseMessage response = await App._webClient.PostAsJsonAsync("api/Discontents/PostDiscontent", dsc).ConfigureAwait(false);
            if (response.IsSuccessStatusCode) { return true; }
            else { return false; }
        }
        /// <summary>
        /// The user type is fixed to "student" in the query and the id comes from the current user.
        /// Null on failure.
        /// </summary>
        public static async Task<List<AppMessageViewModel>> GetAppMessagesAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/AppMessages/GetUserAppMessages?UserType=student"
                + "&UserId=" + App._CurrentUser.UserId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<AppMessageViewModel> lst = await response.Content.ReadAsAsync<List<AppMessageViewModel>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Sends the caller's latestMessageId as latestAppMessageId next to the current user's id.
        /// A failed status returns 0, the same value as a successful zero count.
        /// </summary>
        public static async Task<int> GetAppMessagesCountAsync(int latestMessageId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/AppMessages/GetUserAppMessagesCount?UserType=student"
                + "&UserId=" + App._CurrentUser.UserId
                + "&latestAppMessageId=" + latestMessageId
                ).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                int count = await response.Content.ReadAsAsync<int>();
                return count;
            }
            return 0;
        }

        /// <summary>
        /// This and the next two methods are identical apart from the path. Each returns key/value
        /// pairs from the Register controller, or null on failure.
        /// </summary>
        public static async Task<List<SimpleKeyValue>> GetBranchesSimpleInfoAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetBranchesSimpleInfo").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<SimpleKeyValue> lst = await response.Content.ReadAsAsync<List<SimpleKeyValue>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Term pairs from the Register controller; null on failure.
        /// </summary>
        public static async Task<List<SimpleKeyValue>> GetTermsSimpleInfoAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetTermsSimpleInfo").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<SimpleKeyValue> lst = await response.Content.ReadAsAsync<List<SimpleKeyValue>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Department pairs from the Register controller; null on failure.
        /// </summary>
        public static async Task<List<SimpleKeyValue>> GetDepartmentsSimpleInfoAsync()
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetDepartmentsSimpleInfo").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<SimpleKeyValue> lst = await response.Content.ReadAsAsync<List<SimpleKeyValue>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Builds a fixed four-entry list locally with keys 0 to 3 and makes no network call. A new
        /// list is created on every call, so a caller can change it without affecting later calls.
        /// </summary>
        public static List<SimpleKeyValue> GetPeriodTypesSimpleInfo()
        {
            return new List<SimpleKeyValue>() { new SimpleKeyValue() { key = 0, value = "همه" },
                new SimpleKeyValue() { key = 1, value = "فشرده نیمه 1" },
                new SimpleKeyValue() { key = 2, value = "فشرده نیمه 2" },
                new SimpleKeyValue() { key = 3, value = "سایر انواع" } };
        }
        /// <summary>
        /// All six filters are ints appended as-is, so no escaping is needed. The same six filters
        /// are passed by GetClassInfoConAsync, which adds ClassNoId on top.
        /// </summary>
        public static async Task<List<SimpleKeyValue>> GetClassNoSimpleInfoConAsync(int BoysGirls, int IsOnline, int BranchId, int TermId, int DepartmentId, int ClassPeriodTypeId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetClassNoSimpleInfoCon" +
                "?BoysGirls=" + BoysGirls + "&IsOnline=" + IsOnline + "&BranchId=" + BranchId + "&TermId=" + TermId + "&DepartmentId=" + DepartmentId + "&ClassPeriodTypeId=" + ClassPeriodTypeId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<SimpleKeyValue> lst = await response.Content.ReadAsAsync<List<SimpleKeyValue>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Same filter set as GetClassNoSimpleInfoConAsync plus ClassNoId, and it returns full
        /// class rows instead of key/value pairs. Null on failure.
        /// </summary>
        public static async Task<List<ListView_ClassInfo>> GetClassInfoConAsync(int BoysGirls, int IsOnline, int BranchId, int TermId, int DepartmentId, int ClassPeriodTypeId, int ClassNoId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Register/GetViewClassInfoCon" +
                "?BoysGirls=" + BoysGirls + "&IsOnline=" + IsOnline + "&BranchId=" + BranchId + "&TermId=" + TermId + "&DepartmentId=" + DepartmentId + "&ClassPeriodTypeId=" + ClassPeriodTypeId + "&ClassNoId=" + ClassNoId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<ListView_ClassInfo> lst = await response.Content.ReadAsAsync<List<ListView_ClassInfo>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// The response is read as a plain list of ints for one class id; the order and meaning of
        /// the entries come from the server. Null on failure.
        /// </summary>
        public static async Task<List<int>> GetClassCapacityAsync(int classId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Classes/GetClassCapacity" +
                "?ClassId=" + classId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<int> lst = await response.Content.ReadAsAsync<List<int>>();
                return lst;
            }
            return null;
        }

        /// <summary>
        /// latestChatId is a long and is passed through unchanged next to the class id. Null on
        /// failure, so null and an empty list mean different things to the caller.
        /// </summary>
        public static async Task<List<Chat>> GetChatMsgs(int classId, long latestChatId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/Chat/GetChatMsgs?classId=" + classId + "&latestChatId=" + latestChatId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<Chat> lst = await response.Content.ReadAsAsync<List<Chat>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Posts the message as JSON and reports only whether the status was a success. The
        /// response body is ignored.
        /// </summary>
        public static async Task<bool> SetChatMsg(Chat newMsg)
        {
            HttpResponseMessage response = await App._webClient.PostAsJsonAsync("api/Chat/SetChatMsg", newMsg).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Posts the mail as JSON; true only on a success status.
        /// </summary>
        public static async Task<bool> SendStMail(MailMessage msg)
        {
            HttpResponseMessage response = await App._webClient.PostAsJsonAsync("api/MailBox/SendStMail", msg).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Takes the student id as an argument instead of reading App._CurrentUser, so the caller
        /// picks whose mail is listed. Null on failure.
        /// </summary>
        public static async Task<List<MailMessageViewModel>> GetStSentMails(int studentId, int classId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/MailBox/GetStSentMails?studentId=" + studentId + "&classId=" + classId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<MailMessageViewModel> lst = await response.Content.ReadAsAsync<List<MailMessageViewModel>>();
                return lst;
            }
            return null;
        }
        /// <summary>
        /// Same shape as GetStSentMails against the received-mail endpoint. The student id comes
        /// from the caller, and null is returned on failure.
        /// </summary>
        public static async Task<List<MailMessageViewModel>> GetStReceivedMails(int studentId, int classId)
        {
            HttpResponseMessage response = await App._webClient.GetAsync("api/MailBox/GetStReceivedMails?studentId=" + studentId + "&classId=" + classId).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                List<MailMessageViewModel> lst = await response.Content.ReadAsAsync<List<MailMessageViewModel>>();
                return lst;
            }
            return null;
        }
        public static async Task<bool> DeleteStMailMessage(int messageId)
        {
            // Uses HTTP DELETE with the id in the query under the name massageId, matching the
            // path. This await has no ConfigureAwait(false), so it resumes on the captured context
            // when one exists.
            HttpResponseMessage response = await App._webClient.DeleteAsync("api/MailBox/DeleteStMailMassage?massageId=" + messageId);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }

        public static async Task<ClassSessionViewModel> GetClassSessionToValidate(int classId)
        {
            // No ConfigureAwait(false) here, so the continuation returns to the caller's context
            // when one exists. Null on failure.
            HttpResponseMessage response = await App._webClient.GetAsync("api/ClassWorks/GetClassSessionToValidate?ClassId=" + classId);
            if (response.IsSuccessStatusCode)
            {
                ClassSessionViewModel session = await response.Content.ReadAsAsync<ClassSessionViewModel>();
                return session;
            }
            return null;
        }
        public static async Task<bool> ValidateClassSession(int sessionId, int studentId)
        {
            // Sends both ids as a GET query. The result is true only when the status is a success
            // and the body deserializes to true; the && skips reading the body on failure.
            HttpResponseMessage response = await App._webClient.GetAsync("api/ClassWorks/ValidateClassSession?sessionId=" + sessionId + "&studentId=" + studentId);
            return (response.IsSuccessStatusCode && await response.Content.ReadAsAsync<bool>());
        }

    }
}
