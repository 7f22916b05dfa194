namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Names must match the service's playlist types; only EXPLICIT uses a fixed video list.
    /// </summary>
    public enum PlaylistTypeOptions
    {
        /**
         * The select videos manually via the API or Video Cloud Studio.
         */
        EXPLICIT,
        /**
         * The oldest videos that match your criteria.
         */
        OLDEST_TO_NEWEST,
        /**
         * The newest videos that match your criteria.
         */
        NEWEST_TO_OLDEST,
        /**
         * The same-named videos (from A-Z) that match your criteria.
         */
        ALPHABETICAL,
        /**
         * The most-viewed videos that match your criteria.
         */
        PLAYS_TOTAL,
        /**
         * The newest videos based on most views in the last seven days.
         */
        PLAYS_TRAILING_WEEK,
    }
}
