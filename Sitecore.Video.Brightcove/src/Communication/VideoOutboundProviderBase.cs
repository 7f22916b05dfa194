/*
 * Abstract contract that every outbound provider implements: account lookups plus create, update,
 * delete and find calls for videos and playlists. It derives from ProviderBase, so instances are
 * created and initialized through the .NET provider model. VideoOutboundManager calls these
 * members on its configured provider.
 */
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Text;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Communication.Outbound.Output;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication
{
  public abstract class VideoOutboundProviderBase : ProviderBase
  {
    #region Constructors

    /// <summary>
    /// The constructor is protected, so only subclasses can be constructed.
    /// </summary>
    protected VideoOutboundProviderBase()
      : base()
    {
    }

    #endregion

    #region Utility Methods

    public abstract AccountItem GetAccountItem(long publisherId, Database database);

    public abstract ApiAccountSettings GetApiAccountSettings(long publisherId);

    public abstract HashSet<ApiAccountSettings> GetAllApiAccountSettings();

    /// <summary>
    /// Defaults to UTF-8 and can be overridden by a subclass; no member here reads it.
    /// </summary>
    protected virtual System.Text.Encoding Encoding
    {
      get { return System.Text.Encoding.UTF8; }
    }

    #endregion

    #region API Commands

    #region Create Calls

    public abstract VideoItem CreateVideo(CreateVideoCallArgs callArgs);

    #endregion

    #region Update Calls

    public abstract bool UpdateVideo(UpdateVideoCallArgs callArgs);

    public abstract long AddImageToVideo(AddImageCallArgs callArgs);

    #endregion

    #region Delete Calls

    public abstract bool DeleteVideo(DeleteVideoCallArgs callArgs);

    #endregion

    #region Create Playlist Calls

    public abstract PlaylistItem CreatePlaylist(CreatePlaylistCallArgs callArgs);

    #endregion

    #region Delete Playlist Calls

    public abstract bool DeletePlaylist(DeletePlaylistCallArgs callArgs);

    #endregion

    #region Update Playlist Calls

    public abstract bool UpdatePlaylist(UpdatePlaylistCallArgs callArgs);

    #endregion

    #region Get Calls

    public abstract List<VideoData> FindAllVideos(FindAllVideosCallArgs callArgs);

    public abstract VideoData FindVideoById(FindVideoCallArgs callArgs);

    public abstract List<PlaylistData> FindAllPlaylists(FindAllPlaylistsCallArgs callArgs);

    public abstract PlaylistData FindPlaylistById(FindPlaylistCallArgs callArgs);
    
    public abstract UploadStatusOptions GetUploadStatus(GetUploadStatusCallArgs callArgs);
    #endregion

    #endregion
  }
}
