/*
 * Actions a video queue entry can request, such as syncing Sitecore, updating Brightcove, or
 * downloading libraries.
 */
namespace Sitecore.Video.Brightcove.Queue
{
    public enum VideoQueueActions
    {
        UpdateSitecore,
        UpdateSitecoreVideos,
        UpdateSitecorePlaylists,
        UpdateBrightcove,
        DeleteBrightcove,
        DownloadAccountLibrary,
        DownloadPlaylistLibrary,
        ForceContent,
        DownloadVideo,
    }
}
