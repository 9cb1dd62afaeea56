/*
 * Implements project membership checks, admin lookups, paged project listing and process tracking
 * over the NHibernate session held in Session. Every method reads that session, so it must be
 * assigned before any call. Lookups use Get by id or LINQ queries filtered on the project id.
 * Writes change loaded entities and pass them to Update or Delete on the same session. Listing
 * hands its criteria to PagedProjectBriefSearch and flattens each result into strings.
 */
namespace DALDAVAN.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using NHibernate;
    using NHibernate.Criterion;
    using DALDAVAN.Services.Query;
    using DALDAVAN.ViewModels;
    using NHibernate.Linq;
    public class ProjectServices : IProjectServices, IHasSession
    {
        public ISession Session { get; set; }

        public bool IsUserInProject(string UserName , Guid projectid)
        {
            // Filtering on the primary key yields at most one row, so a count of 1 means the
            // project exists and has a member with exactly this user name; an unknown project
            // gives 0 and false.
            var r = Session.Query<Project>().Where(p => p.Id == projectid && p.Users.Any(u => u.UserName == UserName)).Count();
            return r == 1;
        }


        public Project GetProjectById(Guid projectid)
        {
            return Session.Get<Project>(projectid);
        }


        public bool IsUserAdminOfProject(string username, Guid projectId)
        {
            // Same pattern as IsUserInProject, but it matches only the project's single
            // Administrator.
            var r = Session.Query<Project>().Where(p => p.Id == projectId &&
                p.Administrator.UserName == username).Count();
            return r == 1;
        }

        public string GetAdminName(Guid projectId)
        {
            // SingleOrDefault returns null when no project has this id.
            return Session.Query<Project>().Where(p1 => p1.Id == projectId).
                Select(p1 => p1.Administrator.UserName).SingleOrDefault();
        }

        public List<User> GetMembers(Guid projectId)
        {
            // Assumes the project exists: an unknown id leaves p null, and the ToList call then
            // throws.
            var p = Session.Get<Project>(projectId);
            return p.Users.ToList();
        }

        public void RemoveJoinRequest(Guid id)
        {
            var r = Session.Get<ProjectJoinRequest>(id);
            Session.Delete(r);
        }


        public object[] List(int first, int pageSize, out int? totalRecords , string namesearch)
        {
            // Entry criteria for paged search...
            var s = new PagedProjectBriefSearch(Session);
            s.Name = namesearch;
            s.First = first;
            s.PageSize = pageSize;
            // Newest projects come first.
            s.Sort = SortColumn.CreatedDateDesc;

            var results = s.Execute();
            // TotalItems is the search's total count, which can be larger than the page returned
            // here.
            totalRecords = results.TotalItems;
            // Each project becomes six strings in fixed order: id, name, specialized field,
            // primary designer, responsible officer, and creation date formatted as yyyy-MM-dd.
            return results.PageOfResults.Select(p => new string[] { p.Id.ToString(), p.Name, p.SpecializedField, p.PrimaryDesigner,
                p.ResponsibleOfficer,p.CreatedDate.ToString("yyyy-MM-dd")}).ToArray();
        }


        public IEnumerable<ProjectProcess> GetProcess(Guid projectId)
        {
            var p = Session.Get<Project>(projectId);
            // A missing project yields null rather than an empty sequence.
            if (p != null)
                return p.ProjectProcesses;
            return null;
        }

        public void AddProcess(Guid projectId, ProjectProcess process)
        {
            var p = Session.Get<Project>(projectId);
            // An unknown project id makes the call do nothing and raise no error.
            if (p != null)
            {
                // Both sides of the association are set before Update so the process and the
                // project's collection agree; CreatedDate uses local server time.
                process.CreatedDate = DateTime.Now;
                process.Project = p;
                p.ProjectProcesses.Add(process);
                Session.Update(p);
            }
        }

        public void RemoveProcess(Guid projectId , Guid processId)
        {
            var p = Session.Get<Project>(projectId);
            if (p != null)
            {
                var proc = Session.Get<ProjectProcess>(processId);
                // Removes the process from the loaded project's collection, then saves the
                // project.
                p.ProjectProcesses.Remove(proc);
                Session.Update(p);
            }
        }

        public void ApproveProcess(Guid projectId , Guid ProcessId)
        {
            var p = Session.Get<ProjectProcess>(ProcessId);
            // The process is found by its own id alone; it is marked passed and CheckDate is
            // stamped with local time.
            p.IsPassed = true;
            p.CheckDate = DateTime.Now;
            Session.Update(p);
        }
    }
}
