/*
 * Deletes a Brightcove video when its Sitecore item is being deleted. For items on the video
 * template it first asks Brightcove, through VideoOutboundManager.DeleteVideo, to delete the
 * video. If that call reports failure, the pipeline is aborted and nothing in Sitecore is touched.
 * Otherwise the video's Brightcove id is removed from each playlist in the account's playlist
 * library that lists it, and the Sitecore item itself is deleted last.
 */
#region Using

using Sitecore.Data.Items;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.ItemDeleting
{
    /// <summary>
    /// Processor for handling a deleted video item.
    /// </summary>
    public class HandleVideoItem
    {
        #region Processor

        /// <summary>
        /// Hits the Brightcove.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <exception cref="System.ArgumentNullException">args</exception>
        public virtual void Process(BrightcoveItemDeletingArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.Item, "args.Item");

            // Items on any other template pass through untouched, so this processor can sit in a
            // pipeline that sees every deleted item.
            if (args.Item.TemplateID != BrightcoveTemplates.Video.ID)
            {
                return;
            }

            // If the conversion to VideoItem yields null, the error is logged and the pipeline is
            // aborted before any call to Brightcove.
            var videoItem = (VideoItem)args.Item;
            if (videoItem == null)
            {
                Diagnostics.Log.Error(string.Format("(Pipeline) - HandleVideoItem - unable to convert item {0} to VideoItem.", args.Item.ID));
                args.AbortPipeline();
                return;
            }

            //delete video in Brightcove
            var deleteArgs = new DeleteVideoParameters
            {
                VideoId = videoItem.BrightcoveId
            };
            // The call gets both the Sitecore video item and the parameters carrying its
            // Brightcove id; its boolean result decides whether local cleanup happens.
            var response = VideoOutboundManager.DeleteVideo(new DeleteVideoCallArgs
                                                      {
                                                          VideoItem = videoItem,
                                                          Parameters = deleteArgs
                                                      });
            // A false result stops here, so playlists keep the id and the Sitecore item is not
            // deleted while the video still exists in Brightcove.
            if (!response)
            {
                //abort pipeline
                args.AbortPipeline();
                return;
            }

            //find playlist items that contain video and remove video id from them.
            RemoveVideoFromPlayLists(videoItem);

            // The delete runs only after both the remote delete and the playlist cleanup have
            // completed.
            args.Item.Delete();
        }

        /// <summary>
        /// Removes the video id from play lists it currently exists in.
        /// </summary>
        /// <param name="videoItem">The video item.</param>
        public virtual void RemoveVideoFromPlayLists(VideoItem videoItem)
        {
            Assert.ArgumentNotNull(videoItem, "videoItem");

            // Playlists are looked up in the playlist library of the account item that contains
            // this video item.
            var playlistLibrary = VideoEntityManager.GetAccountItem(videoItem.InnerItem).PlaylistLib;
            var playlists = playlistLibrary.Playlists.Where(pl => pl.VideoIds.Contains(videoItem.BrightcoveId));

            foreach (var playlist in playlists)
            {
                var videoIds = playlist.VideoIds;
                // The id is removed from the list read from the playlist, and that list is then
                // assigned back between BeginEdit and EndEdit. For example, a playlist with ids 5,
                // 7 and 9 ends with 5 and 9 when video 7 is deleted.
                videoIds.Remove(videoItem.BrightcoveId);
                playlist.BeginEdit();
                playlist.VideoIds = videoIds;
                playlist.EndEdit();
            }
        }

        #endregion
    }
}
