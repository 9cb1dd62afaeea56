/*
 * Registers users. CreateUser checks its arguments and the user name, then pairs a new User with a
 * Membership carrying a salted, hashed password and saves them through the session. UserBuilder
 * and MembershipBuilder fill in the entities and timestamps, and SaltGenerator supplies a fresh
 * random salt for each membership. PasswordEncrypter turns the password and salt into the stored
 * form according to the configured password format.
 */
namespace DALDAVAN.Services
{
    using System;
    using System.Linq;
    using System.Text;
    using NHibernate;
    using NHibernate.Linq;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using System.Web.Security;
    using NHibernate.Criterion;
    using System.ComponentModel.Composition;
    using System.Security.Cryptography;

    [Export(typeof(IMembershipServices))]
    public class MembershipServices : IMembershipServices
    {
        #region IMembershipServices Members
        private ISession _session;

        public ISession Session 
        {
            get { return _session; }
            set { _session = value; }
        }
        public bool IsUserExist(string username)
        {
            return Session.Query<User>().Where(u => u.UserName == username).Count() >= 1;
        }

        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("值不可以为空或\"null\".", "userName");
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("值不可以为空或\"null\".", "password");
            if (string.IsNullOrEmpty(email))
                throw new ArgumentException("值不可以为空或\"null\".", "email");

            // A taken name is reported through the status value, not an exception, and nothing is
            // saved.
            if (this.IsUserExist(userName))
                return MembershipCreateStatus.DuplicateUserName;

            var user = UserBuilder.Build(userName);
            var membership = MembershipBuilder.Build(email, password);
            // The link is set on both sides before the user is saved, so either entity can reach
            // the other within the session.
            membership.User = user;
            user.Membership = membership; 
            Session.Save(user);

            return MembershipCreateStatus.Success;
        }

        #endregion
    }

    public static class UserBuilder
    {
        public static User Build(string UserName = "", bool IsAnonymous = false)
        {
            // LoweredUserName is derived with ToLower, which follows the current culture.
            return new User
            {
                UserName = UserName,
                LoweredUserName = UserName.ToLower(),
                IsAnonymous = IsAnonymous,
                LastActivityDate = DateTime.Now,
            };
        }
    }

    public static class MembershipBuilder
    {
        public static Membership Build(string Email = null,string Password = "")
        {
            // A new salt is made for each membership. It is both stored and fed to the encrypter,
            // so a later check can repeat the same computation.
            var salt = SaltGenerator.Generate();
            return new Membership
            {
                PasswordFormat = ConfigManager.MembershipConfig.PassworFormat, 
                Password = PasswordEncrypter.Encrypt(Password, ConfigManager.MembershipConfig.PassworFormat,salt), 
                PasswordSalt = salt,
                CreateDate = DateTime.Now, 
                Email = Email, 
                LoweredEmail = Email.ToLower(), 
                LastLoginDate = DateTime.Now, 
                LastPasswordChangedDate = DateTime.Now, 
            };
        }
    }

    public static class SaltGenerator
    {
        public static string Generate()
        {
            // 16 random bytes encode to a 24-character Base64 string ending in "==".
            var saltBytes = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(saltBytes);
            return Convert.ToBase64String(saltBytes);
        }
    }

    public static class PasswordEncrypter
    {
        public static string Encrypt(string pass, PasswordFormat passwordFormat, string salt)
        {
            // The Clear format stores the password unchanged and ignores the salt.
            if (passwordFormat == PasswordFormat.Clear)
            {
                return pass;
            }

            // The password is hashed as UTF-16 little-endian bytes, and the salt is the raw bytes
            // decoded from its Base64 text.
            byte[] bIn = Encoding.Unicode.GetBytes(pass);
            byte[] bSalt = Convert.FromBase64String(salt);
            byte[] bRet = null;
            var hm = GetHashAlgorithm(passwordFormat);
            if (hm is KeyedHashAlgorithm)
            {
                var kha = (KeyedHashAlgorithm)hm;
                // Keyed algorithms take the salt as their key, fitted to the key length the
                // algorithm already has. A longer salt is cut short.
                if (kha.Key.Length == bSalt.Length)
                {
                    kha.Key = bSalt;
                }
                else if (kha.Key.Length < bSalt.Length)
                {
                    var bKey = new byte[kha.Key.Length];
                    Buffer.BlockCopy(bSalt, 0, bKey, 0, bKey.Length);
                    kha.Key = bKey;
                }
                else
                {
                    // A key longer than the salt is filled by repeating the salt. With a 16-byte
                    // salt and a 20-byte key, the loop copies 16 bytes and then 4 more, giving the
                    // salt plus its first four bytes.
                    var bKey = new byte[kha.Key.Length];
                    for (int iter = 0; iter < bKey.Length; )
                    {
                        int len = Math.Min(bSalt.Length, bKey.Length - iter);
                        Buffer.BlockCopy(bSalt, 0, bKey, iter, len);
                        iter += len;
                    }
                    kha.Key = bKey;
                }
                bRet = kha.ComputeHash(bIn);
            }
            else
            {
                // Unkeyed algorithms hash the salt bytes followed by the password bytes as one
                // buffer.
                var bAll = new byte[bSalt.Length + bIn.Length];
                Buffer.BlockCopy(bSalt, 0, bAll, 0, bSalt.Length);
                Buffer.BlockCopy(bIn, 0, bAll, bSalt.Length, bIn.Length);
                bRet = hm.ComputeHash(bAll);
            }

            return Convert.ToBase64String(bRet);
        }

        private static HashAlgorithm GetHashAlgorithm(PasswordFormat passwordFormat)
        {
            // The algorithm is chosen by the enum member's name, so each non-Clear PasswordFormat
            // name must be one that HashAlgorithm.Create recognises.
            return HashAlgorithm.Create(passwordFormat.ToString());
        }
    }
}
