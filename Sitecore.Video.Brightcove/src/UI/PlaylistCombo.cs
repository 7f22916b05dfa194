namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// A playlist that a VideoPlayer lists in its combo box.
    /// </summary>
    public class PlaylistCombo
    {
        public PlaylistCombo(long playlistId)
        {
            this.PlaylistId = playlistId;
        }

        public long PlaylistId { get; private set; }
    }
}
