namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Names must match the service's cue point types.
    /// </summary>
    public enum CuePointTypeOptions
    {
        /// <summary>
        /// An Ad cue point.
        /// </summary>
        AD,
        /// <summary>
        /// A code cue point.
        /// </summary>
        CODE,
        /// <summary>
        /// A chapter cue point.
        /// </summary>
        CHAPTER,
    }
}
