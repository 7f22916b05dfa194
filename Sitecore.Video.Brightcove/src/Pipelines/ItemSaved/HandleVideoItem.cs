/*
 * Pushes the edits on a saved video item to Brightcove. For items on the video template whose
 * change set is not empty, it hands the item, its changes and a fresh UpdateVideoParameters to
 * VideoOutboundManager.UpdateVideo. Any other template, or an empty change set, returns without a
 * call.
 */
#region Using

using Sitecore.Video.Brightcove.Communication.Outbound;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Diagnostics;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.ItemSaved
{
    /// <summary>
    /// Processor for handling a saved video item.
    /// </summary>
    public class HandleVideoItem
    {
        #region Processor

        /// <summary>
        /// Hits Brightcove.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(BrightcoveItemSavedArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.ItemChanges, "args.ItemChanges");

            var item = args.ItemChanges.Item;
            if (item.TemplateID != BrightcoveTemplates.Video.ID)
            {
                return;
            }
            // An empty change set is only logged, so saving an unchanged item costs no request to
            // Brightcove.
            if (args.ItemChanges.IsEmpty)
            {
                Diagnostics.Log.Info(string.Format("(Pipeline) - HandleVideoItem - No item changes were found for item {0}.", item.ID));
                return;
            }

            var updateVideoParameters = new UpdateVideoParameters();

            // The return value is not read, so this processor never aborts the pipeline.
            VideoOutboundManager.UpdateVideo(new UpdateVideoCallArgs
            {
                VideoItem = args.ItemChanges.Item,
                ItemChanges = args.ItemChanges,
                Parameters = updateVideoParameters
            });
        }

        #endregion
    }
}
