// Stand-in for the host's sites: each <sites><site name rootPath startItem database content language/>
// of the configuration.
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;

namespace Sitecore.Sites
{
    public class SiteContext
    {
        private readonly XmlElement node;

        internal SiteContext(XmlElement node)
        {
            this.node = node;
        }

        public string Name
        {
            get { return node.GetAttribute("name"); }
        }

        public string RootPath
        {
            get { return node.GetAttribute("rootPath"); }
        }

        /// <summary>The URL path under which the site is served ("/" when not set).</summary>
        public string VirtualFolder
        {
            get { return node.HasAttribute("virtualFolder") ? node.GetAttribute("virtualFolder") : "/"; }
        }

        public string StartItem
        {
            get { return node.GetAttribute("startItem"); }
        }

        /// <summary>The path of the site's home item: RootPath followed by StartItem.</summary>
        public string StartPath
        {
            get { return RootPath.TrimEnd('/') + StartItem; }
        }

        /// <summary>The page where a user of the site signs in.</summary>
        public string LoginPage
        {
            get { return node.GetAttribute("loginPage"); }
        }

        public string Language
        {
            get { return node.HasAttribute("language") ? node.GetAttribute("language") : "en"; }
        }

        public Database Database
        {
            get { return node.HasAttribute("database") ? Factory.GetDatabase(node.GetAttribute("database")) : null; }
        }

        public Database ContentDatabase
        {
            get { return node.HasAttribute("content") ? Factory.GetDatabase(node.GetAttribute("content")) : Database; }
        }
    }

    public static class SiteContextFactory
    {
        public static SiteContext GetSiteContext(string name)
        {
            var node = Factory.GetConfigNode("sites/site[@name='" + name + "']") as XmlElement;
            return node == null ? null : new SiteContext(node);
        }
    }
}
