using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Diagnostics;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Configuration;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Tasks.MediaSync;
using Sitecore.Video.Brightcove.Communication;


namespace Sitecore.Video.Brightcove.Queue
{
    /// <summary>
    /// Scalability and stability solution for Brightcove video assets in Sitecore.
    /// </summary>
    public abstract class VideoQueueProviderBase : ProviderBase
    {
        /// <summary>
        /// Get the fields that need to be added to the Video Queue. 
        /// </summary>
        /// <param name="item">Media item to analyze</param>
        /// <returns></returns>
        public abstract List<BrightcoveQueueField> GetQueueFieldList(Item item);

        /// <summary>
        /// Write the lineage of the item (all fields) to the List, using the Action parameter to determine what to do to the item.
        /// </summary>
        /// <param name="parameters">All parameters for the method.</param>
        public abstract BrightcoveQueueItem WriteQueueItemForItem(VideoQueueItemParameters parameters);

        /// <summary>
        /// Using the modified field as a basis, write the lineage of the item to the List, using the Action parameter to determine what to do to the item.
        /// </summary>
        /// <param name="parameters">All parameters for the method.</param>
        public abstract BrightcoveQueueItem WriteQueueItemForSitecore(VideoQueueItemParameters parameters);

        /// <summary>
        /// From a given QueueId, read the fields of th eitem and return a BrightcoveQueueItem
        /// </summary>
        /// <param name="queueId"></param>
        public abstract BrightcoveQueueItem ReadQueueItem(string queueId);

        /// <summary>
        /// Process the results of the Video Queue on demand.
        /// </summary>
        /// <param name="publisherId"></param>
        /// <param name="database"></param>
        public abstract void ProcessQueue(long publisherId, Database database);

        /// <summary>
        /// Gets all the queue items in the queue.  This is a manual process and may not have a good performance if a large amount of items exist.
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<BrightcoveQueueItem> ReadAllQueueItems();

        /// <summary>
        /// Gets the queue item count.
        /// </summary>
        /// <returns></returns>
        public abstract int GetQueueItemCount();


        public abstract ProcessQueueAgent GetProcessQueueAgent();


        /// <summary>
        /// Gets the videos from Brightcove.
        /// </summary>
        /// <param name="publisherId">The publisher id.</param>
        /// <param name="databaseName">The name of the database.</param>
        protected virtual void GetVideosFromBrightcove(long publisherId, string databaseName)
        {
            // The stopwatch covers the database lookup, the remote fetch and the import, and its
            // elapsed time is logged at the end.
            var timer = new Stopwatch();
            timer.Start();

            // The library item is resolved per publisher in the named database before anything is
            // fetched.
            var database = Database.GetDatabase(databaseName);
            var videoLibraryItem = VideoEntityManager.GetVideoLibraryItem(publisherId, database);
            var result = VideoOutboundManager.FindAllVideos(new Communication.Outbound.FindAllVideosCallArgs { VideoLibraryItem = videoLibraryItem });

            var newVideoCount = 0;
            var updatedVideoCount = 0;

            // The import is skipped for a null or empty result, and both counts stay at zero.
            if (result != null && result.Count > 0)
            {
                // UpdateType.BOTH is passed, so the result reports new and updated items
                // separately.
                var pair = VideoInboundManager.ImportToSitecore(result, videoLibraryItem, UpdateType.BOTH);
                newVideoCount = pair.NewItems.Count;
                updatedVideoCount = pair.UpdatedItems.Count;
            }

            // The log line is written even when nothing was found, reporting zero counts.
            var message = string.Format("(VideoQueueProvider) - {0} new videos and {1} updated videos were found for publisher id {2}",
                newVideoCount,
                updatedVideoCount,
                publisherId);

            Log.Info(message);

            timer.Stop();
            Log.Info(string.Format("(VideoQueueProvider) - Time to run GetVideosFromBrightcove method: {0}", timer.Elapsed));

        }

        /// <summary>
        /// The default implementation returns parameters with nothing set; overrides can change
        /// what the playlist fetch asks for.
        /// </summary>
        protected virtual Communication.Outbound.Input.FindAllPlaylistsParameters GetParametersForFindAllPlaylists()
        {
            return new Communication.Outbound.Input.FindAllPlaylistsParameters();
        }

        /// <summary>
        /// Follows the same steps as GetVideosFromBrightcove, but with the playlist library item
        /// and the parameters from GetParametersForFindAllPlaylists.
        /// </summary>
        protected virtual void GetPlaylistsFromBrightcove(long publisherId, string databaseName)
        {
            var timer = new Stopwatch();
            timer.Start();

            var database = Database.GetDatabase(databaseName);
            var playlistLibraryItem = VideoEntityManager.GetPlaylistLibraryItem(publisherId, database);
            var result = VideoOutboundManager.FindAllPlaylists(new Communication.Outbound.FindAllPlaylistsCallArgs { PlaylistLibraryItem = playlistLibraryItem, Parameters = this.GetParametersForFindAllPlaylists() });
            var newPlaylistCount = 0;
            var updatedPlaylistCount = 0;

            // The import is skipped for a null or empty result, and both counts stay at zero.
            if (result != null && result.Count > 0)
            {
                var pair = VideoInboundManager.ImportToSitecore(result, playlistLibraryItem, UpdateType.BOTH);
                newPlaylistCount = pair.NewItems.Count;
                updatedPlaylistCount = pair.UpdatedItems.Count;
            }

            var message = string.Format("(VideoQueueProvider) - {0} new playlists and {1} updated playlists were found for publisher id {2}",
                newPlaylistCount,
                updatedPlaylistCount,
                publisherId);

            Log.Info(message);

            timer.Stop();
            Log.Info(string.Format("(VideoQueueProvider) - Time to run GetPlaylistsFromBrightcove method: {0}", timer.Elapsed));

        }
    }

}
