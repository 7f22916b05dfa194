namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Names must match the service's upload states.
    /// </summary>
    public enum UploadStatusOptions
    {
        /**
		 * The video is uploading.
		 */
        UPLOADING,
        /**
		 * The video is processing.
		 */
        PROCESSING,
        /**
		 * The video is complete.
		 */
        COMPLETE,
        /**
		 * The upload process had an error.
		 */
        ERROR,
        /**
		 * The video is in an undefined state.
		 */
        UNDEFINED,
    }
}
