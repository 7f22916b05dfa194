/*
 * Kinds of images attached to Brightcove media, from thumbnails and stills to logos.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum ImageTypeOptions
    {
        THUMBNAIL,
        VIDEO_STILL,
        SYNDICATION_STILL,
        BACKGROUND,
        LOGO,
        LOGO_OVERLAY,
    }
}
