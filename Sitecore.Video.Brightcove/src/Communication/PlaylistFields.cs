namespace Sitecore.Video.Brightcove.Communication
{
    /// <summary>
    /// Member names are the field names sent to the service, so their case matters.
    /// </summary>
    public enum PlaylistFields
    {
        /**
		 * The playlist's Brightcove player's ID.
		 */
        id,
        /**
		 * The user defined playlist's ID.
		 */
        referenceId,
        /**
		 * The Brightcove publisher's ID.
		 */
        accountId,
        /**
		 * The playlist's name.
		 */
        name,
        /**
		 * The playlist's short description.
		 */
        shortDescription,
        /**
		 * A list of video IDs for this playlist.  (Only used for Explicit Playlist Types)
		 */
        videoIds,
        /**
		 * The related videos for this playlist.  (Only used for non-Explicit Playlist Types)
		 */
        videos,
        /**
		 * The playlist type for this playlist.
		 */
        playlistType,
        /**
		 * The filter tags for the playlist.
		 */
        filterTags,
        /**
		 * The tag inclusion rule for the playlist filters.
		 */
        tagInclusionRule,
        /**
         * The URL of the playlist thumbnail.
         */
        thumbnailURL,
    }
}
