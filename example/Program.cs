/*
 * Sets up the data layer once and then runs two units of work against it. The first, inside a
 * transaction committed at its end, creates a user twice, saves an achievement with one award and
 * sends a message. The second, in a fresh session without a transaction, reads those rows back and
 * prints them. Each block gets its own composition container and session, and each service has its
 * Session set before any other call, either by assignment or through SetSession. The achievement's
 * id is the one value carried from the first block to the second.
 */
namespace DALDAVAN.Example
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using NHibernate;
    using NHibernate.Cfg;
    using NHibernate.Dialect;
    using NHibernate.Driver;
    using NHibernate.Tool.hbm2ddl;

    /// <summary>
    /// Does the part of the library's caller, the web application: an NHibernate session factory
    /// for PostgreSQL (connection string from DALDAVAN_DB), the library's mappings and schema, and
    /// a MEF container over the library's assembly whose exported services get the session.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each call also rebuilds the schema, so calling it a second time wipes the tables an
        /// earlier call made.
        /// </summary>
        public static ISessionFactory BuildSessionFactory()
        {
            var cfg = new Configuration();
            cfg.DataBaseIntegration(db =>
            {
                db.Dialect<PostgreSQL83Dialect>();
                db.Driver<NpgsqlDriver>();
                db.ConnectionString = System.Environment.GetEnvironmentVariable("DALDAVAN_DB");
            });
            cfg.AddAssembly(typeof(IHasSession).Assembly);
            // Drops and creates the mapped tables on the database: false keeps the DDL script off
            // the console and true runs it.
            new SchemaExport(cfg).Create(false, true);
            return cfg.BuildSessionFactory();
        }

        public static CompositionContainer Compose()
        {
            // MEF looks for exported parts in the same assembly whose mappings are loaded above.
            return new CompositionContainer(new AssemblyCatalog(typeof(IHasSession).Assembly));
        }

        public static void Main()
        {
            var factory = BuildSessionFactory();
            Guid achiId;
            using (var container = Compose())
            using (var session = factory.OpenSession())
            using (var tx = session.BeginTransaction())
            {
                var membership = container.GetExportedValue<IMembershipServices>();
                membership.Session = session;
                Console.WriteLine("CreateUser(alice): " + membership.CreateUser("alice", "secret", "alice@example.org"));
                // A second create with a taken name prints a status rather than throwing, as the
                // membership tests also expect.
                Console.WriteLine("CreateUser(alice) again: " + membership.CreateUser("alice", "other", "a@example.org"));

                var achievements = new AchievementServices { Session = session };
                var achi = new Achievement { Name = "Soil survey", CreatedDate = DateTime.Now };
                achievements.Save(achi);
                // Kept outside the using blocks so that the second session can look the
                // achievement up by id.
                achiId = achi.Id;
                achievements.AddAward(achiId, new Award { Name = "Science prize", AwardType = "science", AwardLevel = "national", Year = new DateTime(2010, 3, 1) });

                var messages = new MessageServices { Session = session };
                messages.SendMessage("alice", "bob", "Hello", "Welcome to the project.");
                tx.Commit();
            }

            using (var container = Compose())
            using (var session = factory.OpenSession())
            {
                Console.WriteLine("IsUserExist(alice): " + container.GetExportedValue<IMembershipServices>().SetSession(session).IsUserExist("alice"));
                var awards = new AchievementServices { Session = session }.GetAwards(achiId);
                Console.WriteLine("Awards of the achievement: " + string.Join(", ", awards.Select(a => a.Name + " " + a.Year.Year)));
                int? total;
                var rows = container.GetExportedValue<IAwardServices>().SetSession(session).List(0, 10, out total, "prize");
                // Each row of the award list is a string array; indexing rows[0] relies on the
                // award saved above matching "prize".
                Console.WriteLine("Awards listed for 'prize': " + total + ", first row: " + string.Join(" | ", (string[])rows[0]));
                Console.WriteLine("Unread messages of alice: " + new MessageServices { Session = session }.GetMessagesUnReadCount("alice"));
            }
        }

        /// <summary>
        /// Returns the service it was given, so a session can be set inside one chained call, as
        /// the second block does.
        /// </summary>
        private static T SetSession<T>(this T service, ISession session) where T : IHasSession
        {
            service.Session = session;
            return service;
        }
    }
}
