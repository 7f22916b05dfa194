/*
 * Static facade that passes each call through to the default inbound provider. The static
 * constructor creates one ProviderHelper that both Provider and Providers read. Every method is a
 * one-line delegation, so its behaviour on null, unknown or duplicate input is that of the
 * configured provider. The calls cover account lookup, ancestor search, and importing video and
 * playlist data and their tags into library items.
 */
namespace Sitecore.Video.Brightcove.Communication
{
  using System.Collections.Generic;

  using Sitecore.Configuration;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Sitecore.Video.Brightcove.Entities.Items.Container;

  public class VideoInboundManager
  {
      /// <summary>
      /// Set once in the static constructor. Every static member depends on it, directly or through
      /// Provider.
      /// </summary>
      private static readonly ProviderHelper<VideoInboundProviderBase, VideoInboundProviderCollection> Helper;

      static VideoInboundManager()
      {
          // The name passed here selects which configured provider set the helper loads, including
          // its default provider.
          Helper = new ProviderHelper<VideoInboundProviderBase, VideoInboundProviderCollection>("videoInboundManager");
      }

      /// <summary>
      /// The default VideoInboundProvider instance
      /// </summary>
      public static VideoInboundProviderBase Provider { get { return Helper.Provider; } }

      /// <summary>
      /// The VideoInboundProviderCollection instance
      /// </summary>
      public static VideoInboundProviderCollection Providers { get { return Helper.Providers; } }

      #region Current Provider/Account methods

      /// <summary>
      /// Returns true if the default provider's publisher id matches the supplied value
      /// </summary>
      public static bool IsValidPublisherId(long publisherId)
      {
          // In the base provider this is true exactly when GetAccountItem(publisherId) finds an
          // account item.
          return Provider.IsValidPublisherId(publisherId);
      }

      /// <summary>
      /// Returns an AccountItem matching the publisher id if it exists in the current tree
      /// </summary>
      public static AccountItem GetAccountItem(long publisherId)
      {
          return Provider.GetAccountItem(publisherId);
      }

      public static AccountItem GetAccountItem(Item item)
      {
          return Provider.GetAccountItem(item);
      }

      /// <summary>
      /// The base provider checks only the item's ancestors, not the item itself, and returns null
      /// when none has the template.
      /// </summary>
      public static Item GetFirstAncestor(Item item, ID ancestorTemplateId)
      {
          return Provider.GetFirstAncestor(item, ancestorTemplateId);
      }

      #endregion

      #region ImportToSitecore
    /// <summary>
    /// The returned UpdateInsertPair keeps created items in NewItems and changed ones in
    /// UpdatedItems. How utype affects the import is decided by the provider.
    /// </summary>
    public static UpdateInsertPair<VideoItem> ImportToSitecore(VideoData video, VideoLibraryItem libraryItem, UpdateType utype)
    {
        return Provider.ImportToSitecore(video, libraryItem, utype);
    }

    /// <summary>
    /// The list overload returns one combined UpdateInsertPair for the whole batch rather than one
    /// per video.
    /// </summary>
    public static UpdateInsertPair<VideoItem> ImportToSitecore(List<VideoData> videos, VideoLibraryItem libraryItem, UpdateType utype)
    {
        return Provider.ImportToSitecore(videos, libraryItem, utype);
    }

    public static UpdateInsertPair<PlaylistItem> ImportToSitecore(PlaylistData playlist, PlaylistLibraryItem libraryItem, UpdateType utype)
    {
        return Provider.ImportToSitecore(playlist, libraryItem, utype);
    }

    public static UpdateInsertPair<PlaylistItem> ImportToSitecore(List<PlaylistData> playlist, PlaylistLibraryItem libraryItem, UpdateType utype)
    {
        return Provider.ImportToSitecore(playlist, libraryItem, utype);
    }

    #endregion

    #region Import Tags to Sitecore

    public static List<Item> ImportTagsToSitecore(VideoData video, VideoLibraryItem libraryItem)
    {
        return Provider.ImportTagsToSitecore(video, libraryItem);
    }

    public static List<Item> ImportTagsToSitecore(PlaylistData playlist, PlaylistLibraryItem libraryItem)
    {
        return Provider.ImportTagsToSitecore(playlist, libraryItem);
    }

      #endregion
  }
}
