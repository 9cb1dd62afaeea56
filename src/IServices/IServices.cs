/*
 * Contracts for the data services the web layer calls, each covering one area: membership,
 * messages, projects, achievements and their awards, people, organizations, conference reports and
 * document search. Every one of the nine service interfaces extends IHasSession. A caller
 * therefore obtains a service, for example from the MEF container, sets its NHibernate session and
 * only then calls it. The list methods share one paging shape: a start, a page size, an out total
 * and a search key, with each row returned as an element of an object array.
 */
namespace DALDAVAN.IServices
{
    using System;
    using System.Collections.Generic;
    using System.Web.Security;
    using DALDAVAN.Models;
    using DALDAVAN.Services.Query;
    using DALDAVAN.ViewModels;
    using NHibernate;

    /// <summary>
    /// The caller hands each service its NHibernate session through this property.
    /// </summary>
    public interface IHasSession
    {
        /// <summary>
        /// May stay null for calls that fail their argument checks, as the tests rely on; any call
        /// that reaches the database needs it set first.
        /// </summary>
        ISession Session { get; set; }
    }

    public interface IMembershipServices : IHasSession
    {
        bool IsUserExist(string username);
        /// <summary>
        /// Returns Success, or DuplicateUserName for a taken name, rather than throwing; a blank
        /// argument throws ArgumentException naming that parameter.
        /// </summary>
        MembershipCreateStatus CreateUser(string userName, string password, string email);
    }

    public interface IMessageServices : IHasSession
    {
        void SendRemovedFromProjectMessage(string username, Guid projectid);
        void SendProjectJoinMessage(string username, Guid projectid, string message);
        void SendJoinRequestApproveMessage(string _to, string projectname);
        void SendJoinRequestRejectMessage(string _to, string projectname);
        void SendMessage(SendMessageModel model);
        void SendMessage(string _to, string _from, string _subject, string _content);
        MessageSentForRead GetMessageSent(Guid id);
        /// <summary>
        /// The message tests count a received message as read after it has been fetched through
        /// this method.
        /// </summary>
        MessageReceivedForRead GetMessageReceived(Guid id);
        void DeleteMessageSent(Guid id);
        void DeleteMessageReceived(Guid id);
        int GetMessagesUnReadCount(string username);
        int GetMessagesReadCount(string UserName);
        int GetMessagesSentCount(string UserName);
        object[] GetMessagesUnRead(string UserName, int first, int pageSize, out int? totalRecords);
        object[] GetMessagesRead(string UserName, int first, int pageSize, out int? totalRecords);
        object[] GetMessagesSent(string UserName, int first, int pageSize, out int? totalRecords);
    }

    public interface IProjectServices : IHasSession
    {
        bool IsUserInProject(string UserName, Guid projectid);
        Project GetProjectById(Guid projectid);
        bool IsUserAdminOfProject(string username, Guid projectId);
        string GetAdminName(Guid projectId);
        List<User> GetMembers(Guid projectId);
        void RemoveJoinRequest(Guid id);
        object[] List(int first, int pageSize, out int? totalRecords, string namesearch);
        IEnumerable<ProjectProcess> GetProcess(Guid projectId);
        void AddProcess(Guid projectId, ProjectProcess process);
        void RemoveProcess(Guid projectId, Guid processId);
        void ApproveProcess(Guid projectId, Guid ProcessId);
    }

    public interface IAchievementServices : IHasSession
    {
        IEnumerable<Award> GetAwards(Guid achiId);
        /// <summary>
        /// RemoveAward only unlinks an award: the editing tests expect the Award row to remain
        /// afterwards.
        /// </summary>
        void AddAward(Guid achiId, Award award);
        void RemoveAward(Guid achiId, Guid awardId);
        object[] List(int first, int pageSize, out int? totalRecords, string key);
        object[] List(int first, int pageSize, out int? totalRecords, string key, SortColumn sort);
        void Save(Achievement achi);
        void Delete(Guid id);
        void Update(Achievement achieve);
    }

    public interface IAwardServices : IHasSession
    {
        void Update(Award award);
        object[] List(int first, int pageSize, out int? totalRecords, string key);
    }

    public interface IPersonServices : IHasSession
    {
        void Update(PersonInfo info);
        object[] List(int first, int pageSize, out int? totalRecords, string key);
    }

    public interface IOrganizationServices : IHasSession
    {
        void Update(Organization o);
        object[] List(int first, int pageSize, out int? totalRecords, string key);
    }

    public interface IReportServices : IHasSession
    {
        IEnumerable<ConferenceReportInfo> GetReportInfoList(Guid projectId, int start, int pageSize, out int? totalRecords);
    }

    public interface ISearchServices : IHasSession
    {
        IEnumerable<DocumentInfo> ProDocSearch(Guid projectId, int start, int pageSize, out int? totalRecords, string key);
        IEnumerable<ConferenceReportInfo> ReportSearch(Guid projectId, int start, int pageSize, out int? totalRecords, string key);
        IEnumerable<DocumentInfo> AchiDocSearch(Guid AchiId, int start, int pageSize, out int? totalRecords, string key);
    }
}
