namespace DALDAVAN.Services.Query.Lambdas
{
    using System;
    using System.Linq.Expressions;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Filters and orders that several paged searches share.
    /// </summary>
    public static class QueryOverLambdas
    {
        /// <summary>
        /// Rows whose name contains key, ignoring case; all rows when key is null or empty.
        /// </summary>
        public static IQueryOver<T, T> NameContains<T>(this IQueryOver<T, T> query, Expression<Func<T, object>> name, string key)
        {
            return string.IsNullOrEmpty(key) ? query : query.WhereRestrictionOn(name).IsInsensitiveLike(key, MatchMode.Anywhere);
        }

        public static IQueryOver<T, T> SortBy<T>(this IQueryOver<T, T> query, SortColumn sort, Expression<Func<T, object>> name, Expression<Func<T, object>> createdDate)
        {
            if (sort == SortColumn.Name)
                return query.OrderBy(name).Asc;
            return sort == SortColumn.CreatedDateAsc ? query.OrderBy(createdDate).Asc : query.OrderBy(createdDate).Desc;
        }
    }
}
