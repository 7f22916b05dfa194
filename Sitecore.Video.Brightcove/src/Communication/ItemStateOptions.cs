/*
 * Lifecycle states of a Brightcove item: active, inactive or deleted.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum ItemStateOptions
    {
        ACTIVE,
        INACTIVE,
        DELETED,
    }
}
