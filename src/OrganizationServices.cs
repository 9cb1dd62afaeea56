/*
 * Supplies the organization-specific listing and update behavior on top of the generic
 * ServicesBase service. List runs a keyword-filtered paged search and flattens each organization
 * into ten strings, and Update applies the caller's data only to an organization that already
 * exists.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using DALDAVAN.IServices;
using DALDAVAN.Models;
using DALDAVAN.Services.Query;

namespace DALDAVAN.Services
{
    public class OrganizationServices : ServicesBase<Organization>, IOrganizationServices
    {
        

        /// <summary>
        /// key is handed to the search object as its Key filter, and totalRecords receives its
        /// unpaged total.
        /// </summary>
        public override object[] List(int first, int pageSize, out int? totalRecords, string key)
        {
            var _query = new PagedOrganizationSearch(Session)
            {
                First = first,
                PageSize = pageSize,
                Key=key
            };

            var result = _query.Execute();

            totalRecords = result.TotalItems;
            // Column order is fixed: id, name, contact person, telephone, type, province or
            // ministry, location, postal code, mailing address and email.
            var query = from a in result.PageOfResults
                        select new[] { a.Id.ToString(), a.Name, a.ContactPerson, a.Tel,a.OrganizationType,
                                        a.ProvinceMinistry,a.Location,a.Postalcode,a.MailingAddress,a.Email };


            return query.ToArray();
        }

        public override void Update(Organization o)
        {
            // The caller's fields are merged onto the stored organization, which keeps its row.
            var org = Session.Get<Organization>(o.Id);
            // When no organization has this id, nothing is saved or created and no error is
            // raised.
            if (org != null)
            {
                Session.Merge(o);
            }
        }
    }
}
