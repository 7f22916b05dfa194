/*
 * Makes sure a Sitecore playlist item exists for the Brightcove playlist being imported, and puts
 * it in args.PlaylistItem for later processors. The item is looked up by args.PlaylistId in the
 * playlist library's database. If none is found, a new item is created under the library from
 * PlaylistItemTemplateId, named after the Brightcove playlist id, with its display name and
 * Brightcove id set; WasCreated is then set to true. If an item is found, it is stored as is, or
 * the pipeline is aborted if it cannot be converted to a playlist item.
 */
#region Using

using System;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
    /// <summary>
    /// Processor to import a new playlist in Brightcove.
    /// </summary>
    public class CreatePlaylistItemIfNeeded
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
            // The template id is asserted because the args constructor defaults it to the playlist
            // template but callers may overwrite it.
            Assert.ArgumentNotNull(args.PlaylistItemTemplateId, "args.PlaylistItemTemplateId");

            //find Sitecore item
            var item = VideoEntityManager.GetPlaylistItem(args.PlaylistId, args.PlaylistLibraryItem.Database);

            // With no matching item, one is created and the existing-item path is skipped
            // entirely.
            if (item == null)
            {
                CreatePlaylistItem(args);
                return;
            }

            HandleExistingPlaylistItem(item, args);
        }

        /// <summary>
        /// Creates the playlist item.
        /// </summary>
        /// <param name="args">The args.</param>
        protected virtual void CreatePlaylistItem(ImportPlaylistArgs args)
        {
            //create Sitecore item
            var playlistLibraryItem = args.PlaylistLibraryItem;
            var innerLibraryItem = playlistLibraryItem.InnerItem;
            var accountLibraryDatabase = playlistLibraryItem.InnerItem.Database;
            // The template is resolved from the same database as the library item, so the new item
            // lives beside its library.
            var libraryTemplate = accountLibraryDatabase.GetTemplate(args.PlaylistItemTemplateId);
            var data = args.PlaylistData;
            // The item name comes from the playlist id in the Brightcove data; for example,
            // playlist 123456 gives an item named "123456", which RenamePlaylistItemIfNeeded
            // compares against later.
            var newItemName = ItemUtil.ProposeValidItemName(data.PlaylistId.ToString());
            var newPlaylistItem = (PlaylistItem)innerLibraryItem.Add(newItemName, libraryTemplate);


            // The field edits run with security disabled; the item is created just above, before
            // this block.
            using (new Sitecore.SecurityModel.SecurityDisabler())
            {
                //populate item fields from Brightcove data
                newPlaylistItem.InnerItem.Editing.BeginEdit();

                newPlaylistItem.InnerItem.Appearance.DisplayName = data.PlaylistName;

                // A playlist with no id in the Brightcove data is stored with id 0.
                newPlaylistItem.BrightcoveId = data.PlaylistId.GetValueOrDefault();

                newPlaylistItem.InnerItem.Editing.EndEdit();
                // AcceptChanges follows EndEdit so the new values are committed to the item.
                newPlaylistItem.InnerItem.Editing.AcceptChanges();
            }

            args.PlaylistItem = newPlaylistItem;
            // WasCreated lets later processors tell a new item from a reused one.
            args.WasCreated = true;
        }

        /// <summary>
        /// Handles the existing playlist item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="args">The args.</param>
        protected virtual void HandleExistingPlaylistItem(Item item, ImportPlaylistArgs args)
        {
            var existingPlaylistItem = (PlaylistItem)item;
            // A found item that does not convert to PlaylistItem falls through to the error below.
            if (existingPlaylistItem != null)
            {
                args.PlaylistItem = existingPlaylistItem;
                return;
            }

            // Aborting here stops the import, so field setting never runs on an item of the wrong
            // kind.
            Diagnostics.Log.Error(string.Format("(Pipeline) - CreatePlaylistItemIfNeeded - Sitecore item {0} matches the Brightcove playlist {1}, but the Sitecore item is not a valid Playlist Item.", item.ID, args.PlaylistData.PlaylistId));
            args.AbortPipeline();
        }

        #endregion
    }
}
