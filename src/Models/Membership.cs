/*
 * A user and its membership record point to each other. The membership keeps the email and the
 * password as stored, together with the PasswordFormat and salt needed to check it.
 */
namespace DALDAVAN.Models
{
    using System;

    public class User
    {
        public virtual Guid Id { get; set; }
        public virtual string UserName { get; set; }
        public virtual string LoweredUserName { get; set; }
        public virtual bool IsAnonymous { get; set; }
        public virtual DateTime LastActivityDate { get; set; }
        public virtual Membership Membership { get; set; }
    }

    public class Membership
    {
        public virtual Guid Id { get; set; }
        public virtual User User { get; set; }
        public virtual PasswordFormat PasswordFormat { get; set; }
        public virtual string Password { get; set; }
        public virtual string PasswordSalt { get; set; }
        public virtual DateTime CreateDate { get; set; }
        public virtual string Email { get; set; }
        /// <summary>
        /// The membership tests expect this to be the email in lower case.
        /// </summary>
        public virtual string LoweredEmail { get; set; }
        public virtual DateTime LastLoginDate { get; set; }
        public virtual DateTime LastPasswordChangedDate { get; set; }
    }

    /// <summary>
    /// Each hashed member is named after the algorithm that HashAlgorithm.Create knows by that name.
    /// </summary>
    public enum PasswordFormat
    {
        /// <summary>
        /// Stores the password unchanged, as the membership tests check.
        /// </summary>
        Clear,
        SHA1,
        HMACSHA256
    }
}
