/*
 * Checks user creation: the status returned for new and taken names, argument checks that name the
 * bad parameter, and the stored password for each of the three formats, recomputed here from the
 * stored salt.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Security;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using NHibernate.Linq;
    using Xunit;

    [Collection("db")]
    public class MembershipTests
    {
        private readonly Db db;

        public MembershipTests(Db db)
        {
            this.db = db;
        }

        [Fact]
        public void CreateUserStoresUserAndRefusesTakenName()
        {
            Assert.Equal(MembershipCreateStatus.Success,
                db.Run(s => new MembershipServices { Session = s }.CreateUser("carol", "pw", "Carol@Example.org")));
            // The same name again yields DuplicateUserName instead of an exception.
            Assert.Equal(MembershipCreateStatus.DuplicateUserName,
                db.Run(s => new MembershipServices { Session = s }.CreateUser("carol", "pw2", "c2@example.org")));

            db.Run(s =>
            {
                Assert.True(new MembershipServices { Session = s }.IsUserExist("carol"));
                Assert.False(new MembershipServices { Session = s }.IsUserExist("nobody"));
                var stored = s.Query<Membership>().Where(m => m.User.UserName == "carol").ToList();
                // LoweredEmail holds the given address in lower case.
                Assert.Equal("carol@example.org", Assert.Single(stored).LoweredEmail);
            });
        }

        [Fact]
        public void BlankArgumentIsNamed()
        {
            // No session is set, so each check must fail before any database access.
            var service = new MembershipServices();
            Assert.Equal("userName", Assert.Throws<ArgumentException>(() => service.CreateUser("", "pw", "e@x")).ParamName);
            Assert.Equal("password", Assert.Throws<ArgumentException>(() => service.CreateUser("a", null, "e@x")).ParamName);
            Assert.Equal("email", Assert.Throws<ArgumentException>(() => service.CreateUser("a", "pw", "")).ParamName);
        }

        [Fact]
        public void PasswordIsStoredInTheConfiguredFormat()
        {
            // Select runs lazily, so each format's user is created only when ToArray enumerates
            // it, in array order.
            var stored = new[] { PasswordFormat.Clear, PasswordFormat.SHA1, PasswordFormat.HMACSHA256 }.Select(format =>
            {
                var name = Db.NewName();
                ConfigManager.MembershipConfig.PassworFormat = format;
                try
                {
                    db.Run(s => new MembershipServices { Session = s }.CreateUser(name, "pässword", "e@x"));
                }
                finally
                {
                    // The static format goes back to its SHA1 default even if creation throws, so
                    // later tests see the default.
                    ConfigManager.MembershipConfig.PassworFormat = PasswordFormat.SHA1;
                }
                return db.Run(s => s.Query<Membership>().Single(m => m.User.UserName == name));
            }).ToArray();

            // Encoding.Unicode is UTF-16 little-endian; the non-ASCII letter makes any other
            // encoding yield different bytes.
            var password = Encoding.Unicode.GetBytes("pässword");
            Assert.Equal("pässword", stored[0].Password);

            var salt = Convert.FromBase64String(stored[1].PasswordSalt);
            Assert.Equal(PasswordFormat.SHA1, stored[1].PasswordFormat);
            // The expected SHA1 value: the salt bytes followed by the password bytes, hashed and
            // then Base64-encoded.
            Assert.Equal(Convert.ToBase64String(SHA1.Create().ComputeHash(salt.Concat(password).ToArray())), stored[1].Password);

            salt = Convert.FromBase64String(stored[2].PasswordSalt);
            // A 64-byte HMACSHA256 key, the algorithm's block size, filled by repeating the salt;
            // a 16-byte salt, for example, would appear four times in a row.
            var key = Enumerable.Range(0, 64).Select(i => salt[i % salt.Length]).ToArray();
            Assert.Equal(Convert.ToBase64String(new HMACSHA256(key).ComputeHash(password)), stored[2].Password);
        }
    }
}
