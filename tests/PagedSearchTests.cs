/*
 * Exercises the paged List queries of the award, achievement, person, organization, project,
 * report and message services against the shared database fixture. Each test saves rows tagged
 * with a fresh name or id, plus at least one untagged row. It then checks that the filter keeps
 * only the tagged rows, that total counts every match while only one page comes back, and that
 * ordering and column formatting hold. The two integer arguments act as a row offset and a row
 * count: offset 1 and count 5 over two matches returns only the second.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using DALDAVAN.Services.Query;
    using Xunit;

    [Collection("db")]
    public class PagedSearchTests
    {
        private readonly Db db;

        public PagedSearchTests(Db db)
        {
            this.db = db;
        }

        /// <summary>
        /// Rows come back as string arrays whose column 0 is the id and column 1 the name (for
        /// messages, the other party), so this picks column 1 of each row.
        /// </summary>
        private static string[] Names(object[] rows)
        {
            return rows.Select(r => ((string[])r)[1]).ToArray();
        }

        [Fact]
        public void AwardsByKeyNewestFirst()
        {
            var key = Db.NewName();
            var ids = db.Run(s => new[] { 2008, 2012, 2010 }.Select(y => (Guid)s.Save(new Award { Name = key + y, AwardType = "t", AwardLevel = "l", Year = new DateTime(y, 3, 1) })).ToArray());
            var other = Db.NewName();
            db.Run(s => s.Save(new Award { Name = other, Year = new DateTime(2011, 1, 1) }));
            int? total = null;
            // Offset 1 and count 1 over the three awards in newest-first order 2012, 2010, 2008
            // yields only the 2010 one, and filtering with the upper-cased key must still match
            // all three.
            var rows = db.Run(s => new AwardServices { Session = s }.List(1, 1, out total, key.ToUpper()));
            Assert.Equal(3, total);
            // The year column is written as year and unpadded month, so 1 March 2010 shows as
            // 2010-3.
            Assert.Equal(new[] { ids[2].ToString(), key + 2010, "2010-3", "t", "l" }, Assert.Single(rows));
            // A null key applies no name filter; total must equal the row count, which holds only
            // while the shared database keeps at most 1000 awards.
            var every = Names(db.Run(s => new AwardServices { Session = s }.List(0, 1000, out total, null)));
            Assert.Equal(total, every.Length);
            Assert.Contains(other, every);
        }

        [Fact]
        public void AchievementsInTheChosenOrder()
        {
            var key = Db.NewName();
            db.Run(s =>
            {
                s.Save(new Achievement { Name = key + "b", MissionOrigin = "m", PrimaryCompletePerson = "p", PrimaryCompleteOrganization = "o", CreatedDate = new DateTime(2010, 1, 2) });
                s.Save(new Achievement { Name = key + "c", CreatedDate = new DateTime(2012, 1, 1) });
                s.Save(new Achievement { Name = key + "a", CreatedDate = new DateTime(2011, 1, 1) });
                // This row is the newest but lacks the key, so it must not appear in any result
                // below.
                s.Save(new Achievement { Name = "other", CreatedDate = new DateTime(2013, 1, 1) });
            });
            int? total = null;
            var byName = db.Run(s => new AchievementServices { Session = s }.List(0, 2, out total, key, SortColumn.Name));
            Assert.Equal(3, total);
            Assert.Equal(new[] { key + "a", key + "b" }, Names(byName));
            // CreatedDateAsc puts the 2010 row first; here the date is zero-padded, unlike the
            // award year.
            var oldest = db.Run(s => new AchievementServices { Session = s }.List(0, 1, out total, key, SortColumn.CreatedDateAsc));
            Assert.Equal(new[] { key + "b", "m", "p", "o", "2010-01-02" }, ((string[])Assert.Single(oldest)).Skip(1));
            // With no sort column given, the order is newest first: c (2012) then a (2011).
            Assert.Equal(new[] { key + "c", key + "a" }, Names(db.Run(s => new AchievementServices { Session = s }.List(0, 2, out total, key))));
        }

        [Fact]
        public void PersonsAndOrganizationsByName()
        {
            var key = Db.NewName();
            db.Run(s =>
            {
                s.Save(new PersonInfo { Name = key + "b", Gender = "M", BirthDay = new DateTime(1980, 5, 7), TechnicalTitle = "t", HighestDegree = "d", Major = "m", Occupation = "o", UserName = "u" });
                s.Save(new PersonInfo { Name = key + "a", BirthDay = DateTime.Today });
                s.Save(new Organization { Name = key + "y", Email = "e" });
                s.Save(new Organization { Name = key + "x" });
                s.Save(new Organization { Name = "other" });
            });
            int? total = null;
            // Persons sort by name, so offset 1 picks b, whose birthday shows as 1980-5.
            var person = db.Run(s => new PersonServices { Session = s }.List(1, 1, out total, key));
            Assert.Equal(2, total);
            Assert.Equal(new[] { key + "b", "M", "1980-5", "t", "d", "m", "o", "u" }, ((string[])Assert.Single(person)).Skip(1));
            var orgs = db.Run(s => new OrganizationServices { Session = s }.List(1, 5, out total, key));
            Assert.Equal(2, total);
            // Properties left unset come back as null columns, and the email is the last column.
            Assert.Equal(new[] { key + "y", null, null, null, null, null, null, null, "e" }, ((string[])Assert.Single(orgs)).Skip(1));
        }

        [Fact]
        public void ProjectsNewestFirst()
        {
            var key = Db.NewName();
            db.Run(s =>
            {
                foreach (var year in new[] { 2010, 2012, 2011 })
                    s.Save(new Project { Name = key + year, SpecializedField = "f", PrimaryDesigner = "d", ResponsibleOfficer = "r", CreatedDate = new DateTime(year, 6, 1) });
                s.Save(new Project { Name = "other", CreatedDate = DateTime.Now });
            });
            int? total = null;
            var rows = db.Run(s => new ProjectServices { Session = s }.List(0, 2, out total, key));
            Assert.Equal(3, total);
            // Newest first, so the page of two holds the 2012 project and then the 2011 one.
            Assert.Equal(new[] { key + 2012, "f", "d", "r", "2012-06-01" }, ((string[])rows[0]).Skip(1));
            Assert.Equal(key + 2011, Names(rows)[1]);
        }

        [Fact]
        public void ReportsOfOneProject()
        {
            Guid projectId = Guid.NewGuid();
            db.Run(s =>
            {
                for (int i = 0; i < 3; i++)
                    s.Save(new ConferenceReportInfo { ProjectId = projectId });
                s.Save(new ConferenceReportInfo { ProjectId = Guid.NewGuid() });
            });
            int? total = null;
            var all = db.Run(s => new ReportServices { Session = s }.GetReportInfoList(projectId, 0, 10, out total).ToList());
            Assert.Equal(3, total);
            Assert.All(all, r => Assert.Equal(projectId, r.ProjectId));
            // Skipping two of the three reports must return the row that was third in the full
            // list, so the order must not change between calls.
            var last = db.Run(s => new ReportServices { Session = s }.GetReportInfoList(projectId, 2, 10, out total).ToList());
            Assert.Equal(all[2].Id, Assert.Single(last).Id);
        }

        [Fact]
        public void MessagesByReadStateAndSender()
        {
            string to = Db.NewName(), from = Db.NewName();
            foreach (var subject in new[] { "first", "second", "third" })
                db.Run(s => new MessageServices { Session = s }.SendMessage(to, from, subject, "c"));
            db.Run(s => new MessageServices { Session = s }.SendMessage(from, to, "reply", "c"));
            int? total = null;
            // Unread messages list newest first, so offset 2 and count 1 give the message with
            // subject first; column 0 holds its id.
            var firstId = db.Run(s => new MessageServices { Session = s }.GetMessagesUnRead(to, 2, 1, out total).Cast<string[]>().Single()[0]);
            Assert.Equal(3, total);
            // Marking that message as received moves it from the unread list to the read list.
            db.Run(s => new MessageServices { Session = s }.GetMessageReceived(new Guid(firstId)));

            var unread = db.Run(s => new MessageServices { Session = s }.GetMessagesUnRead(to, 0, 10, out total));
            Assert.Equal(new[] { "third", "second" }, unread.Select(r => ((string[])r)[2]));
            Assert.Equal(from, ((string[])unread[0])[1]);
            var read = db.Run(s => new MessageServices { Session = s }.GetMessagesRead(to, 0, 10, out total));
            Assert.Equal(new[] { firstId, from, "first" }, ((string[])Assert.Single(read)).Take(3));
            // The reply has from as its recipient, so from has sent three; skipping the newest
            // leaves second and first, each with to in column 1.
            var sent = db.Run(s => new MessageServices { Session = s }.GetMessagesSent(from, 1, 10, out total));
            Assert.Equal(3, total);
            Assert.Equal(new[] { to, to }, Names(sent));
            Assert.Equal(new[] { "second", "first" }, sent.Select(r => ((string[])r)[2]));
        }
    }
}
