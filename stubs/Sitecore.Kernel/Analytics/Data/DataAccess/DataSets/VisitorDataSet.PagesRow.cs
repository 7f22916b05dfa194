// Stand-in for the host's analytics data (continued): the other columns of a page of a visit, which a
// page can take from another (BeginEdit ... EndEdit), and a page event registered by its name, text,
// data and data key.
using System;
using Sitecore.Analytics.Data;

namespace Sitecore.Analytics.Data.DataAccess.DataSets
{
    public partial class VisitorDataSet
    {
        public partial class PagesRow
        {
            public Guid PageId { get; set; }

            public Guid VisitId { get; set; }

            public Guid VisitorId { get; set; }

            public int VisitPageIndex { get; set; }

            public Guid DeviceId { get; set; }

            public string ItemLanguage { get; set; }

            public int ItemVersion { get; set; }

            public int Duration { get; set; }

            public string Data { get; set; }

            public string UrlText { get; set; }

            public string RowError { get; set; }

            public object[] ItemArray { get; set; }

            public void BeginEdit()
            {
            }

            public void EndEdit()
            {
            }

            public void Register(string name, string text, string data, string dataKey)
            {
                Register(new PageEventData(name) { Text = text, Data = data, DataKey = dataKey });
            }
        }
    }
}
