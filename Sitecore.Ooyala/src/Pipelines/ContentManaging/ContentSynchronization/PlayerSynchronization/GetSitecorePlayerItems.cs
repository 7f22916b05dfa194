/*
 * Loads the direct children of args.RootItem into args.SitecoreContent for player operation
 * generation; items nested below those children are not included.
 */
using System.Linq;
using Sitecore.Diagnostics;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.PlayerSynchronization
{
    public class GetSitecorePlayerItems : ContentSynchronizationProcessorBase
    {
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetSitecorePlayerItems.args");
            Assert.ArgumentNotNull(args.RootItem, "GetSitecorePlayerItems.args.RootItem");

            args.SitecoreContent = args.RootItem.Children.ToList();
        }
    }
}
