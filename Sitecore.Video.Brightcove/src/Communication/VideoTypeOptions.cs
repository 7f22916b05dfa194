/*
 * Video file roles: FLV preview, full, bumper, or digital master.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum VideoTypeOptions
    {
        FLV_PREVIEW,
        FLV_FULL,
        FLV_BUMPER,
        DIGITAL_MASTER,
    }
}
