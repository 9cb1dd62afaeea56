/*
 * Checks the project service's lookups of projects, members, administrators, join requests and
 * processes against the shared database fixture. SaveTwoProjects builds a first project with a
 * separate administrator and member and a second where one user is both, so the assertions can
 * tell membership from administration and one project from the other. Unknown project ids are
 * expected to give null, false or no effect rather than an exception.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using Xunit;

    [Collection("db")]
    public class ProjectTests
    {
        private readonly Db db;

        public ProjectTests(Db db)
        {
            this.db = db;
        }

        /// <summary>
        /// Returns the ids of First and Second in that order; each user is saved through
        /// Db.SaveUser inside the same session as the projects.
        /// </summary>
        private Guid[] SaveTwoProjects(string admin, string member, string other)
        {
            return db.Run(s =>
            {
                var first = new Project { Name = "First", CreatedDate = DateTime.Now, Administrator = Db.SaveUser(s, admin) };
                first.Users.Add(Db.SaveUser(s, member));
                var second = new Project { Name = "Second", CreatedDate = DateTime.Now, Administrator = Db.SaveUser(s, other) };
                second.Users.Add(Db.SaveUser(s, other));
                return new[] { (Guid)s.Save(first), (Guid)s.Save(second) };
            });
        }

        [Fact]
        public void MembersAndAdministratorAreTold()
        {
            string admin = Db.NewName(), member = Db.NewName(), other = Db.NewName();
            var ids = SaveTwoProjects(admin, member, other);
            db.Run(s =>
            {
                var service = new ProjectServices { Session = s };
                Assert.Equal("First", service.GetProjectById(ids[0]).Name);
                Assert.Null(service.GetProjectById(Guid.NewGuid()));
                Assert.True(service.IsUserInProject(member, ids[0]));
                Assert.False(service.IsUserInProject(member, ids[1]));
                Assert.False(service.IsUserInProject(other, ids[0]));
                Assert.False(service.IsUserInProject(member, Guid.NewGuid()));
                Assert.True(service.IsUserAdminOfProject(admin, ids[0]));
                Assert.False(service.IsUserAdminOfProject(admin, ids[1]));
                // GetAdminName yields the administrator's user name, or null for an unknown
                // project.
                Assert.Equal(other, service.GetAdminName(ids[1]));
                Assert.Null(service.GetAdminName(Guid.NewGuid()));
                // The administrator of First is not in its Users collection and is not listed, so
                // GetMembers returns members only.
                Assert.Equal(new[] { member }, service.GetMembers(ids[0]).Select(u => u.UserName));
            });
        }

        [Fact]
        public void JoinRequestIsRemoved()
        {
            var id = db.Run(s => (Guid)s.Save(new ProjectJoinRequest()));
            db.Run(s => new ProjectServices { Session = s }.RemoveJoinRequest(id));
            db.Run(s => Assert.Null(s.Get<ProjectJoinRequest>(id)));
        }

        [Fact]
        public void ProcessIsAddedApprovedAndRemoved()
        {
            var ids = SaveTwoProjects(Db.NewName(), Db.NewName(), Db.NewName());
            var process = new ProjectProcess();
            db.Run(s => new ProjectServices { Session = s }.AddProcess(ids[0], process));
            // Adding a process to an unknown project must not throw, and the checks below show it
            // is attached to neither saved project.
            db.Run(s => new ProjectServices { Session = s }.AddProcess(Guid.NewGuid(), new ProjectProcess()));
            db.Run(s =>
            {
                var service = new ProjectServices { Session = s };
                var stored = Assert.Single(service.GetProcess(ids[0]));
                // The stored process keeps the Id of the object passed in, and the service fills
                // CreatedDate with the current time and leaves IsPassed false.
                Assert.Equal(process.Id, stored.Id);
                Assert.True((DateTime.Now - stored.CreatedDate).TotalMinutes < 1);
                Assert.False(stored.IsPassed);
                // A project with no processes gives an empty list, but an unknown project gives
                // null.
                Assert.Empty(service.GetProcess(ids[1]));
                Assert.Null(service.GetProcess(Guid.NewGuid()));
            });

            db.Run(s => new ProjectServices { Session = s }.ApproveProcess(ids[0], process.Id));
            // Approval sets IsPassed and also stamps CheckDate.
            db.Run(s => Assert.True(s.Get<ProjectProcess>(process.Id).IsPassed && s.Get<ProjectProcess>(process.Id).CheckDate.HasValue));

            db.Run(s => new ProjectServices { Session = s }.RemoveProcess(ids[0], process.Id));
            db.Run(s => Assert.Null(s.Get<ProjectProcess>(process.Id)));
        }
    }
}
