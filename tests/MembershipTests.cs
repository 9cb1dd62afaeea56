namespace DALDAVAN.Tests
{
    using System.Linq;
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
            Assert.Equal(MembershipCreateStatus.DuplicateUserName,
                db.Run(s => new MembershipServices { Session = s }.CreateUser("carol", "pw2", "c2@example.org")));

            db.Run(s =>
            {
                Assert.True(new MembershipServices { Session = s }.IsUserExist("carol"));
                Assert.False(new MembershipServices { Session = s }.IsUserExist("nobody"));
                var stored = s.Query<Membership>().Where(m => m.User.UserName == "carol").ToList();
                Assert.Equal("carol@example.org", Assert.Single(stored).LoweredEmail);
            });
        }
    }
}
