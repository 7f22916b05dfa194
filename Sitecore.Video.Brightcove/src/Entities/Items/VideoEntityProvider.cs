/*
 * Implements the item lookups against the content tree using Sitecore queries. Account lookups
 * start at the media library root and match an account-folder template plus a Publisher ID field.
 * Library and tag-folder lookups then take the first descendant of the matching template inside an
 * account, and the publisher-id overloads chain both steps. Video, playlist and player lookups
 * search beneath one fixed library item, by item name or by Player ID field. Template checks
 * compare the exact template ID, and GetPlayerItem combines them to choose a preview player.
 */
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class VideoEntityProvider : VideoEntityProviderBase
    {
        /// <summary>
        /// Searches every descendant of the media library root, so an account folder is found at
        /// any depth; for publisherId 12345 the query matches items whose template is AccountFolder
        /// and whose Publisher ID field is 12345, and the first match wins.
        /// </summary>
        public override AccountItem GetAccountItem(long publisherId, Database db)
        {
            Assert.ArgumentNotNull(db, "db");
            
            var mediaLibraryRoot = db.GetItem(ItemIDs.MediaLibraryRoot);
            // A database without a media library root fails here with an exception instead of
            // returning null.
            Assert.IsNotNull(mediaLibraryRoot, "Unable to locate Media Library root item {0}", ItemIDs.MediaLibraryRoot);

            var queryString = string.Format(".//*[@@templateid='{0}' and @Publisher ID='{1}']", BrightcoveTemplates.AccountFolder.ID, publisherId);
            var item = mediaLibraryRoot.Axes.SelectSingleItem(queryString);

            // The conversion runs before the null check, so the null check does not guard it.
            AccountItem account = item;
            if (item != null)
            {
                account = item;
            }

            return account;
        }

        /// <summary>
        /// Takes the first descendant of the account whose template is VideoLibrary; the conversion
        /// happens only for a found item, so a missing library comes back as null.
        /// </summary>
        public override VideoLibraryItem GetVideoLibraryItem(AccountItem accountItem)
        {
            Assert.ArgumentNotNull(accountItem, "accountItem");
            
            var item = GetDescendantFromTemplateId(accountItem.InnerItem, BrightcoveTemplates.VideoLibrary.ID);
            VideoLibraryItem videoLibrary = null;

            if (item != null)
            {
               videoLibrary = item;
            }

            return videoLibrary;
        }

        public override VideoLibraryItem GetVideoLibraryItem(long publisherId, Database db)
        {
            var account = GetAccountItem(publisherId, db);

            return GetVideoLibraryItem(account);
        }

        public override PlaylistLibraryItem GetPlaylistLibraryItem(AccountItem accountItem)
        {
            Assert.ArgumentNotNull(accountItem, "accountItem");

            var item = GetDescendantFromTemplateId(accountItem.InnerItem, BrightcoveTemplates.PlaylistLibrary.ID);
            PlaylistLibraryItem playlistLibrary = null;

            if (item != null)
            {
                playlistLibrary = item;
            }

            return playlistLibrary;
        }

        public override PlaylistLibraryItem GetPlaylistLibraryItem(long publisherId, Database db)
        {
            var account = GetAccountItem(publisherId, db);

            return GetPlaylistLibraryItem(account);
        }

        public override PlayerLibraryItem GetPlayerLibraryItem(AccountItem accountItem)
        {
            Assert.ArgumentNotNull(accountItem, "accountItem");

            var item = GetDescendantFromTemplateId(accountItem.InnerItem, BrightcoveTemplates.PlayerLibrary.ID);
            PlayerLibraryItem playerLibrary = null;

            if (item != null)
            {
                playerLibrary = item;
            }

            return playerLibrary;
        }

        public override PlayerLibraryItem GetPlayerLibraryItem(long publisherId, Database db)
        {
            var account = GetAccountItem(publisherId, db);

            return GetPlayerLibraryItem(account);
        }

        /// <summary>
        /// Root under which video, playlist and player items are searched; it is virtual so a
        /// subclass can point these lookups at another item.
        /// </summary>
        protected virtual ID BrightcoveLibraryItem
        {
            get { return _BrightcoveLibraryItem; }
        }

        /// <summary>
        /// Matches on item name, so video 42 is the first descendant named 42; if the root item is
        /// missing from db, GetItem gives null and the name lookup's rootItem assertion throws.
        /// </summary>
        public override Item GetVideoItem(long videoId, Database db)
        {
            Assert.ArgumentNotNull(db, "db");
            
            var brightcoveLibrary = db.GetItem(BrightcoveLibraryItem);
            return GetDescendantByItemName(brightcoveLibrary, videoId.ToString());
        }

        /// <summary>
        /// Uses the same name match as GetVideoItem with no template filter, so it returns the
        /// first descendant of any template named after the id.
        /// </summary>
        public override Item GetPlaylistItem(long playlistId, Database db)
        {
            Assert.ArgumentNotNull(db, "db");

            var brightcoveLibrary = db.GetItem(BrightcoveLibraryItem);
            return GetDescendantByItemName(brightcoveLibrary, playlistId.ToString());
        }

        /// <summary>
        /// Players are matched on the value of the Player ID field rather than on item name, so
        /// playerId 7 finds the first descendant whose field holds 7.
        /// </summary>
        public override Item GetPlayerItem(long playerId, Database db)
        {
            Assert.ArgumentNotNull(db, "db");

            var brightcoveLibrary = db.GetItem(BrightcoveLibraryItem);
            return GetDescendantByFieldValue(brightcoveLibrary, "Player ID", playerId.ToString());
        }

        public override TagFolderItem GetTagFolderItem(AccountItem accountItem)
        {
            Assert.ArgumentNotNull(accountItem, "accountItem");

            var item = GetDescendantFromTemplateId(accountItem.InnerItem, BrightcoveTemplates.TagFolder.ID);
            TagFolderItem tag = null;

            if (item != null)
            {
                tag = item;
            }

            return tag;
        }

        public override TagFolderItem GetTagFolderItem(long publisherId, Database db)
        {
            var account = GetAccountItem(publisherId, db);

            return GetTagFolderItem(account);
        }


        /// <summary>
        /// Searches the whole tag folder subtree by item name, so nested tags are found as well; an
        /// empty tag name fails the name assertion.
        /// </summary>
        public override Item GetTagItem(string tagName, TagFolderItem tagFolderItem)
        {
            return GetDescendantByItemName(tagFolderItem.InnerItem, tagName);
        }

        public override List<Item> CreateTagItems(List<string> tagNames, TagFolderItem tagFolderItem)
        {
            // A null or empty list returns a fresh empty list without running the pipeline.
            if (tagNames == null || tagNames.Count == 0)
            {
                return new System.Collections.Generic.List<Item>();
            }

            VideoEntityManager.GetAccountItem(tagFolderItem.InnerItem);
            // Whatever the brightcoveCreateTags processors leave in NewTagItems is returned as is.
            var args = new Pipelines.Media.CreateTags.CreateTagsArgs();
            args.TagNames = tagNames;
            args.TagFolderItem = tagFolderItem;

            Sitecore.Pipelines.CorePipeline.Run("brightcoveCreateTags", args);

            return args.NewTagItems;
        }

        /// <summary>
        /// Looks only at the ancestors, not at the item itself, and takes the first one in
        /// Axes.GetAncestors order whose template is AccountFolder.
        /// </summary>
        public override AccountItem GetAccountItem(Item item)
        {
            Assert.ArgumentNotNull(item, "item");

            return GetFirstAncestor(item, BrightcoveTemplates.AccountFolder.ID);
        }

        public override bool IsVideoItem(Item item)
        {
            return IsItemBasedOnTemplate(item, BrightcoveTemplates.Video.ID);
        }

        public override bool IsPlaylistItem(Item item)
        {
            return IsItemBasedOnTemplate(item, BrightcoveTemplates.Playlist.ID);
        }

        public override bool IsVideoPlayerItem(Item item)
        {
            return IsItemBasedOnTemplate(item, BrightcoveTemplates.VideoPlayer.ID);
        }

        public override bool IsPlaylistPlayerItem(Item item)
        {
            return IsItemBasedOnTemplate(item, BrightcoveTemplates.PlaylistPlayer.ID);
        }

        /// <summary>
        /// Compares only the item's own template ID, so items whose template merely inherits from
        /// the given one do not match; a null item gives false.
        /// </summary>
        private bool IsItemBasedOnTemplate(Item item, ID templateId)
        {
            return item != null && item.TemplateID == templateId;
        }

        /// <summary>
        /// Video and playlist items get the preview player set on their account's player library;
        /// video-player and playlist-player items get their first Player-template ancestor. Any
        /// other template, or a missing account or library, gives null.
        /// </summary>
        public override PlayerItem GetPlayerItem(Item item)
        {
            Assert.ArgumentNotNull(item, "item");

            PlayerItem output = null;

            if (IsVideoItem(item) || IsPlaylistItem(item))
            {
                var account = VideoEntityManager.GetAccountItem(item);
                if (account != null)
                {
                    var playerLibrary = VideoEntityManager.GetPlayerLibraryItem(account);
                    if (playerLibrary != null)
                    {
                        if (IsVideoItem(item))
                        {
                            output = playerLibrary.VideoPlayerForPreview;
                        }
                        else if (IsPlaylistItem(item))
                        {
                            output = playerLibrary.PlaylistPlayerForPreview;
                        }
                    }
                }
            }
            else if (IsVideoPlayerItem(item) || IsPlaylistPlayerItem(item))
            {
                var playerItem = GetFirstAncestor(item, BrightcoveTemplates.Player.ID);

                if (playerItem != null)
                {
                    output = playerItem;
                }
            }

            return output;
        }

        private static readonly ID _BrightcoveLibraryItem = new ID("{55CE0647-EE12-4B80-A1CB-26CB1C4B6423}");
    }
}
