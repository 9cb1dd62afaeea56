namespace DALDAVAN.Tests
{
    using System;
    using DALDAVAN.Example;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using NHibernate;
    using Xunit;

    /// <summary>
    /// One schema for all tests, made the way the example makes it; each test works on rows of its own.
    /// </summary>
    public class Db
    {
        public readonly ISessionFactory Factory = Program.BuildSessionFactory();

        /// <summary>
        /// The caller's part: a session for the work, committed, as one request.
        /// </summary>
        public T Run<T>(Func<ISession, T> work)
        {
            using (var session = Factory.OpenSession())
            using (var tx = session.BeginTransaction())
            {
                var result = work(session);
                tx.Commit();
                return result;
            }
        }

        public void Run(Action<ISession> work)
        {
            Run(s => { work(s); return 0; });
        }

        public static string NewName()
        {
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public static User SaveUser(ISession session, string name)
        {
            var user = UserBuilder.Build(name);
            session.Save(user);
            return user;
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<Db>
    {
    }
}
