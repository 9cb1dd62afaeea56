/*
 * Supplies the filter for a paged PersonInfo query: records whose Name matches Key through
 * NameContains, in ascending Name order.
 */
using NHibernate;
using NHibernate.Criterion;
using DALDAVAN.Models;
using DALDAVAN.Services.Query.Lambdas;

namespace DALDAVAN.Services.Query
{
    internal class PagedPersonInfoSearch : PagedQueryOverBase<PersonInfo>
    {
        private string _key;

        public PagedPersonInfoSearch(ISession session) : base(session)
        {

        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        protected override IQueryOver<PersonInfo, PersonInfo> Filter(IQueryOver<PersonInfo, PersonInfo> query)
        {
            // The order is fixed here, and this search offers no caller-chosen sort column.
            return query.NameContains(p => p.Name, Key).OrderBy(p => p.Name).Asc;
        }
    }
}
