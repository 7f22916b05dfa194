/*
 * Abstract base for inbound providers that find account items and import video and playlist data
 * and their tags into Sitecore library items. Subclasses supply account lookup and every import
 * method. The base derives IsValidPublisherId from GetAccountItem and implements GetFirstAncestor
 * over the item's ancestor axis. AccountItemDatabase defaults to master and is virtual so a
 * subclass can change it.
 */
namespace Sitecore.Video.Brightcove.Communication
{
  using System.Collections.Generic;
  using System.Configuration.Provider;
  using System.Linq;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Sitecore.Video.Brightcove.Entities.Items.Container;

  public abstract class VideoInboundProviderBase : ProviderBase
  {
      #region Provider Properties

      /// <summary>
      /// Returns the master database 
      /// </summary>
      public virtual Database AccountItemDatabase
      {
          get
          {
              // The database is looked up on every read rather than cached.
              return Database.GetDatabase("master");
          }
      }

      #endregion

      public abstract AccountItem GetAccountItem(long publisherId);

      public abstract AccountItem GetAccountItem(Item item);

      /// <summary>
      /// Returns true if the AccountItem with this publisher id exists in the tree
      /// </summary>
      public virtual bool IsValidPublisherId(long publisherId)
      {
          // Valid means only that an account item can be found. For example, publisherId 42 with
          // no matching account item gives false, whatever Brightcove itself holds.
          var accountItem = GetAccountItem(publisherId);
          return accountItem != null;
      }

      public virtual Item GetFirstAncestor(Item item, ID ancestorTemplateId)
      {
          // GetAncestors lists items from the root downward, so FirstOrDefault returns the
          // matching ancestor closest to the root, not the nearest one.
          var ancestors = new List<Item>(item.Axes.GetAncestors());
          return ancestors.FirstOrDefault(ancestorItem => ancestorItem.TemplateID.Equals(ancestorTemplateId));
      }

      #region Import to Sitecore

      #region Video
      public abstract UpdateInsertPair<VideoItem> ImportToSitecore(VideoData video, VideoLibraryItem libraryItem, UpdateType utype);

      public abstract UpdateInsertPair<VideoItem> ImportToSitecore(List<VideoData> videos, VideoLibraryItem libraryItem, UpdateType utype);
      #endregion Video

      #region Playlist
      public abstract UpdateInsertPair<PlaylistItem> ImportToSitecore(PlaylistData playlist, PlaylistLibraryItem libraryItem,
                                                                      UpdateType utype);

      public abstract UpdateInsertPair<PlaylistItem> ImportToSitecore(List<PlaylistData> playlists, PlaylistLibraryItem libraryItem,
                                                                      UpdateType utype);
      #endregion Playlist

      #endregion Import to Sitecore

      #region Import Tags

      public abstract List<Item> ImportTagsToSitecore(VideoData video, VideoLibraryItem libraryItem);

      public abstract List<Item> ImportTagsToSitecore(PlaylistData playlist, PlaylistLibraryItem libraryItem);
      #endregion
  }
}
