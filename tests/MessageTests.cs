/*
 * Checks the message service through separate committed sessions. Sending writes a received copy
 * and a sent copy, reading marks the received copy read, and deletion removes each copy. Project
 * notifications must be addressed, linked and escaped as expected. Random names from Db.NewName
 * keep the counts and single-row queries free of rows from other tests.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using DALDAVAN.ViewModels;
    using NHibernate.Linq;
    using Xunit;

    [Collection("db")]
    public class MessageTests
    {
        private readonly Db db;

        public MessageTests(Db db)
        {
            this.db = db;
        }

        [Fact]
        public void SentMessageIsUnreadUntilReadThenCounted()
        {
            string to = Db.NewName(), from = Db.NewName();
            db.Run(s => new MessageServices { Session = s }.SendMessage(new SendMessageModel { To = to, From = from, Subject = "Hi", Content = "Body" }));
            // A second message to the same addressee from another sender, with null content,
            // supplies the one unread message counted below.
            db.Run(s => new MessageServices { Session = s }.SendMessage(to, Db.NewName(), "Other", null));
            // Picked by sender, since the addressee now has two received messages.
            var receivedId = db.Run(s => s.Query<MessageReceived>().Single(m => m.ToName == to && m.FromName == from).Id);
            var sentId = db.Run(s => s.Query<MessageSent>().Single(m => m.FromName == from).Id);

            // Reading this copy is expected to mark it read, as the counts below assume.
            var read = db.Run(s => new MessageServices { Session = s }.GetMessageReceived(receivedId));
            Assert.Equal(new[] { from, "Hi", "Body" }, new[] { read.From, read.Subject, read.Content });
            var sent = db.Run(s => new MessageServices { Session = s }.GetMessageSent(sentId));
            Assert.Equal(new[] { to, "Hi", "Body" }, new[] { sent.To, sent.Subject, sent.Content });
            // The date comes back as text; it must parse and lie within a minute of now.
            Assert.True(Math.Abs((DateTime.Parse(sent.Date) - DateTime.Now).TotalMinutes) < 1, sent.Date);

            db.Run(s =>
            {
                var service = new MessageServices { Session = s };
                // Expected: one unread (the second message), one read (the first), one sent by the
                // first sender, and none sent by the addressee.
                Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { service.GetMessagesUnReadCount(to), service.GetMessagesReadCount(to),
                    service.GetMessagesSentCount(from), service.GetMessagesSentCount(to) });
            });
        }

        [Fact]
        public void BlankArgumentsThrow()
        {
            // No session is set, so each call must fail its argument check first: a blank or null
            // name, a blank subject, or Guid.Empty as an id.
            var service = new MessageServices();
            Assert.Throws<ArgumentException>(() => service.SendMessage("", "a", "s", "c"));
            Assert.Throws<ArgumentException>(() => service.SendMessage("a", null, "s", "c"));
            Assert.Throws<ArgumentException>(() => service.SendMessage("a", "b", "", "c"));
            Assert.Throws<ArgumentException>(() => service.GetMessageReceived(Guid.Empty));
            Assert.Throws<ArgumentException>(() => service.GetMessageSent(Guid.Empty));
            Assert.Throws<ArgumentException>(() => service.GetMessagesUnReadCount(""));
            Assert.Throws<ArgumentException>(() => service.SendRemovedFromProjectMessage("a", Guid.Empty));
        }

        [Fact]
        public void DeletedMessagesAreGone()
        {
            string to = Db.NewName(), from = Db.NewName();
            db.Run(s => new MessageServices { Session = s }.SendMessage(to, from, "Bye", "x"));
            db.Run(s =>
            {
                var service = new MessageServices { Session = s };
                service.DeleteMessageReceived(s.Query<MessageReceived>().Single(m => m.ToName == to).Id);
                service.DeleteMessageSent(s.Query<MessageSent>().Single(m => m.FromName == from).Id);
            });
            // Both copies must be gone.
            db.Run(s => Assert.Equal(0, s.Query<MessageReceived>().Count(m => m.ToName == to) + s.Query<MessageSent>().Count(m => m.FromName == from)));
        }

        [Fact]
        public void NotificationsComeFromSystem()
        {
            string admin = Db.NewName(), member = Db.NewName();
            // The administrator is the only user saved; the member needs no user row to receive
            // messages.
            var projectId = db.Run(s => (Guid)s.Save(new Project { Name = "Wetland", CreatedDate = DateTime.Now, Administrator = Db.SaveUser(s, admin) }));
            db.Run(s =>
            {
                var service = new MessageServices { Session = s };
                service.SendRemovedFromProjectMessage(member, projectId);
                // The join message goes to the administrator; the markup in the name checks that
                // the name is HTML-encoded in the content.
                service.SendProjectJoinMessage("<b>" + member, projectId, "please");
                service.SendJoinRequestApproveMessage(member, "Wetland");
                service.SendJoinRequestRejectMessage(member, "Wetland");
            });
            db.Run(s =>
            {
                var toMember = s.Query<MessageReceived>().Where(m => m.ToName == member).ToList();
                // Three for the member (removal, approval and rejection); the join message belongs
                // to the administrator.
                Assert.Equal(3, toMember.Count);
                Assert.All(toMember, m => Assert.Contains("Wetland", m.Subject));
                // At least one must link to the project's details page, with the project name as
                // the link text.
                Assert.Contains(toMember, m => m.Content.Contains("<a href='/project/Details/" + projectId + "'>Wetland</a>"));
                var toAdmin = s.Query<MessageReceived>().Single(m => m.ToName == admin);
                Assert.Equal("System", toAdmin.FromName);
                Assert.Equal(MessageType.Notification, toAdmin.Type);
                Assert.Contains("&lt;b&gt;" + member, toAdmin.Content);
                // The administrator's notice links to the project's member management page, on its
                // first tab.
                Assert.Contains("/Project/MemberManage/" + projectId + "#tabs-1", toAdmin.Content);
            });
        }
    }
}
