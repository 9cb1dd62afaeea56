/*
 * Checks the search service's text searches, which find stored files whose UTF-8 bytes contain a
 * key and return the matching info rows. Each test saves matching files, non-matching files and
 * matching files under a different project or achievement id. It expects only the first kind back,
 * with total counting all matches and the offset and count paging them.
 */
namespace DALDAVAN.Tests
{
    using System;
    using System.Linq;
    using System.Text;
    using DALDAVAN.Models;
    using DALDAVAN.Services;
    using Xunit;

    [Collection("db")]
    public class SearchTests
    {
        private readonly Db db;

        public SearchTests(Db db)
        {
            this.db = db;
        }

        private static byte[] Doc(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Saves the file first so its generated id can be stored on the DocumentInfo; the
        /// DocumentInfo id is returned because the search results carry that id.
        /// </summary>
        private Guid SaveDocument(Guid? projectId, Guid? achievementId, string text)
        {
            return db.Run(s =>
            {
                var fileId = (Guid)s.Save(new DocFile { ProjectId = projectId, AchievementId = achievementId, Doc = Doc(text) });
                return (Guid)s.Save(new DocumentInfo { FileId = fileId });
            });
        }

        [Fact]
        public void ProjectDocumentsHoldingTheKey()
        {
            Guid project = Guid.NewGuid(), other = Guid.NewGuid();
            var hits = new[] { "湿地调查报告", "关于湿地的记录", "湿地 wetland" }.Select(t => SaveDocument(project, null, t)).ToList();
            SaveDocument(project, null, "森林调查");
            // Holds the key but belongs to another project, so it must be left out.
            SaveDocument(other, null, "湿地");
            int? total = null;
            var all = db.Run(s => new SearchServices { Session = s }.ProDocSearch(project, 0, 10, out total, "湿地").Select(d => d.Id).ToList());
            Assert.Equal(3, total);
            // Both sides are sorted before comparing because the test does not fix the search
            // order.
            Assert.Equal(hits.OrderBy(id => id), all.OrderBy(id => id));
            var second = db.Run(s => new SearchServices { Session = s }.ProDocSearch(project, 2, 2, out total, "湿地").Select(d => d.Id).ToList());
            Assert.Equal(3, total);
            // Offset 2 and count 2 over three matches leave one row while total still counts
            // three, and that row must be the third of the earlier result, so the order is stable
            // across calls.
            Assert.Equal(all.Skip(2), second);
        }

        [Fact]
        public void AchievementDocumentsHoldingTheKey()
        {
            Guid achievement = Guid.NewGuid();
            var hit = SaveDocument(null, achievement, "成果鉴定");
            SaveDocument(null, achievement, "其他");
            SaveDocument(null, Guid.NewGuid(), "成果");
            int? total = null;
            var found = db.Run(s => new SearchServices { Session = s }.AchiDocSearch(achievement, 0, 10, out total, "成果").ToList());
            Assert.Equal(hit, Assert.Single(found).Id);
        }

        [Fact]
        public void ConferenceReportsHoldingTheKey()
        {
            Guid project = Guid.NewGuid();
            var hit = db.Run(s =>
            {
                Guid other = Guid.NewGuid();
                // This report is on the project but its file lacks the key, so only the last
                // report should match.
                s.Save(new ConferenceReportInfo { ProjectId = project, FileId = (Guid)s.Save(new ConferenceReportFile { ProjectId = project, Doc = Doc("minutes") }) });
                s.Save(new ConferenceReportInfo { ProjectId = other, FileId = (Guid)s.Save(new ConferenceReportFile { ProjectId = other, Doc = Doc("会议") }) });
                // The returned id is the info row's, which is what ReportSearch results are
                // compared against.
                return s.Save(new ConferenceReportInfo { ProjectId = project, FileId = (Guid)s.Save(new ConferenceReportFile { ProjectId = project, Doc = Doc("会议纪要") }) });
            });
            int? total = null;
            var found = db.Run(s => new SearchServices { Session = s }.ReportSearch(project, 0, 10, out total, "会议").ToList());
            Assert.Equal(hit, Assert.Single(found).Id);
        }
    }
}
