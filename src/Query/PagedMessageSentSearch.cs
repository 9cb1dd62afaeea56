/*
 * Narrows the sent-message query to a single sender, newest first, through the Filter hook of
 * PagedQueryOverBase.
 */
namespace DALDAVAN.Services.Query
{
    using System.Linq.Expressions;
    using NHibernate;
    using NHibernate.Linq;
    using NHibernate.Criterion;
    using DALDAVAN.Models;

    class PagedMessageSentSearch : PagedQueryOverBase<MessageSent>
    {

        public PagedMessageSentSearch(ISession session)
            :base(session)
        {            
        }

        /// <summary>
        /// Filter reads this when it runs, so set it beforehand; it must equal FromName exactly.
        /// </summary>
        public string From { get; set; }

        protected override IQueryOver<MessageSent, MessageSent> Filter(IQueryOver<MessageSent, MessageSent> query)
        {
            return query.Where(m => m.FromName == From).OrderBy(m => m.Date).Desc;
        }
    }
}
