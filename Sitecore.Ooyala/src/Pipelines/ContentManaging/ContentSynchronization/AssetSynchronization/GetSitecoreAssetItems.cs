/*
 * Collects every Channel and Video item at any depth below args.RootItem into
 * args.SitecoreContent, the list that later synchronization processors match, edit and delete
 * against.
 */
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.AssetSynchronization
{
    /// <summary>
    /// GetSitecoreAssetItems processor class
    /// </summary>
    public class GetSitecoreAssetItems : ContentSynchronizationProcessorBase
    {
        /// <summary>
        /// Gets all Sitecore asset items
        /// </summary>
        /// <param name="args">Content synchronization arguments</param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetSitecoreAssetItems.args");
            Assert.ArgumentNotNull(args.RootItem, "GetSitecoreAssetItems.args.RootItem");

            // ToList takes a snapshot, so items that later processors delete remain in the list.
            args.SitecoreContent = args.RootItem.Axes.GetDescendants().Where(item => item.TemplateID == Templates.Channel.TemplateID || item.TemplateID == Templates.Video.TemplateID).ToList();
        }
    }
}
