/*
 * Adapts a paged ProjectBrief query on an NHibernate session by adding a name condition and a sort
 * order; Filter reads Name and Sort when it runs, so set both before then.
 */
using NHibernate;
using NHibernate.Criterion;
using DALDAVAN.Models;
using DALDAVAN.Services.Query.Lambdas;

namespace DALDAVAN.Services.Query
{
    internal class PagedProjectBriefSearch : PagedQueryOverBase<ProjectBrief>
    {
        private string m_name;
        private SortColumn m_sort;

        public PagedProjectBriefSearch(ISession session)
            : base(session)
        {
        }

        public string Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        public SortColumn Sort
        {
            get { return this.m_sort; }
            set { this.m_sort = value; }
        }

        protected override IQueryOver<ProjectBrief, ProjectBrief> Filter(IQueryOver<ProjectBrief, ProjectBrief> query)
        {
            // Name feeds the condition on p.Name, and Sort chooses between p.Name and
            // p.CreatedDate as the ordering key.
            return query.NameContains(p => p.Name, Name).SortBy(Sort, p => p.Name, p => p.CreatedDate);
        }
    }
}
