/*
 * Chooses whether new items, updated items, or both are handled.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum UpdateType
    {
        NEW,
        UPDATE,
        BOTH,
    }
}
