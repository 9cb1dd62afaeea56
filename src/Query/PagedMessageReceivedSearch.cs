/*
 * Pages received messages addressed to one recipient, filtered by read state and ordered newest
 * first by date.
 */
namespace DALDAVAN.Services.Query
{
    using System;
    using NHibernate;
    using NHibernate.Criterion;
    using DALDAVAN.Models;
    internal class PagedMessageReceivedSearch : PagedQueryOverBase<MessageReceived>
    {
        public PagedMessageReceivedSearch(ISession session)
            : base(session)
        {

        }


        private String _to;

        public String To
        {
            get { return this._to; }
            set { this._to = value; }
        }

        /// <summary>
        /// Defaults to false, so a search that never sets HasRead returns only unread messages.
        /// </summary>
        private bool _hasRead;

        public bool HasRead
        {
            get { return this._hasRead; }
            set { this._hasRead = value; }
        }

        protected override IQueryOver<MessageReceived, MessageReceived> Filter(IQueryOver<MessageReceived, MessageReceived> query)
        {
            // Both To and HasRead must be set before the search executes.
            return query.Where(m => m.ToName == To && m.HasRead == HasRead).OrderBy(m => m.Date).Desc;
        }
    }
}
