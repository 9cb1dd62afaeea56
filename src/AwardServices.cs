/*
 * Provides award persistence on top of ServicesBase<Award>, exported through MEF as
 * IAwardServices, with its own update and list behaviour.
 */
namespace DALDAVAN.Services
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using DALDAVAN.IServices;
    using DALDAVAN.Models;
    using DALDAVAN.Services.Query;
    using System.Linq.Expressions;

    [Export(typeof(IAwardServices))]
    public class AwardServices : ServicesBase<Award>,IAwardServices
    {
        public override void Update(Award award)
        {
            // Only the name, type, level and year are copied onto the stored award, and an unknown
            // id does nothing.
            Award model = Session.Get<Award>(award.Id);
            if (model != null)
            {
                model.Name = award.Name;
                model.AwardType = award.AwardType;
                model.AwardLevel = award.AwardLevel;
                model.Year = award.Year;
                Session.Update(model);
            }
        }

        public override object[] List(int first, int pageSize, out int? totalRecords, string key)
        {
            var search = new PagedAwardsSearch(Session) { First = first, PageSize = pageSize, Key = key };
            var result = search.Execute();
            totalRecords = result.TotalItems;

            // Each row is the id, name, year-month, type and level. The month is not padded, so
            // March shows as "-3", not "-03".
            var models = from a in result.PageOfResults
                         select new string[]
                         {
                             a.Id.ToString(),
                             a.Name,
                             a.Year.Year + "-"+a.Year.Month,
                             a.AwardType,
                             a.AwardLevel
                         };
            return models.ToArray();
        }
    }


}
