/*
 * An organization's contact and location details as an NHibernate entity; the editing tests update
 * one by Id and then find it with a name search.
 */
namespace DALDAVAN.Models
{
    using System;

    public class Organization
    {
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string ContactPerson { get; set; }
        public virtual string Tel { get; set; }
        public virtual string OrganizationType { get; set; }
        public virtual string ProvinceMinistry { get; set; }
        public virtual string Location { get; set; }
        public virtual string Postalcode { get; set; }
        public virtual string MailingAddress { get; set; }
        public virtual string Email { get; set; }
    }
}
