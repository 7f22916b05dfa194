/*
 * Lists the controller types a Brightcove video can be delivered through, such as Akamai,
 * Limelight and live streaming.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum ControllerTypeOptions
    {
        DEFAULT,
        AKAMAI_STREAMING,
        AKAMAI_SECURE_STREAMING,
        AKAMAI_LIVE,
        AKAMAI_HD,
        AKAMAI_HD_LIVE,
        LIMELIGHT_LIVE,
        LIMELIGHT_MEDIAVAULT,
        LIVE_STREAMING,
    }
}
