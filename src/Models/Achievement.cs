/*
 * NHibernate entities for an achievement and the awards linked to it. Every property is virtual so
 * that NHibernate can substitute lazy-loading proxies.
 */
namespace DALDAVAN.Models
{
    using System;
    using System.Collections.Generic;

    public class Award
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string AwardType { get; set; }
        public virtual string AwardLevel { get; set; }
        public virtual DateTime Year { get; set; }
    }

    public class Achievement
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string MissionOrigin { get; set; }
        public virtual string PrimaryCompletePerson { get; set; }
        public virtual string PrimaryCompleteOrganization { get; set; }
        public virtual DateTime CreatedDate { get; set; }
        /// <summary>
        /// Starts empty, so awards can be added before the first save.
        /// </summary>
        public virtual IList<Award> Awards { get; set; } = new List<Award>();
    }
}
