namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Names must match the service's delivery type values.
    /// </summary>
    public enum MediaDeliveryTypeOptions
    {
        /**
		 * Using a download link (full file download) to deliver the media.
		 */
        HTTP,
        /**
		 * Using the default Brightcove configured method of delivery.
		 */
        DEFAULT,
    }
}
