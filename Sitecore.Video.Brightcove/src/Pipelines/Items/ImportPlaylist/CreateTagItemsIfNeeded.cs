/*
 * Imports the tags of the playlist being imported into Sitecore. It first finds the account item
 * above the playlist library and that account's tag folder. If the folder is missing, it sets
 * WasError and aborts the pipeline. Otherwise VideoInboundManager.ImportTagsToSitecore, called
 * with the playlist data and library item, creates the tag items, and their count is logged. The
 * folder found here is only checked and is not passed on.
 */
#region Using

using Sitecore.Data.Items;
using System.Collections.Generic;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
    /// <summary>
    /// Processor to create video tag items if they do not yet exist in Sitecore.
    /// </summary>
    public class CreateTagItemsIfNeeded
    {
        #region Processor

        /// <summary>
        /// Processes the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(ImportPlaylistArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.PlaylistData, "args.PlaylistData");
            Assert.ArgumentNotNull(args.PlaylistLibraryItem, "args.PlaylistLibraryItem");


            var accountItem = VideoEntityManager.GetAccountItem(args.PlaylistLibraryItem.InnerItem);
            var tagFolderItem = VideoEntityManager.GetTagFolderItem(accountItem);
            // Without a tag folder there is nowhere to put tag items, so the import is marked as
            // an error.
            if (tagFolderItem == null)
            {
                Diagnostics.Log.Error(string.Format("(Pipeline) - CreateTagItemsIfNeeded - No tags folder item was found for account item {0}.", accountItem.ID));
                args.WasError = true;
                args.AbortPipeline();
                return;
            }

            List<Item> newItems = VideoInboundManager.ImportTagsToSitecore(args.PlaylistData, args.PlaylistLibraryItem);
            // A null list from the import is logged as 0 new tags, the same as an empty one.
            int createdNewTagCount = newItems != null ? newItems.Count : 0;
            Diagnostics.Log.Info(string.Format("(Pipeline) - CreateTagItemsIfNeeded - {0} new tags were created for the playlist {1}.", createdNewTagCount, args.PlaylistId));
        }

        #endregion 
    }
}
