/*
 * Creates, reads, counts, pages and deletes in-site messages through the NHibernate session held
 * in Session. The notification senders build HTML content with project links and save one
 * MessageReceived from the fixed sender name. SendMessage saves a matching MessageReceived and
 * MessageSent, so the recipient's inbox and the sender's outbox are separate rows. Reading a
 * received message sets HasRead, which moves it from the unread count and page to the read ones.
 * The paged listings hand filtering to query objects and flatten each row into a string array.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using NHibernate;
using System.Security.Cryptography;
using DALDAVAN.IServices;
using DALDAVAN.Models;
using System.Linq.Expressions;
using NHibernate.Linq;
using DALDAVAN.ViewModels;
using DALDAVAN.Services.Query;

namespace DALDAVAN.Services
{
    public class MessageServices : IMessageServices,IHasSession
    {

        /// <summary>
        /// Sender name stamped on every generated notification; ordinary messages carry the
        /// caller-supplied sender instead.
        /// </summary>
        private const string SysUser = "System";

        /// <summary>
        /// Only the visible text is HTML-encoded and the url is concatenated as given. For example,
        /// LinkFor("/project/Details/abc", "A&amp;B") yields &lt;a
        /// href='/project/Details/abc'&gt;A&amp;amp;B&lt;/a&gt;.
        /// </summary>
        private static string LinkFor(string url, string linktext)
        {
            return "<a href='" + url + "'>" + WebUtility.HtmlEncode(linktext) + "</a>";
        }

        /// <summary>
        /// Every method reads this session, so it has to be assigned before any call.
        /// </summary>
        public ISession Session { get; set; }

        /// <summary>
        /// Validates both arguments before touching the session, then saves a single notification
        /// addressed to the removed user.
        /// </summary>
        public void SendRemovedFromProjectMessage(string username, Guid projectid)
        {
            if (string.IsNullOrEmpty(username))
                throw new ArgumentException("username is null or empty");

            if (projectid == default(Guid))
                throw new ArgumentException("projectid is 0");

            // The project is loaded only for its Name, which is used in both the link text and the
            // subject.
            var project = Session.Get<Project>(projectid);

            var sb = new StringBuilder();
            sb.Append("您已经被从项目");
            sb.Append(LinkFor("/project/Details/" + projectid, project.Name));
            sb.Append("中移除。");

          

            // Content carries HTML markup, while Subject embeds the project name as plain
            // unencoded text.
            var message = new MessageReceived
            {
                Content = sb.ToString(),
                Subject = "您已经被从项目" + project.Name + "中移除",
                ToName = username,
                FromName = SysUser,
                Type = MessageType.Notification,
                Date = DateTime.Now
            };
            Session.Save(message);
           
        }

        /// <summary>
        /// Unlike the other senders, this one validates none of its arguments.
        /// </summary>
        public void SendProjectJoinMessage(string username, Guid projectid, string message)
        {
            var project = Session.Get<Project>(projectid);
            // The notice goes to the project's administrator rather than to the applicant, whose
            // name appears only inside the content.
            var user = project.Administrator;
           

            var sb = new StringBuilder();

            sb.Append("用户");
            // The applicant's name is HTML-encoded by hand because this anchor has no real target
            // and is styled through its username class.
            sb.Append("<a href='#' class='username'>" + WebUtility.HtmlEncode(username) + "</a>");
            sb.Append("申请加入您管理的项目");
            sb.Append(LinkFor("/Project/Details/" + projectid, project.Name));
            sb.Append("<br />");
            // The #tabs-1 fragment opens a specific tab of the member-management page.
            sb.Append(LinkFor("/Project/MemberManage/" + projectid + "#tabs-1", "现在去处理"));

            var content = sb.ToString();
            var m = new MessageReceived
                        {
                            Content = content,
                            Subject = "项目加入申请",
                            FromName = SysUser,
                            ToName = user.UserName,
                            Type = MessageType.Notification,
                            Date = DateTime.Now

                        };

            Session.Save(m);

           
        }


        /// <summary>
        /// Approval and rejection notices differ only in their final wording, and both are keyed by
        /// user name and project name rather than by id.
        /// </summary>
        public void SendJoinRequestApproveMessage(string _to, string projectname)
        {
            var model = new MessageReceived
                 {
                     FromName = SysUser,
                     ToName = _to,
                     Type = MessageType.Notification,
                     Content = "您加入项目" + WebUtility.HtmlEncode(projectname) + "的申请已经被批准。",
                     Subject = "您加入项目" + projectname + "的申请已经被批准。",
                     Date = DateTime.Now
                 };

            Session.Save(model);
        }

        public void SendJoinRequestRejectMessage(string _to, string projectname)
        {
            var model = new MessageReceived
                            {
                                FromName = SysUser,
                                ToName = _to,
                                Type = MessageType.Notification,
                                Content = "您加入项目" + WebUtility.HtmlEncode(projectname) + "的申请已经被拒绝。",
                                Subject = "您加入项目" + projectname + "的申请已经被拒绝。",
                                Date = DateTime.Now
                            };

            Session.Save(model);
        }

        /// <summary>
        /// Unpacks the view model into the four-argument overload, which performs the validation.
        /// </summary>
        public void SendMessage(SendMessageModel model)
        {
            SendMessage(model.To, model.From, model.Subject, model.Content);
        }

        /// <summary>
        /// To, from and subject must be non-empty, but empty or null content is accepted.
        /// </summary>
        public void SendMessage(string _to, string _from, string _subject, string _content)
        {
            if (string.IsNullOrEmpty(_to))
                throw new ArgumentException("收件人为空");
            if (string.IsNullOrEmpty(_from))
                throw new ArgumentException("发件人为空");
            if (string.IsNullOrEmpty(_subject))
                throw new ArgumentException("主题为空");
            // Two independent copies are built so that each side can delete its own copy without
            // affecting the other.
            var _messageReceived = new MessageReceived();
            var _messageSent = new MessageSent();

            _messageReceived.Subject = _subject;
            _messageSent.Subject = _subject;
            _messageSent.ToName = _to;
            _messageReceived.ToName = _to;

            _messageSent.HasRead = false;
            _messageReceived.HasRead = false;

            _messageSent.FromName = _from;
            _messageReceived.FromName = _from;


            _messageSent.Content = _content;
            _messageReceived.Content = _content;

            _messageSent.Date = DateTime.Now;
            _messageReceived.Date = DateTime.Now;

            // Both saves go through the same session, so the two copies are persisted together.
            Session.Save(_messageReceived);
            Session.Save(_messageSent);
        }


        /// <summary>
        /// Returns null when no sent message has this id, because SingleOrDefault yields the
        /// default on an empty result.
        /// </summary>
        public MessageSentForRead GetMessageSent(Guid id)
        {
            if (id == default(Guid))
                throw new ArgumentException("id is 0");


            // The projection runs inside the query, so only the selected columns are mapped into
            // the read model.
            var sent = Session.Query<MessageSent>().Where(m => m.Id==id).Select(m => new MessageSentForRead
            {
                To=m.ToName,
                Subject=m.Subject,
                Content=m.Content,
                Date=m.Date.ToString()
                
            }).SingleOrDefault();

            return sent;
        }

        /// <summary>
        /// Viewing a received message has the side effect of marking it read.
        /// </summary>
        public MessageReceivedForRead GetMessageReceived(Guid id)
        {
            if (id == default(Guid))
                throw new ArgumentException("id is 0");

            var message = Session.Get<MessageReceived>(id);

            // The update is issued only on first view, so later reads write nothing.
            if(!message.HasRead)
            {
                message.HasRead = true;
                Session.Update(message);
            }

            var m = new MessageReceivedForRead
            {
                Content = message.Content,
                Subject = message.Subject,
                Date=message.Date.ToString(),
                From=message.FromName
            };
            return m;
        }

        /// <summary>
        /// Removes only the sender's copy; the recipient's MessageReceived row is a separate entity
        /// and remains.
        /// </summary>
        public void DeleteMessageSent(Guid id)
        {
            if(id==default(Guid))
                throw new ArgumentException("id is 0");

            var m = Session.Get<MessageSent>(id);
            Session.Delete(m);
           

        }

        public void DeleteMessageReceived(Guid id)
        {
            if (id == default(Guid))
                throw new ArgumentException("id is 0");

            var m = Session.Get<MessageReceived>(id);

            Session.Delete(m);
        }

        /// <summary>
        /// Counts only MessageReceived rows, which include both notifications and ordinary messages
        /// addressed to the user.
        /// </summary>
        public int GetMessagesUnReadCount(string username)
        {
            if (string.IsNullOrEmpty(username))
                throw new ArgumentException("UserName is null or empty");

            return Session.Query<MessageReceived>().Count(m => m.HasRead == false && m.ToName == username);
        }
        public int GetMessagesReadCount(string UserName)
        {
            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentException("UserName is null or empty");

            return Session.Query<MessageReceived>().Count(m => m.HasRead == true && m.ToName == UserName);
        }


        /// <summary>
        /// Counts outbox rows only, so notifications, which create no MessageSent, never add to
        /// this figure.
        /// </summary>
        public int GetMessagesSentCount(string UserName)
        {
            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentException("UserName is null or empty");

            return Session.Query<MessageSent>().Count(m=>m.FromName==UserName);
        }

        /// <summary>
        /// first and pageSize pass straight to the search object, and totalRecords is its unpaged
        /// total. Each row comes back as a four-string array: id, sender, subject, date.
        /// </summary>
        public object[] GetMessagesUnRead(string UserName, int first, int pageSize, out int? totalRecords)
        {
            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentException("UserName is null or empty");

            var _query = new PagedMessageReceivedSearch(Session)
            {
                First = first,
                PageSize = pageSize,
                To = UserName,
                HasRead = false
            };

            var result = _query.Execute();

            totalRecords = result.TotalItems;

            // The projection runs in memory over the already-fetched page.
            var query = from p in result.PageOfResults
                        select new[] { p.Id.ToString(), p.FromName, p.Subject, p.Date.ToString() };

            return query.ToArray();
        }

        public object[] GetMessagesRead(string UserName, int first, int pageSize, out int? totalRecords)
        {
            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentException("UserName is null or empty");

            var _query = new PagedMessageReceivedSearch(Session)
            {
                First = first,
                PageSize = pageSize,
                To = UserName,
                HasRead = true
            };

            var result = _query.Execute();

            totalRecords = result.TotalItems;

            var query = from p in result.PageOfResults
                        select new[] { p.Id.ToString(), p.FromName, p.Subject, p.Date.ToString() };

            return query.ToArray();
        }

        /// <summary>
        /// Same paging as the inbox lists, filtered on the sender's name instead of the
        /// recipient's.
        /// </summary>
        public object[] GetMessagesSent(string UserName, int first, int pageSize, out int? totalRecords)
        {
            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentException("UserName is null or empty");

            var _query = new PagedMessageSentSearch(Session)
            {
                First = first,
                PageSize = pageSize,
                From=UserName
            };

            var result = _query.Execute();

            totalRecords = result.TotalItems;


            // The second column holds the recipient here, where the inbox lists put the sender.
            var query = from p in result.PageOfResults
                        select new[] { p.Id.ToString(), p.ToName, p.Subject, p.Date.ToString() };

            return query.ToArray();
        }
       

        
    }

    
}
