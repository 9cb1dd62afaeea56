/*
 * Pages the conference report records that belong to one project, selected by ProjectId.
 */
using System;
using NHibernate;
using NHibernate.Criterion;
using DALDAVAN.Models;

namespace DALDAVAN.Services.Query
{
    /// <summary>
    /// 获取会议报道信息列表
    /// </summary>
    public class PagedReportInfoSearch : PagedQueryOverBase<ConferenceReportInfo>
    {
        public PagedReportInfoSearch(ISession session)
            : base(session)
        { 

        }

        private Guid _projectId;
        public Guid ProjectId
        {
            get { return this._projectId; }
            set { this._projectId = value; }
        }

        protected override IQueryOver<ConferenceReportInfo, ConferenceReportInfo> Filter(IQueryOver<ConferenceReportInfo, ConferenceReportInfo> query)
        {
            // Only equality on ProjectId is applied here. No ordering is added, so page order is
            // whatever the base query and the database give.
            return query.Where(r => r.ProjectId == ProjectId);
        }
    }
}
