namespace TorraTor.Models
{
    /// <summary>
    /// Has no access modifier, so it is internal to this assembly.
    /// </summary>
    class SignInViewModel
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public byte UserType { get; set; }

        public bool RememberMe { get; set; }
    }
}
