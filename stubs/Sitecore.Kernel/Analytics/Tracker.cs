// Stand-in for the host's analytics tracker: the current page of the request (or, with no request, of
// the thread), which a page may cancel so that it is not recorded.
using System;
using System.Web;
using Sitecore.Analytics.Data.DataAccess.DataSets;

namespace Sitecore.Analytics
{
    public static class Tracker
    {
        private const string ItemKey = "Sitecore.Analytics.CurrentPage";
        [ThreadStatic] private static VisitorDataSet.PagesRow threadPage;

        public static VisitorDataSet.PagesRow CurrentPage
        {
            get
            {
                HttpContext http = HttpContext.Current;
                var page = http != null ? (VisitorDataSet.PagesRow)http.Items[ItemKey] : threadPage;
                if (page != null)
                    return page;
                page = new VisitorDataSet.PagesRow();
                if (http != null)
                    http.Items[ItemKey] = page;
                else
                    threadPage = page;
                return page;
            }
        }
    }
}
