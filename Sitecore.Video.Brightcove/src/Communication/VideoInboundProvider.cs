/*
 * Imports Brightcove video and playlist data into Sitecore items and finds the account item they
 * belong to. The single-entry ImportToSitecore overloads wrap their entry in a list and hand it to
 * the list overloads. The list overloads run one import pipeline per entry and sort each result
 * into new or updated items. If anything changed, they stamp the library item's LastUpdated field.
 * Account lookup either runs a fast query by publisher id or walks up from a given item, and tag
 * import uses that account to reach the tag folder where tag items are created.
 */
using System;
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Entities.Items.Container;
using Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist;
using Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo;
using Sitecore.Pipelines;

namespace Sitecore.Video.Brightcove.Communication
{
    public class VideoInboundProvider : VideoInboundProviderBase
    {
        /// <summary>
        /// Retrieve an Brightcove Account Item based on publisher id
        /// </summary>
        /// <param name="publisherId">The publisher id.</param>
        /// <returns>
        /// The Brightcove AccountItem
        /// </returns>
        public override AccountItem GetAccountItem(long publisherId)
        {
            // Matches any item below the media library that has the account folder template and a
            // Publisher ID field equal to the number. For example, publisherId 12345 becomes the
            // literal '12345' in the query.
            var fastquery = String.Format(
                "fast:/sitecore/media library//*[@@templateid='{0}' and @Publisher ID='{1}']",
                BrightcoveTemplates.AccountFolder.ID,
                publisherId);

            var result = AccountItemDatabase.SelectSingleItem(fastquery);

            AccountItem item = null;
            if (result != null)
            {
                // The assignment goes through AccountItem's conversion from Item, whose result is not
                // checked again here.
                item = result;
            }

            return item;
        }

        /// <summary>
        /// Retrieve an Brightcove Account Item that is an ancestor of the given item
        /// </summary>
        /// <returns>The Brightcove AccountItem</returns>
        /// <param name="brightcoveItem">The brightcove item.</param>
        public override AccountItem GetAccountItem(Item brightcoveItem)
        {
            // A null item gives null rather than an assertion failure.
            if (brightcoveItem == null)
            {
                return null;
            }

            // Finds the ancestor of the item that has the account folder template. When there is
            // none, the method returns null.
            var item = this.GetFirstAncestor(
                brightcoveItem,
                BrightcoveTemplates.AccountFolder.ID);

            AccountItem account = null;

            if (item != null)
            {
                account = item;
            }

            return account;
        }

        public override UpdateInsertPair<VideoItem> ImportToSitecore(
            VideoData video,
            VideoLibraryItem libraryItem,
            UpdateType utype)
        {
            // The single video is wrapped in a one-element list, so the asserts, the per-entry
            // import and the timestamp logic live only in the list overload.
            var list = new List<VideoData>();
            list.Add(video);
            return this.ImportToSitecore(list, libraryItem, utype);
        }

        public override UpdateInsertPair<VideoItem> ImportToSitecore(
            List<VideoData> videos,
            VideoLibraryItem libraryItem,
            UpdateType utype)
        {
            Assert.ArgumentNotNull(videos, "videos");
            Assert.ArgumentNotNull(libraryItem, "libraryItem");

            UpdateInsertPair<VideoItem> uip = new UpdateInsertPair<VideoItem>();

            // An empty list returns an empty pair and never touches the library item.
            if (videos.Count > 0)
            {
                foreach (VideoData video in videos)
                {
                    this.DoVideoImport(video, libraryItem, utype, uip);
                }

                int newsize = uip.NewItems.Count;
                int updatesize = uip.UpdatedItems.Count;
                // The timestamp is written only if at least one entry was created or updated.
                // Entries that failed in the pipeline add nothing, so a batch where every entry
                // fails leaves LastUpdated unchanged.
                if (newsize > 0 || updatesize > 0)
                {
                    // disable security in order to save the change
                    using (new SecurityDisabler())
                    {
                        // The property assignment must sit between BeginEdit and EndEdit to be
                        // saved, and the SecurityDisabler lets the write go through whatever the
                        // current user's rights are.
                        libraryItem.InnerItem.Editing.BeginEdit();
                        libraryItem.LastUpdated = DateTime.Now;
                        libraryItem.InnerItem.Editing.EndEdit();
                        libraryItem.InnerItem.Editing.AcceptChanges();
                    }
                }
            }

            return uip;
        }

        protected virtual void DoVideoImport(VideoData videoData, VideoLibraryItem libraryItem, UpdateType utype, UpdateInsertPair<VideoItem> uip)
        {
            var args = new ImportVideoArgs();
            // A missing VideoId becomes 0. The full VideoData is still passed, so the pipeline
            // steps can read every field.
            args.VideoId = videoData.VideoId.GetValueOrDefault();
            args.VideoData = videoData;
            args.VideoLibraryItem = libraryItem;
            args.UpdateType = utype;

            // The named pipeline does the actual create or update and reports back through
            // WasError, WasCreated and VideoItem on the args.
            CorePipeline.Run("brightcoveImportVideo", args);

            // Failed entries are left out of both lists in the pair.
            if (args.WasError)
            {
                return;
            }

            // Anything not flagged as created is counted as updated.
            if (args.WasCreated)
            {
                uip.NewItems.Add(args.VideoItem);
            }
            else
            {
                uip.UpdatedItems.Add(args.VideoItem);
            }
        }

        public override UpdateInsertPair<PlaylistItem> ImportToSitecore(
            PlaylistData playlist,
            PlaylistLibraryItem libraryItem,
            UpdateType utype)
        {
            // This mirrors the video overload: one playlist becomes a one-element list for the
            // list overload.
            var list = new List<PlaylistData>();
            list.Add(playlist);
            return this.ImportToSitecore(list, libraryItem, utype);
        }

        public override UpdateInsertPair<PlaylistItem> ImportToSitecore(
            List<PlaylistData> playlists,
            PlaylistLibraryItem libraryItem,
            UpdateType utype)
        {
            Assert.ArgumentNotNull(playlists, "playlists");
            Assert.ArgumentNotNull(libraryItem, "libraryItem");

            UpdateInsertPair<PlaylistItem> uip = new UpdateInsertPair<PlaylistItem>();

            // As with videos, an empty list leaves the library item untouched.
            if (playlists.Count > 0)
            {
                foreach (PlaylistData playlist in playlists)
                {
                    this.DoPlaylistImport(playlist, libraryItem, utype, uip);
                }

                int newsize = uip.NewItems.Count;
                int updatesize = uip.UpdatedItems.Count;
                // LastUpdated changes only if some playlist was created or updated.
                if (newsize > 0 || updatesize > 0)
                {
                    // disable security in order to save the change
                    using (new SecurityDisabler())
                    {
                        libraryItem.InnerItem.Editing.BeginEdit();
                        libraryItem.LastUpdated = DateTime.Now;
                        libraryItem.InnerItem.Editing.EndEdit();
                        libraryItem.InnerItem.Editing.AcceptChanges();
                    }
                }
            }

            return uip;
        }

        protected virtual void DoPlaylistImport(PlaylistData playlistData, PlaylistLibraryItem libraryItem, UpdateType utype, UpdateInsertPair<PlaylistItem> uip)
        {
            var args = new ImportPlaylistArgs();
            // A missing PlaylistId becomes 0, and the whole PlaylistData goes along on the args.
            args.PlaylistId = playlistData.PlaylistId.GetValueOrDefault();
            args.PlaylistData = playlistData;
            args.PlaylistLibraryItem = libraryItem;
            args.UpdateType = utype;

            // The playlist pipeline reports through WasError, WasCreated and PlaylistItem, and its
            // result is handled the same way as the video import.
            CorePipeline.Run("brightcoveImportPlaylist", args);

            if (args.WasError)
            {
                return;
            }

            if (args.WasCreated)
            {
                uip.NewItems.Add(args.PlaylistItem);
            }
            else
            {
                uip.UpdatedItems.Add(args.PlaylistItem);
            }
        }

        /// <summary>
        /// Imports to sitecore.
        /// </summary>
        /// <param name="video">The asset.</param>
        /// <param name="libraryItem">The asset item.</param>
        /// <returns>
        /// The list of tag items that were added.
        /// </returns>
        public override List<Item> ImportTagsToSitecore(VideoData video, VideoLibraryItem libraryItem)
        {
            Assert.ArgumentNotNull(video, "video");
            Assert.ArgumentNotNull(libraryItem, "libraryItem");

            // Videos supply their Tags list, while playlists supply FilterTags instead.
            var tagNames = video.Tags;

            // The shared helper works from the library's inner Item, so the account can be
            // resolved from its position in the tree.
            return this.ImportTagsToSitecore(tagNames, libraryItem.InnerItem);
        }

        /// <summary>
        /// Imports to sitecore.
        /// </summary>
        /// <param name="playlist">The playlist.</param>
        /// <param name="libraryItem">The asset item.</param>
        /// <returns>
        /// The list of tag items that were added.
        /// </returns>
        public override List<Item> ImportTagsToSitecore(PlaylistData playlist, PlaylistLibraryItem libraryItem)
        {
            Assert.ArgumentNotNull(playlist, "playlist");
            Assert.ArgumentNotNull(libraryItem, "libraryItem");

            var tagNames = playlist.FilterTags;

            return this.ImportTagsToSitecore(tagNames, libraryItem.InnerItem);
        }

        protected virtual List<Item> ImportTagsToSitecore(List<string> tagNames, Item mediaItem)
        {
            // A null or empty name list returns a new empty list before any account or tag folder
            // lookup is made.
            if (tagNames == null || tagNames.Count == 0)
            {
                return new List<Item>();
            }

            // The account is found from the media item, then its tag folder. The tag items are
            // created under that folder, and the list CreateTagItems returns is passed straight
            // back to the caller.
            var account = VideoEntityManager.GetAccountItem(mediaItem);
            var tagfolder = VideoEntityManager.GetTagFolderItem(account);

            return VideoEntityManager.CreateTagItems(tagNames, tagfolder);
        }
    }
}
