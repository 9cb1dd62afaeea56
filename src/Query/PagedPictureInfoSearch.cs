/*
 * Restricts PictureInfo rows to a single project by matching ProjectId, through the Filter hook of
 * PagedQueryOverBase.
 */
namespace DALDAVAN.Services.Query
{
    using System;
    using System.Linq.Expressions;
    using NHibernate;
    using NHibernate.Linq;
    using NHibernate.Criterion;
    using DALDAVAN.Models;

    class PagedPictureInfoSearch : PagedQueryOverBase<PictureInfo>
    {

        public PagedPictureInfoSearch(ISession session)
            :base(session)
        {            
        }

        public Guid ProjectId { get; set; }

        protected override IQueryOver<PictureInfo, PictureInfo> Filter(IQueryOver<PictureInfo, PictureInfo> query)
        {
            // No ordering is added here, so the row order is whatever the rest of the query
            // produces.
            return query.Where(p => p.ProjectId == ProjectId);
        }
    }
}
