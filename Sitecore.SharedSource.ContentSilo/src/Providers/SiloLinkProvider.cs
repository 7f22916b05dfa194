/*
 * Generates item URLs, sending silo items to SiloManager.ComposeSiloUrl and all other items to the
 * standard LinkProvider logic.
 */
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Links;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.Web;
using Sitecore.Data;
using Sitecore.Globalization;

namespace Sitecore.SharedSource.ContentSilo.Providers
{
    /// <summary>
    /// Class: <i>SiloLinkProvider</i>
    /// </summary>
    public class SiloLinkProvider : Sitecore.Links.LinkProvider
    {
        public override string GetItemUrl(Item item, UrlOptions options)
        {
            Assert.ArgumentNotNull(item, nameof(item));
            Assert.ArgumentNotNull(options, nameof(options));

            // Ensure we are dealing with a silo item.
            if (SiloManager.IsSiloItem(item) == false)
            {
                return base.GetItemUrl(item, options);
            }

            // The UrlOptions are not passed on, so none of them change the URL of a silo item.
            return SiloManager.ComposeSiloUrl(item);
        }
    }
}
