/*
 * Holds a user's ID, credentials, full name, picture URL, and user type as text and byte.
 */
namespace TorraTor.Models
{
    public class UserDataViewModel
    {
        public int UserId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string UserType { get; set; }
        public byte UserTypeNum { get; set; }
        public string PicUrl { get; set; }
    }
}
