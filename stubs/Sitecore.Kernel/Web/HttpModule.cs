// Stand-in for the host's HTTP module (web.config <httpModules>): it runs the initialize pipeline once,
// then for each request sets up the host context (the site whose virtualFolder holds the path, the
// user that the sign-in page signed in, a new client page) and runs httpRequestBegin. A request for an
// item rather than a file is served by the layout page of the DefaultLayout setting. At the end of a
// request the page events registered on the tracker's current page go to the analytics store.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Xml;
using Sitecore.Analytics;
using Sitecore.Configuration;
using Sitecore.Pipelines;
using Sitecore.Pipelines.HttpRequest;
using Sitecore.Security.Accounts;
using Sitecore.Sites;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Web
{
    public class HttpModule : IHttpModule
    {
        private static readonly object Sync = new object();
        private static bool initialized;

        public void Init(HttpApplication application)
        {
            lock (Sync)
            {
                if (!initialized)
                    CorePipeline.Run("initialize", new PipelineArgs());
                initialized = true;
            }
            application.BeginRequest += BeginRequest;
            application.EndRequest += (sender, e) => Tracker.Submit();
        }

        public void Dispose()
        {
        }

        private static void BeginRequest(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            HttpCookie cookie = context.Request.Cookies[FormsAuthentication.FormsCookieName];
            FormsAuthenticationTicket ticket = cookie == null || string.IsNullOrEmpty(cookie.Value) ? null : FormsAuthentication.Decrypt(cookie.Value);
            StartRequest(context.Request.RawUrl, ticket != null && !ticket.Expired ? User.FromName(ticket.Name, true) : User.Anonymous);
            if (Context.Item != null && !File.Exists(context.Request.PhysicalPath))
                context.RewritePath(Settings.GetSetting("DefaultLayout", "/layouts/Sample.aspx"), false);
        }

        /// <summary>Sets up the context of a request for a URL and runs httpRequestBegin.</summary>
        public static HttpRequestArgs StartRequest(string rawUrl, User user)
        {
            var args = new HttpRequestArgs(rawUrl);
            Context.Site = GetSite(args.Url.FilePath);
            Context.Database = null;
            Context.Item = null;
            Context.User = user;
            Context.ClientPage = new ClientPage();
            CorePipeline.Run("httpRequestBegin", args);
            return args;
        }

        private static SiteContext GetSite(string path)
        {
            var sites = Factory.GetConfigNode("sites", true).SelectNodes("site").OfType<XmlElement>().Select(e => SiteContextFactory.GetSiteContext(e.GetAttribute("name")));
            return sites.Where(s => IsUnder(path, s.VirtualFolder)).OrderByDescending(s => s.VirtualFolder.Length).FirstOrDefault();
        }

        private static bool IsUnder(string path, string folder)
        {
            folder = folder.TrimEnd('/');
            return path.Equals(folder, StringComparison.OrdinalIgnoreCase) || path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
        }
    }
}
