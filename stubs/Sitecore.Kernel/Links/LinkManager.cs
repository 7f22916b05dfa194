// Stand-in for the host's link manager: the providers of <linkManager defaultProvider="..."><providers>
// <add name type .../></providers></linkManager>, read as every provider section is (ProviderHelper).
using System;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Linq;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Sites;

namespace Sitecore.Links
{
    public static class LinkManager
    {
        private static readonly ProviderHelper<LinkProvider, LinkProviderCollection> Helper = new ProviderHelper<LinkProvider, LinkProviderCollection>("linkManager");

        public static LinkProviderCollection Providers
        {
            get { return Helper.Providers; }
        }

        public static LinkProvider Provider
        {
            get { return Helper.Provider; }
        }

        public static string GetItemUrl(Item item)
        {
            return Provider.GetItemUrl(item, Provider.GetDefaultUrlOptions());
        }
    }

    public class LinkProviderCollection : ProviderCollection
    {
        public new LinkProvider this[string name]
        {
            get { return (LinkProvider)base[name]; }
        }
    }

    /// <summary>Gives an item the URL of its path under the site's home item (else under the site root), one encoded name a segment.</summary>
    public class LinkProvider : ProviderBase
    {
        private bool addAspxExtension;
        private bool lowercaseUrls;

        /// <summary>
        /// The host's provider reads more of its configuration attributes, such as
        /// languageEmbedding and useDisplayName. This stub reads only addAspxExtension and
        /// lowercaseUrls and ignores the rest.
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            addAspxExtension = config["addAspxExtension"] == "true";
            lowercaseUrls = config["lowercaseUrls"] == "true";
        }

        public virtual UrlOptions GetDefaultUrlOptions()
        {
            return new UrlOptions { AddAspxExtension = addAspxExtension, LowercaseUrls = lowercaseUrls, Site = Context.Site };
        }

        public virtual string GetItemUrl(Item item, UrlOptions options)
        {
            SiteContext site = options.Site ?? Context.Site;
            string path = item.Paths.FullPath;
            if (site != null)
            {
                if (IsUnder(path, site.StartPath))
                    path = path.Substring(site.StartPath.Length);
                else if (IsUnder(path, site.RootPath))
                    path = path.Substring(site.RootPath.TrimEnd('/').Length);
            }
            string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(MainUtil.EncodeName).ToArray();
            string url = "/" + string.Join("/", segments) + (options.AddAspxExtension && segments.Length > 0 ? ".aspx" : string.Empty);
            return options.LowercaseUrls ? url.ToLowerInvariant() : url;
        }

        private static bool IsUnder(string path, string root)
        {
            root = root.TrimEnd('/');
            return root.Length > 0 && (path.Equals(root, StringComparison.OrdinalIgnoreCase) || path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase));
        }
    }

    public class UrlOptions
    {
        public bool AddAspxExtension { get; set; }

        public bool LowercaseUrls { get; set; }

        public SiteContext Site { get; set; }
    }
}
