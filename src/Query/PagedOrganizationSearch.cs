/*
 * Supplies the filter for a paged Organization query: entries whose Name matches Key through
 * NameContains, sorted by Name ascending.
 */
using NHibernate;
using DALDAVAN.Models;
using DALDAVAN.Services.Query.Lambdas;

namespace DALDAVAN.Services.Query
{
    internal class PagedOrganizationSearch : PagedQueryOverBase<Organization>
    {
        private string _key;

        public PagedOrganizationSearch(ISession session) : base(session)
        {

        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        protected override IQueryOver<Organization, Organization> Filter(IQueryOver<Organization, Organization> query)
        {
            // Key is read when Filter runs, not when it is set, so its value at that moment
            // decides the match.
            return query.NameContains(o => o.Name, Key).OrderBy(o => o.Name).Asc;
        }
    }
}
