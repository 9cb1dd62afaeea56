/*
 * Entities for stored documents. The info classes carry only ids, among them a FileId Guid, while
 * DocFile and ConferenceReportFile hold the bytes in Doc. The properties are virtual for
 * NHibernate's proxies.
 */
namespace DALDAVAN.Models
{
    using System;

    public class DocumentInfo
    {
        public virtual Guid Id { get; set; }
        public virtual Guid FileId { get; set; }
    }

    /// <summary>
    /// A stored document's bytes, belonging to a project or to an achievement.
    /// </summary>
    public class DocFile
    {
        public virtual Guid Id { get; set; }
        /// <summary>
        /// Both owner ids are nullable, so a file can leave unset the owner kind it lacks.
        /// </summary>
        public virtual Guid? ProjectId { get; set; }
        public virtual Guid? AchievementId { get; set; }
        public virtual byte[] Doc { get; set; }
    }

    public class ConferenceReportInfo
    {
        public virtual Guid Id { get; set; }
        public virtual Guid ProjectId { get; set; }
        public virtual Guid FileId { get; set; }
    }

    public class ConferenceReportFile
    {
        public virtual Guid Id { get; set; }
        public virtual Guid ProjectId { get; set; }
        public virtual byte[] Doc { get; set; }
    }

    public class PictureInfo
    {
        public virtual Guid Id { get; set; }
        public virtual Guid ProjectId { get; set; }
    }
}
