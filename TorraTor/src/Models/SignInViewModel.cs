/*
 * Carries sign-in credentials, a user type byte and a remember-me flag.
 */
namespace TorraTor.Models
{
    class SignInViewModel
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public byte UserType { get; set; }

        public bool RememberMe { get; set; }
    }
}
