/*
 * Serves conference reports on top of DocServicesBase. It adds a paged listing of one project's
 * report records, built on PagedReportInfoSearch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DALDAVAN.IServices;
using DALDAVAN.Models;
using DALDAVAN.Services.Query;
using System.Linq.Expressions;

namespace DALDAVAN.Services
{
    /// <summary>
    /// 服务：会议报道管理
    /// </summary>
    [Export(typeof(IReportServices))]
    public class ReportServices : DocServicesBase<ConferenceReportInfo, ConferenceReportFile>, IReportServices
    {
        #region IReportServices 成员

        /// <summary>
        /// 获取会议报道的信息列表
        /// </summary>
        /// <param name="projectId">项目ID</param>
        /// <param name="start"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public IEnumerable<ConferenceReportInfo> GetReportInfoList(Guid projectId, int start, int pageSize, out int? totalRecords)
        {

            //构造查询条件
            var search = new PagedReportInfoSearch(Session) { ProjectId = projectId, First = start, PageSize = pageSize };

            //构造查询
            var result = search.Execute();

            //输出参数
            totalRecords = result.TotalItems;

            // Only the requested page is returned, while totalRecords carries the search's
            // TotalItems, so a caller can work out page links from start and pageSize.
            return result.PageOfResults;

        }

        #endregion
    }
}
