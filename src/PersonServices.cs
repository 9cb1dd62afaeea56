/*
 * Provides person-info persistence on ServicesBase<PersonInfo>, exported through MEF as
 * IPersonServices. It adds its own update, which merges a caller's object, and a list that pages
 * matches into string rows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

using DALDAVAN.IServices;
using DALDAVAN.Models;
using DALDAVAN.ViewModels;
using DALDAVAN.Services.Query;

namespace DALDAVAN.Services
{
    /// <summary>
    /// 用户服务
    /// </summary>
    [Export(typeof(IPersonServices))]
    public class PersonServices : ServicesBase<PersonInfo>, IPersonServices
    {
        public override void Update(PersonInfo info)
        {
            
            var model = Session.Get<PersonInfo>(info.Id);
            // The incoming object takes the stored Version, so Merge treats it as current and
            // copies its state onto the session's instance.
            info.Version = model.Version;

            Session.Merge(info);
        }

        public override object[] List(int first, int pageSize, out int? totalRecords, string key)
        {
            var search = new PagedPersonInfoSearch(Session) { First = first, PageSize = pageSize, Key = key };
            var result = search.Execute();
            totalRecords = result.TotalItems;

            // Each row has nine columns. The birthday is the year and unpadded month, so a July
            // birthday shows as "-7".
            var models = from p in result.PageOfResults
                         select new string[] 
                            { 
                                p.Id.ToString(), 
                                p.Name, 
                                p.Gender.ToString(),
                                p.BirthDay.Value.Year + "-"+ p.BirthDay.Value.Month, 
                                p.TechnicalTitle, 
                                p.HighestDegree, 
                                p.Major, 
                                p.Occupation,  
                                p.UserName
                            };
            return models.ToArray();
        }

        /// <summary>
        /// Maps a person to the create/update view model as text, with the birthday written as
        /// zero-padded year-month-day.
        /// </summary>
        private static PersonInfoCreateUpdateModel Build(PersonInfo p)
        {
            return new PersonInfoCreateUpdateModel 
            { 
                Name = p.Name,
                Gender = p.Gender.ToString(),
                BirthDay = p.BirthDay.Value.ToString("yyyy-MM-dd"),
                HighestDegree = p.HighestDegree,
                Major = p.Major,
                Occupation = p.Occupation,
                TechnicalTitle = p.TechnicalTitle,
            };
        }
    }
}
