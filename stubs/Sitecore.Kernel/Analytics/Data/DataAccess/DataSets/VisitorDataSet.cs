// Stand-in for the host's analytics data: a page of a visit (the tracker's current page) with the page
// events registered on it.
using System;
using System.Collections.Generic;
using Sitecore.Analytics.Data;

namespace Sitecore.Analytics.Data.DataAccess.DataSets
{
    public partial class VisitorDataSet
    {
        public partial class PagesRow
        {
            internal PagesRow(string url, Guid itemId)
            {
                Url = url;
                ItemId = itemId;
                DateTime = DateTime.Now;
                PageEvents = new List<PageEventData>();
            }

            public string Url { get; set; }

            public Guid ItemId { get; set; }

            public DateTime DateTime { get; set; }

            internal List<PageEventData> PageEvents { get; private set; }

            public void Register(PageEventData pageEvent)
            {
                PageEvents.Add(pageEvent);
            }

            /// <summary>Whether the page was cancelled, so that it is not recorded.</summary>
            public bool IsCancelled { get; private set; }

            public void Cancel()
            {
                IsCancelled = true;
            }
        }
    }
}
