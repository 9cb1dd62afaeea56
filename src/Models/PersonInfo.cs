/*
 * A person's profile as an NHibernate entity, with a Version column alongside the personal fields.
 */
namespace DALDAVAN.Models
{
    using System;

    public class PersonInfo
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Gender { get; set; }
        public virtual DateTime? BirthDay { get; set; }
        public virtual string TechnicalTitle { get; set; }
        public virtual string HighestDegree { get; set; }
        public virtual string Major { get; set; }
        public virtual string Occupation { get; set; }
        public virtual string UserName { get; set; }
        /// <summary>
        /// The update test expects 2 here after one save and one update.
        /// </summary>
        public virtual int Version { get; set; }
    }
}
