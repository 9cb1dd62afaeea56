using NHibernate;

namespace DALDAVAN.Services.Query
{
    public enum SortColumn
    {
        CreatedDateAsc,
        CreatedDateDesc,
        Name        
    }

    public interface IQuery<TResult>
    {
        TResult Execute();
    }

      /// <summary>
      /// Paged searches return a PagedResult&lt;T&gt; and choose their window with First and
      /// PageSize.
      /// </summary>
      public interface IPagedQuery<T> : IQuery<PagedResult<T>>
      {
          /// <summary>
          /// First element to return
          /// </summary>
          int First { get; set; }
          /// <summary>
          /// Page size returned
          /// </summary>
          int PageSize { get; set; }
      }
}
