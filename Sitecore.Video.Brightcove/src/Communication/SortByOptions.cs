namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Names are the sort values sent to the service.
    /// </summary>
    public enum SortByOptions
    {
        /**
		 * Sort by publish date.
		 * (Default)
		 */
        PUBLISH_DATE,
        /**
		 * Sort by creation date.
		 */
        CREATION_DATE,
        /**
		 * Sort by modified date.
		 */
        MODIFIED_DATE,
        /**
		 * Sort by total plays.
		 */
        PLAYS_TOTAL,
        /**
		 * Sort by plays in the last 7 days.
		 */
        PLAYS_TRAILING_WEEK,
    }
}
