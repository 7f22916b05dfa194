/*
 * Loads the Brightcove data for args.PlaylistId into args.PlaylistData, unless a caller has
 * already supplied it. It resolves the account item above the playlist library, builds a find
 * request from the playlist id and the account's read token, and calls
 * VideoOutboundManager.FindPlaylistById. A missing account, missing account settings or a playlist
 * not found each set WasError and abort the pipeline. Later processors that assert PlaylistData
 * therefore never run without it.
 */
#region Using

using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
    /// <summary>
    /// Processor to get video data from Brightcove.
    /// </summary>
    public class GetPlaylistData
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

            // Data supplied by the caller short-circuits the lookup, and the library item is not
            // even checked in that case.
            if (args.PlaylistData != null)
            {
                return;
            }

            // The library item is required only when data has to be fetched, since the account and
            // read token come from it.
            Assert.ArgumentNotNull(args.PlaylistLibraryItem, "args.PlaylistLibraryItem");
            var item = args.PlaylistLibraryItem.InnerItem;
            var accountItem = VideoEntityManager.GetAccountItem(item);

            // The read token lives in ApiAccountSettings, so a null settings object is treated the
            // same as a missing account.
            if (accountItem == null || accountItem.ApiAccountSettings == null)
            {
                Diagnostics.Log.Error(string.Format("(Pipeline) - GetPlaylistData - Unable to locate account item for item {0}.", item.ID));
                args.WasError = true;
                args.AbortPipeline();
                return;
            }

            //look up playlist in Brightcove 
            var queryArgs = new FindPlaylistParameters
                            {
                                PlaylistId = args.PlaylistId,
                                ReadToken = accountItem.ApiAccountSettings.ReadToken
                            };
            var callArgs = new FindPlaylistCallArgs
                           {
                               PlaylistLibraryItem = args.PlaylistLibraryItem,
                               Parameters = queryArgs
                           };
            var playlistData = VideoOutboundManager.FindPlaylistById(callArgs);
            // A null result means Brightcove returned no playlist for this id.
            if (playlistData == null)
            {
                Diagnostics.Log.Error(string.Format("(Pipeline) - GetPlaylistData - Unable to locate playlist {0}.", args.PlaylistId));
                args.WasError = true;
                args.AbortPipeline();
                return;
            }
            Diagnostics.Log.Info(string.Format("(Pipeline) - GetPlaylistData - Video data loaded for video {0}.", args.PlaylistId));

            // PlaylistData is assigned only after a successful lookup, so on any failure it stays
            // null.
            args.PlaylistData = playlistData;
        }

        #endregion
    }
}
