/*
 * Static entry point that forwards every account lookup and API command to the configured outbound
 * provider. A static ProviderHelper keyed by "videoOutboundManager" resolves that provider. Each
 * method passes its argument straight to Provider and returns the result unchanged, so nulls,
 * return values and exceptions all come from the provider itself.
 */
using System.Collections.Generic;
using System.Configuration.Provider;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication
{
  public class VideoOutboundManager
  {
    /// <summary>
    /// Created once in the static constructor, before any member of this class is first used.
    /// </summary>
    private static readonly Sitecore.Configuration.ProviderHelper<VideoOutboundProviderBase, VideoOutboundProviderCollection> Helper;

    static VideoOutboundManager()
    {
      Helper = new ProviderHelper<VideoOutboundProviderBase, VideoOutboundProviderCollection>("videoOutboundManager");
    }

    public static VideoOutboundProviderBase Provider
    {
      get
      {
        // Every call reads Provider through the helper; no instance is cached in this class.
        return Helper.Provider;
      }
    }

    public static VideoOutboundProviderCollection Providers
    {
      get
      {
        // All configured providers; the methods below use only Provider.
        return Helper.Providers;
      }
    }

    public static ApiAccountSettings GetApiAccountSettings(long publisherId)
    {
      return Provider.GetApiAccountSettings(publisherId);
    }

    /// <summary>
    /// The set is whatever the provider builds; because ApiAccountSettings has no Equals override,
    /// its entries are distinct by reference, not by PublisherId.
    /// </summary>
    public static HashSet<ApiAccountSettings> GetAllApiAccountSettings()
    {
      return Provider.GetAllApiAccountSettings();
    }

    #region Get Appropriate SC Item

    public static AccountItem GetAccountItem(long publisherId, Database database)
    {
      return Provider.GetAccountItem(publisherId, database);
    }
    
    #endregion

    #region API Commands

    public static VideoItem CreateVideo(CreateVideoCallArgs callArgs)
    {
      return Provider.CreateVideo(callArgs);
    }

    public static long AddImageToVideo(AddImageCallArgs callArgs)
    {
      return Provider.AddImageToVideo(callArgs);
    }

    public static bool DeleteVideo(DeleteVideoCallArgs callArgs)
    {
      return Provider.DeleteVideo(callArgs);
    }
    public static PlaylistItem CreatePlaylist(CreatePlaylistCallArgs callArgs)
    {
      return Provider.CreatePlaylist(callArgs);
    }

    public static bool DeletePlaylist(DeletePlaylistCallArgs callArgs)
    {
      return Provider.DeletePlaylist(callArgs);
    }

    public static List<VideoData> FindAllVideos(FindAllVideosCallArgs callArgs)
    {
      return Provider.FindAllVideos(callArgs);
    }

    public static VideoData FindVideoById(FindVideoCallArgs callArgs)
    {
      return Provider.FindVideoById(callArgs);
    }

    public static List<PlaylistData> FindAllPlaylists(FindAllPlaylistsCallArgs callArgs)
    {
      return Provider.FindAllPlaylists(callArgs);
    }

    public static PlaylistData FindPlaylistById(FindPlaylistCallArgs callArgs)
    {
      return Provider.FindPlaylistById(callArgs);
    }

    public static bool UpdateVideo(UpdateVideoCallArgs callArgs)
    {
      return Provider.UpdateVideo(callArgs);
    }

    public static bool UpdatePlaylist(UpdatePlaylistCallArgs callArgs)
    {
      return Provider.UpdatePlaylist(callArgs);
    }

    public static UploadStatusOptions GetUploadStatus(GetUploadStatusCallArgs parameters)
    {
      return Provider.GetUploadStatus(parameters);
    }

    #endregion

  }
}
