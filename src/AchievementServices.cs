/*
 * Reads and changes achievements and their award collections through an NHibernate session, and
 * pages achievement lists into string rows for display. Every method works on the Session
 * property, which must be assigned before any call. Changes are handed to Session.Save, Update or
 * Delete, and nothing here flushes or commits.
 */
namespace DALDAVAN.Services
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using NHibernate;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using DALDAVAN.Services.Query;
    public class AchievementServices : IAchievementServices
    {
        public ISession Session { get; set; }

        public IEnumerable<Award> GetAwards(Guid achiId)
        {
            var model = Session.Get<Achievement>(achiId);
            return model.Awards;
        }

        public void AddAward(Guid achiId, Award award)
        {
            var model = Session.Get<Achievement>(achiId);
            // The award is attached through the owner's collection rather than saved on its own,
            // and then the owner is passed to Update.
            model.Awards.Add(award);
            Session.Update(model);
        }

        public void RemoveAward(Guid achiId, Guid awardId)
        {
            var model = Session.Get<Achievement>(achiId);
            // The query is deferred, so Count() and First() each run it over Awards. Only the
            // first award with a matching id is removed, and with no match the collection is left
            // unchanged but Update still runs.
            var awards = from a in model.Awards where a.Id == awardId select a;
            if (awards.Count() > 0)
            {
                model.Awards.Remove(awards.First());
            }
            Session.Update(model);
        }


        /// <summary>
        /// Pages achievements filtered by key through the search's Name, newest first by creation
        /// date. Each row holds the id, name, mission origin, person, organization and the creation
        /// date as zero-padded year-month-day text.
        /// </summary>
        public object[] List(int first, int pageSize, out int? totalRecords, string key)
        {
            var search = new PagedAchiListSearch(Session) { First = first, Name = key, PageSize = pageSize, Sort = SortColumn.CreatedDateDesc };
            var result = search.Execute();
            totalRecords = result.TotalItems;

            var models = from a in result.PageOfResults
                         select new string[]
                         {
                             a.Id.ToString(),
                             a.Name,
                             a.MissionOrigin,
                             a.PrimaryCompletePerson,
                             a.PrimaryCompleteOrganization,
                             a.CreatedDate.ToString("yyyy-MM-dd")
                         };
            return models.ToArray();
        }

        /// <summary>
        /// Produces the same rows as the overload above, but the caller picks the sort column
        /// instead of the fixed creation-date-descending order.
        /// </summary>
        public object[] List(int first, int pageSize, out int? totalRecords, string key, SortColumn sort)
        {
            var search = new PagedAchiListSearch(Session) { First = first, Name = key, PageSize = pageSize ,Sort = sort};
            var result = search.Execute();
            totalRecords = result.TotalItems;

            var models = from a in result.PageOfResults
                         select new string[]
                         {
                             a.Id.ToString(),
                             a.Name,
                             a.MissionOrigin,
                             a.PrimaryCompletePerson,
                             a.PrimaryCompleteOrganization,
                             a.CreatedDate.ToString("yyyy-MM-dd")
                         };
            return models.ToArray();
        }

        public void Save(Achievement achi)
        {
            Session.Save(achi);
        }

        public void Delete(Guid id)
        {
            var model = Session.Get<Achievement>(id);
            // A missing id is ignored rather than raising an error.
            if(model != null) Session.Delete(model);
        }

        public void Update(Achievement achieve)
        {
            // The caller's values are copied onto the stored achievement, whose awards stay linked.
            var model = Session.Get<Achievement>(achieve.Id);
            // An unknown id leaves everything untouched and raises no error.
            if (model != null)
            {
                model.Name = achieve.Name;
                model.MissionOrigin = achieve.MissionOrigin;
                model.PrimaryCompletePerson = achieve.PrimaryCompletePerson;
                model.PrimaryCompleteOrganization = achieve.PrimaryCompleteOrganization;
                model.CreatedDate = achieve.CreatedDate;
                Session.Update(model);
            }
        }
    }
}
