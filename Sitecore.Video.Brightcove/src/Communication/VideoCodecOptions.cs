/*
 * Video codecs a rendition can report, including undefined and none values.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum VideoCodecOptions
    {
        UNDEFINED,
        NONE,
        SORENSON,
        ON2,
        H264,
    }
}
