/*
 * Project entities: a project with its administrator, member users and process steps; a lighter
 * class holding only the list's columns; and join requests that carry nothing but an id.
 */
namespace DALDAVAN.Models
{
    using System;
    using System.Collections.Generic;

    public class Project
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string SpecializedField { get; set; }
        public virtual string PrimaryDesigner { get; set; }
        public virtual string ResponsibleOfficer { get; set; }
        public virtual DateTime CreatedDate { get; set; }
        /// <summary>
        /// The message tests save a project with only this user set, and expect join-request
        /// notifications to reach that user.
        /// </summary>
        public virtual User Administrator { get; set; }
        public virtual IList<User> Users { get; set; } = new List<User>();
        /// <summary>
        /// Both lists start empty, so a new project can take members and steps before it is saved.
        /// </summary>
        public virtual IList<ProjectProcess> ProjectProcesses { get; set; } = new List<ProjectProcess>();
    }

    /// <summary>
    /// The project list's read-only view of the Project table.
    /// </summary>
    public class ProjectBrief
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string SpecializedField { get; set; }
        public virtual string PrimaryDesigner { get; set; }
        public virtual string ResponsibleOfficer { get; set; }
        public virtual DateTime CreatedDate { get; set; }
    }

    public class ProjectProcess
    {
        public virtual Guid Id { get; set; }
        public virtual Project Project { get; set; }
        public virtual DateTime CreatedDate { get; set; }
        public virtual bool IsPassed { get; set; }
        public virtual DateTime? CheckDate { get; set; }
    }

    public class ProjectJoinRequest
    {
        public virtual Guid Id { get; set; }
    }
}
