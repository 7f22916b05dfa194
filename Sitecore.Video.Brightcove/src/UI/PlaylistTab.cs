namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// A playlist that a VideoPlayer shows as one of its tabs.
    /// </summary>
    public class PlaylistTab
    {
        public PlaylistTab(long playlistId)
        {
            this.PlaylistId = playlistId;
        }

        public long PlaylistId { get; private set; }
    }
}
