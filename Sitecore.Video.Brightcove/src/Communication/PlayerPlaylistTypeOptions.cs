/*
 * Playlist layouts a player can use; BaseVideoForm switches on these to decide which option
 * receives the media ID.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum PlayerPlaylistTypeOptions
    {
        None,
        ComboBox,
        Tabbed,
        VideoList,
    }
}
