namespace DALDAVAN.Services
{
    using DALDAVAN.Models;

    public static class ConfigManager
    {
        public static class MembershipConfig
        {
            /// <summary>
            /// The format new passwords are stored in; hashed with SHA1 unless the caller sets another.
            /// </summary>
            public static PasswordFormat PassworFormat { get; set; } = PasswordFormat.SHA1;
        }
    }
}
