/*
 * Checks the editing services against the shared database, with one committed session per step
 * through Db.Run. Each step therefore reads what earlier steps committed, not a session's cache.
 * Each test makes its own rows, and where it searches it uses a fresh random name so that rows
 * from other tests cannot match. The updates are given new, detached instances carrying an Id and
 * new values, and the assertions pin down which stored fields change and which survive.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using Xunit;

    /// <summary>
    /// Joins the collection that shares one Db fixture, so the schema is built once for all these
    /// tests and they run one after another.
    /// </summary>
    [Collection("db")]
    public class EditingTests
    {
        private readonly Db db;

        public EditingTests(Db db)
        {
            this.db = db;
        }

        [Fact]
        public void AchievementIsSavedUpdatedAndDeleted()
        {
            var achi = new Achievement { Name = "Old", MissionOrigin = "m", CreatedDate = new DateTime(2011, 1, 2) };
            achi.Awards.Add(new Award { Name = "Kept", Year = DateTime.Today });
            db.Run(s => new AchievementServices { Session = s }.Save(achi));
            // The new instance has an empty Awards list, yet the assertions below expect the
            // stored award to remain, so Update is expected to take the scalar fields only.
            db.Run(s => new AchievementServices { Session = s }.Update(new Achievement { Id = achi.Id, Name = "New", MissionOrigin = "n",
                PrimaryCompletePerson = "p", PrimaryCompleteOrganization = "o", CreatedDate = new DateTime(2012, 3, 4) }));
            db.Run(s =>
            {
                var stored = s.Get<Achievement>(achi.Id);
                Assert.Equal(new[] { "New", "n", "p", "o" }, new[] { stored.Name, stored.MissionOrigin, stored.PrimaryCompletePerson, stored.PrimaryCompleteOrganization });
                Assert.Equal(new DateTime(2012, 3, 4), stored.CreatedDate);
                Assert.Equal("Kept", Assert.Single(stored.Awards).Name);
            });
            // An unknown id must pass without an exception.
            db.Run(s => new AchievementServices { Session = s }.Delete(Guid.NewGuid()));
            db.Run(s => new AchievementServices { Session = s }.Delete(achi.Id));
            db.Run(s => Assert.Null(s.Get<Achievement>(achi.Id)));
        }

        [Fact]
        public void AwardsAreLinkedListedAndUnlinked()
        {
            var achiId = db.Run(s => (Guid)s.Save(new Achievement { Name = "A", CreatedDate = DateTime.Now }));
            var first = new Award { Name = "First", Year = DateTime.Today };
            db.Run(s => new AchievementServices { Session = s }.AddAward(achiId, first));
            db.Run(s => new AchievementServices { Session = s }.AddAward(achiId, new Award { Name = "Second", Year = DateTime.Today }));
            // The same holds for an award id that is not linked.
            db.Run(s => new AchievementServices { Session = s }.RemoveAward(achiId, Guid.NewGuid()));
            // Sorted, because the order in which GetAwards returns awards is not part of what is
            // checked.
            db.Run(s => Assert.Equal(new[] { "First", "Second" }, new AchievementServices { Session = s }.GetAwards(achiId).Select(a => a.Name).OrderBy(n => n)));
            db.Run(s => new AchievementServices { Session = s }.RemoveAward(achiId, first.Id));
            db.Run(s =>
            {
                Assert.Equal("Second", Assert.Single(new AchievementServices { Session = s }.GetAwards(achiId)).Name);
                // Unlinking leaves the Award row itself in place.
                Assert.NotNull(s.Get<Award>(first.Id));
            });
        }

        [Fact]
        public void AwardUpdateKeepsOtherColumns()
        {
            var achiId = db.Run(s => (Guid)s.Save(new Achievement { Name = "A", CreatedDate = DateTime.Now }));
            var award = new Award { Name = "Old", AwardType = "t", AwardLevel = "l", Year = new DateTime(2009, 1, 1) };
            db.Run(s => new AchievementServices { Session = s }.AddAward(achiId, award));
            db.Run(s => new AwardServices { Session = s }.Update(new Award { Id = award.Id, Name = "New", AwardType = "t2", AwardLevel = "l2", Year = new DateTime(2010, 3, 1) }));
            db.Run(s =>
            {
                var stored = s.Get<Award>(award.Id);
                Assert.Equal(new object[] { "New", "t2", "l2", new DateTime(2010, 3, 1) }, new object[] { stored.Name, stored.AwardType, stored.AwardLevel, stored.Year });
                Assert.Single(s.Get<Achievement>(achiId).Awards);
            });
        }

        [Fact]
        public void PersonUpdateTakesTheCallersFields()
        {
            var id = db.Run(s => (Guid)s.Save(new PersonInfo { Name = "Old", Major = "m", BirthDay = new DateTime(1980, 5, 7) }));
            // BirthDay is not given, and the test expects it cleared: this update copies every
            // field, nulls included.
            db.Run(s => new PersonServices { Session = s }.Update(new PersonInfo { Id = id, Name = "New", Major = "n", Gender = "F" }));
            db.Run(s =>
            {
                var stored = s.Get<PersonInfo>(id);
                Assert.Equal(new[] { "New", "n", "F" }, new[] { stored.Name, stored.Major, stored.Gender });
                Assert.Null(stored.BirthDay);
                // Expected to be 2 after the save and the one update.
                Assert.Equal(2, stored.Version);
            });
        }

        [Fact]
        public void OrganizationUpdateKeepsItsId()
        {
            // A fresh random name makes the search below match this organization only, even with
            // other tests' rows in the table.
            var key = Db.NewName();
            var id = db.Run(s => (Guid)s.Save(new Organization { Name = key + " old", Tel = "1" }));
            db.Run(s => new OrganizationServices { Session = s }.Update(new Organization { Id = id, Name = key + " new", Tel = "2" }));
            db.Run(s =>
            {
                Assert.Equal("2", s.Get<Organization>(id).Tel);
                int? total;
                var rows = new OrganizationServices { Session = s }.List(0, 10, out total, key);
                Assert.Equal(1, total);
                // Each row is a string array that starts with the id as text, followed by the
                // name.
                Assert.Equal(new[] { id.ToString(), key + " new" }, ((string[])Assert.Single(rows)).Take(2));
            });
        }
    }
}
