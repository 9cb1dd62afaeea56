namespace DALDAVAN.Services.Query
{
    using System.Collections.Generic;
    using NHibernate;
    using NHibernate.Criterion;

    public class PagedResult<T>
    {
        /// <summary>
        /// The number of all matches, not only of this page.
        /// </summary>
        public int TotalItems { get; set; }

        public IList<T> PageOfResults { get; set; }
    }

    /// <summary>
    /// A paged QueryOver search: each search applies its own filter and order in Filter, and
    /// the rows are then ordered by Id too, so that pages stay stable.
    /// </summary>
    public abstract class PagedQueryOverBase<T> : IPagedQuery<T> where T : class
    {
        private readonly ISession _session;

        protected PagedQueryOverBase(ISession session)
        {
            _session = session;
        }

        /// <summary>
        /// Zero-based offset of the first match returned.
        /// </summary>
        public int First { get; set; }

        public int PageSize { get; set; }

        protected abstract IQueryOver<T, T> Filter(IQueryOver<T, T> query);

        public PagedResult<T> Execute()
        {
            var query = Filter(_session.QueryOver<T>());
            var total = query.RowCount();
            query.UnderlyingCriteria.AddOrder(Order.Asc(Projections.Id()));
            return new PagedResult<T> { TotalItems = total, PageOfResults = query.Skip(First).Take(PageSize).List() };
        }
    }
}
