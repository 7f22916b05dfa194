/*
 * Two economics settings for a video: free or ad-supported.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum EconomicsOptions
    {
        FREE,
        AD_SUPPORTED,
    }
}
