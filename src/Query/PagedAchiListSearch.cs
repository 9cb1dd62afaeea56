using NHibernate;
using DALDAVAN.Models;
using DALDAVAN.Services.Query.Lambdas;

namespace DALDAVAN.Services.Query
{
    public class PagedAchiListSearch : PagedQueryOverBase<Achievement>
    {
        private string name;
        private SortColumn sort;

        /// <summary>
        /// Name reads and writes the name field; no value, null included, is checked or
        /// rejected here.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public SortColumn Sort
        {
            get { return sort; }
            set { sort = value; }
        }
        public PagedAchiListSearch(ISession session) : base(session)
        {

        }

        protected override IQueryOver<Achievement, Achievement> Filter(IQueryOver<Achievement, Achievement> query)
        {
            return query.NameContains(a => a.Name, Name).SortBy(Sort, a => a.Name, a => a.CreatedDate);
        }
    }
}
