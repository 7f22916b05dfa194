namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// File container format of a rendition.
    /// </summary>
    public enum VideoContainerOptions
    {
        /**
		 * Mpeg 4 video files. (mp4)
		 */
        MP4,
        /**
		 * Flash video files. (flv)
		 */
        FLV,
    }
}
