using Sitecore.Diagnostics;
using Sitecore.Ooyala.Labels;
using Translate = Sitecore.Globalization.Translate;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization.LabelSynchronization
{
    /// <summary>
    ///     Class is used to get list of Sitecore labels
    /// </summary>
    public class GetSitecoreLabelItems : ContentSynchronizationProcessorBase
    {
        /// <summary>
        ///     Method to get list of labels
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ContentSynchronizationArgs args)
        {
            Assert.ArgumentNotNull(args, "GetSitecoreLabelItems.args");
            Assert.ArgumentNotNull(args.RootItem, "GetSitecoreLabelItems.args.RootItem");

            // LabelManager.LabelsList builds the local label set from the root. Parent lookups in
            // ExecuteSyncLabelOperations search only this list.
            args.SitecoreContent = LabelManager.LabelsList(args.RootItem);
        }
    }
}
