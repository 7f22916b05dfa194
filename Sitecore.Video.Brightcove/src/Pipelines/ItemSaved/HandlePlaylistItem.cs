/*
 * Pushes the edits on a saved playlist item to Brightcove. For items on the playlist template
 * whose change set is not empty, it passes the item, its changes and a fresh
 * UpdatePlaylistParameters to VideoOutboundManager.UpdatePlaylist. The result of that call is not
 * read here.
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
    /// Processor for handling a saved playlist item.
    /// </summary>
    public class HandlePlaylistItem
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
            // Items on any other template are skipped without logging.
            if (item.TemplateID != BrightcoveTemplates.Playlist.ID)
            {
                return;
            }
            // A save that changed nothing is logged at info level, and no call is made to
            // Brightcove.
            if (args.ItemChanges.IsEmpty)
            {
                Diagnostics.Log.Info(string.Format("(Pipeline) - HandlePlaylistItem - No item changes were found for item {0}.", item.ID));
                return;
            }

            // The parameters start out empty; the update call receives the item changes alongside
            // them, so it has what it needs to fill them in.
            var updatePlaylistParameters = new UpdatePlaylistParameters();

            VideoOutboundManager.UpdatePlaylist(new UpdatePlaylistCallArgs
                                                    {
                                                        PlaylistItem = args.ItemChanges.Item,
                                                        ItemChanges = args.ItemChanges,
                                                        Parameters = updatePlaylistParameters
                                                    });
        }

        #endregion
    }
}
