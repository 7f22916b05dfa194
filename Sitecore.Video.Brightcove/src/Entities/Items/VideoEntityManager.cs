/*
 * Gives static access to item lookups for Brightcove accounts, libraries, tags, videos, playlists
 * and players by forwarding every call to a configured provider. The static constructor builds a
 * ProviderHelper bound to the configuration name videoEntityManager. Each static method reads
 * Helper.Provider and passes its arguments through unchanged, so behaviour, null results and
 * argument checks come from whichever provider that configuration selects. No state is held here
 * beyond the helper.
 */
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class VideoEntityManager
    {
        /// <summary>
        /// Runs once before any static member is used, so Helper is set before Provider or any
        /// lookup reads it; declaring the field at the end of the class does not change that order.
        /// </summary>
        static VideoEntityManager()
        {
            Helper = new ProviderHelper<VideoEntityProviderBase, VideoEntityProviderCollection>("videoEntityManager");
        }

        /// <summary>
        /// The default provider resolved by the helper from configuration; every lookup below goes
        /// through it, so with VideoEntityProvider configured its query logic applies.
        /// </summary>
        public static VideoEntityProviderBase Provider
        {
            get { return Helper.Provider; }
        }

        /// <summary>
        /// All providers the helper loaded, held in a collection whose Add asserts that each entry
        /// derives from VideoEntityProviderBase.
        /// </summary>
        public static VideoEntityProviderCollection Providers
        {
            get { return Helper.Providers; }
        }

        /// <summary>
        /// Publisher-id overloads first resolve an account inside the given database; the
        /// AccountItem overloads below skip that step and search within an account already in hand.
        /// </summary>
        public static AccountItem GetAccountItem(long publisherId, Database db)
        {
            return Provider.GetAccountItem(publisherId, db);
        }

        public static VideoLibraryItem GetVideoLibraryItem(long publisherId, Database db)
        {
            return Provider.GetVideoLibraryItem(publisherId, db);
        }
        public static VideoLibraryItem GetVideoLibraryItem(AccountItem accountItem)
        {
            return Provider.GetVideoLibraryItem(accountItem);
        }

        public static PlaylistLibraryItem GetPlaylistLibraryItem(long publisherId, Database db)
        {
            return Provider.GetPlaylistLibraryItem(publisherId, db);
        }
        public static PlaylistLibraryItem GetPlaylistLibraryItem(AccountItem accountItem)
        {
            return Provider.GetPlaylistLibraryItem(accountItem);
        }
                
        public static PlayerLibraryItem GetPlayerLibraryItem(long publisherId, Database db)
        {
            return Provider.GetPlayerLibraryItem(publisherId, db);
        }
        public static PlayerLibraryItem GetPlayerLibraryItem(AccountItem accountItem)
        {
            return Provider.GetPlayerLibraryItem(accountItem);
        }

        public static TagFolderItem GetTagFolderItem(long publisherId, Database db)
        {
            return Provider.GetTagFolderItem(publisherId, db);
        }
        public static TagFolderItem GetTagFolderItem(AccountItem accountItem)
        {
            return Provider.GetTagFolderItem(accountItem);
        }

        public static Item GetTagItem(string tagName, TagFolderItem tagFolderItem)
        {
            return Provider.GetTagItem(tagName, tagFolderItem);
        }

        /// <summary>
        /// Hands the names to the provider; in VideoEntityProvider a null or empty list returns an
        /// empty list, and otherwise the brightcoveCreateTags pipeline creates the items.
        /// </summary>
        public static System.Collections.Generic.List<Item> CreateTagItems(System.Collections.Generic.List<string> tagNames, TagFolderItem tagFolderItem)
        {
            return Provider.CreateTagItems(tagNames, tagFolderItem);
        }

        public static Item GetVideoItem(long videoId, Database db)
        {
            return Provider.GetVideoItem(videoId, db);
        }

        public static Item GetPlaylistItem(long playlistId, Database db)
        {
            return Provider.GetPlaylistItem(playlistId, db);
        }

        /// <summary>
        /// The id is passed to the provider's player lookup, which in VideoEntityProvider matches
        /// it against a Player ID field rather than an item name.
        /// </summary>
        public static Item GetPlayerItem(long playlistId, Database db)
        {
            return Provider.GetPlayerItem(playlistId, db);
        }
        /// <summary>
        /// Resolves the player to use for a video, playlist or player item; VideoEntityProvider
        /// returns null for items of other templates.
        /// </summary>
        public static PlayerItem GetPlayerItem(Item item)
        {
            return Provider.GetPlayerItem(item);
        }
        
        public static AccountItem GetAccountItem(Item item)
        {
            return Provider.GetAccountItem(item);
        }

        public static bool IsVideoItem(Item item)
        {
            return Provider.IsVideoItem(item);
        }

        public static bool IsPlaylistItem(Item item)
        {
            return Provider.IsPlaylistItem(item);
        }

        public static bool IsVideoPlayerItem(Item item)
        {
            return Provider.IsVideoPlayerItem(item);
        }

        public static bool IsPlaylistPlayerItem(Item item)
        {
            return Provider.IsPlaylistPlayerItem(item);
        }

        public static Item GetFirstAncestor(Item item, ID ancestorTemplateId)
        {
            return Provider.GetFirstAncestor(item, ancestorTemplateId);
        }

        public static Item GetDescendantByItemName(Item rootItem, string itemName)
        {
            return Provider.GetDescendantByItemName(rootItem, itemName);
        }
        public static Item GetDescendantByFieldValue(Item rootItem, string fieldName, string value)
        {
            return Provider.GetDescendantByFieldValue(rootItem, fieldName, value);
        }

        public static Item GetDescendantFromTemplateId(Item rootItem, ID templateId)
        {
            return Provider.GetDescendantFromTemplateId(rootItem, templateId);
        }

        public static Item GetChildByTemplateId(Item parentItem, ID templateId)
        {
            return Provider.GetChildByTemplateId(parentItem, templateId);
        }
        public static Item[] GetChildrenByTemplateId(Item parentItem, ID templateId)
        {
            return Provider.GetChildrenByTemplateId(parentItem, templateId);
        }
        public static Item[] GetDescendantsByTemplateId(Item parentItem, ID templateId)
        {
            return Provider.GetDescendantsByTemplateId(parentItem, templateId);
        }

        /// <summary>
        /// requireBoth selects whether the child must match both the template name and the item
        /// name, or either one.
        /// </summary>
        public static Item GetChildByNames(Item parentItem, string templateName, string itemName, bool requireBoth)
        {
            return Provider.GetChildByNames(parentItem, templateName, itemName, requireBoth);
        }

        private static readonly ProviderHelper<VideoEntityProviderBase, VideoEntityProviderCollection> Helper;
    }
}
