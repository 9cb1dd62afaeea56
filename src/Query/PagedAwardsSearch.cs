/*
 * Pages awards whose name contains Key, ignoring case, or all awards when Key is empty, newest
 * Year first; the base class adds paging and an Id tie-break.
 */
using NHibernate;
using DALDAVAN.Models;
using DALDAVAN.Services.Query.Lambdas;

namespace DALDAVAN.Services.Query
{
    internal class PagedAwardsSearch : PagedQueryOverBase<Award>
    {
        public PagedAwardsSearch(ISession session) : base(session)
        {
        }

        public string Key { get; set; }

        protected override IQueryOver<Award, Award> Filter(IQueryOver<Award, Award> query)
        {
            return query.NameContains(a => a.Name, Key).OrderBy(a => a.Year).Desc;
        }
    }
}
