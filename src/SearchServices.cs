/*
 * Runs keyword searches over document and conference report files with native SQL through the
 * NHibernate session, returning the matching info entities one page at a time. The three methods
 * follow one pattern: bind a scope id and the key, and map the selected info columns to the
 * entity. They then load every match, count the matches and page them in memory.
 */
namespace DALDAVAN.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using DALDAVAN.Services.Query;
    using System.Linq.Expressions;
    using NHibernate;

    [Export(typeof(ISearchServices))]
    public class SearchServices : ISearchServices
    {

        public ISession Session { get; set; }
        
        public IEnumerable<DocumentInfo> ProDocSearch(Guid projectId, int start, int pageSize, out int? totalRecords, string key)
        {
            // Matching happens in the database through its Contains predicate on the file's Doc
            // column. Only the info table's columns are selected, so AddEntity can map them to
            // DocumentInfo.
            string sql = "SELECT docinfo.* FROM DocumentInfo docinfo INNER JOIN DocFile docfile ON docinfo.FileId = docfile.Id WHERE docfile.ProjectId = :projectId AND Contains(docfile.Doc, :key)";
            var query = Session.CreateSQLQuery(sql);
            query.SetGuid("projectId", projectId);
            query.SetString("key", key);
            query.AddEntity(typeof(DocumentInfo));
            // All matches are loaded before paging. With 35 matches, start 20 and pageSize 10,
            // this yields matches 21 to 30 and totalRecords 35.
            var result = query.List<DocumentInfo>();
            totalRecords = result.Count();
            return result.Skip(start).Take(pageSize);
        }

        public IEnumerable<ConferenceReportInfo> ReportSearch(Guid projectId, int start, int pageSize, out int? totalRecords, string key)
        {
            // Same pattern over the conference report tables, scoped by project.
            string sql = "SELECT docinfo.* FROM ConferenceReportInfo docinfo INNER JOIN ConferenceReportFile docfile ON docinfo.FileId = docfile.Id WHERE docfile.ProjectId = :projectId AND Contains(docfile.Doc, :key)";
            var query = Session.CreateSQLQuery(sql);
            query.SetGuid("projectId", projectId);
            query.SetString("key", key);
            query.AddEntity(typeof(ConferenceReportInfo));
            var result = query.List<ConferenceReportInfo>();
            totalRecords = result.Count();
            return result.Skip(start).Take(pageSize);
        }

        public IEnumerable<DocumentInfo> AchiDocSearch(Guid AchiId, int start, int pageSize, out int? totalRecords, string key)
        {
            // Scoped by the file's AchievementId instead of ProjectId.
            string sql = "SELECT docinfo.* FROM DocumentInfo docinfo INNER JOIN DocFile docfile ON docinfo.FileId = docfile.Id WHERE docfile.AchievementId = :AchievementId AND Contains(docfile.Doc, :key)";
            var query = Session.CreateSQLQuery(sql);
            query.SetGuid("AchievementId", AchiId);
            query.SetString("key", key);
            query.AddEntity(typeof(DocumentInfo));
            var result = query.List<DocumentInfo>();
            totalRecords = result.Count();
            return result.Skip(start).Take(pageSize);
        }
    }
}
