// Stand-in for the host's analytics tracker. The current page is that of the request (or, with no
// request, of the thread): its URL and context item, and the page events registered on it. Submit
// appends them to the analytics store, App_Data/analytics.xml: <analytics><page url item time>
// <pageEvent name text key data/></page></analytics>, which can be read back.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Sitecore.Analytics.Data.DataAccess.DataSets;
using Sitecore.Configuration;

namespace Sitecore.Analytics
{
    public static partial class Tracker
    {
        private const string ItemKey = "Sitecore.Analytics.CurrentPage";
        private static readonly object Sync = new object();
        [ThreadStatic] private static VisitorDataSet.PagesRow threadPage;

        public static VisitorDataSet.PagesRow CurrentPage
        {
            get
            {
                HttpContext http = HttpContext.Current;
                var page = http != null ? (VisitorDataSet.PagesRow)http.Items[ItemKey] : threadPage;
                if (page != null)
                    return page;
                page = new VisitorDataSet.PagesRow(http != null ? http.Request.RawUrl : string.Empty, Context.Item == null ? Guid.Empty : Context.Item.ID.Guid);
                if (http != null)
                    http.Items[ItemKey] = page;
                else
                    threadPage = page;
                return page;
            }
        }

        /// <summary>Writes the page events registered on the current page to the store.</summary>
        public static void Submit()
        {
            VisitorDataSet.PagesRow page = CurrentPage;
            if (page.PageEvents.Count == 0)
                return;
            lock (Sync)
            {
                string file = ConfigReader.MapPath("App_Data/analytics.xml");
                XDocument store = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("analytics"));
                store.Root.Add(new XElement("page", new XAttribute("url", page.Url), new XAttribute("item", page.ItemId.ToString("B").ToUpperInvariant()), new XAttribute("time", page.DateTime.ToString("s")),
                    page.PageEvents.Select(e => new XElement("pageEvent", new XAttribute("name", e.Name), new XAttribute("text", e.Text ?? string.Empty), new XAttribute("key", e.DataKey ?? string.Empty), new XAttribute("data", e.Data ?? string.Empty)))));
                store.Save(file);
            }
            page.PageEvents.Clear();
        }
    }
}
