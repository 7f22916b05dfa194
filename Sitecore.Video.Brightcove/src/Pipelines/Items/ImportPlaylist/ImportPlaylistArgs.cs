#region Using

using Sitecore.Data;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportPlaylist
{
    /// <summary>
    /// Arguments for the getting, inserting and updating playlist items.
    /// </summary>
    public class ImportPlaylistArgs : PipelineArgs
    {
        #region Initialization

        /// <summary>
        /// The template defaults to the playlist template; callers may set another one before the
        /// pipeline runs.
        /// </summary>
        public ImportPlaylistArgs()
        {
            PlaylistItemTemplateId = BrightcoveTemplates.Playlist.ID;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Brightcove playlist data being imported.
        /// </summary>
        /// <value>The Brightcove playlist data being imported.</value>
        public PlaylistData PlaylistData { get; set; }

        /// <summary>
        /// Gets or sets the type of update type.
        /// </summary>
        /// <value>The type of update type.</value>
        public UpdateType UpdateType { get; set; }

        /// <summary>
        /// Gets a value indicating whether the pipeline resulted in an error.
        /// </summary>
        /// <value><c>true</c> if pipeline was error; otherwise, <c>false</c>.</value>
        public bool WasError { get; set; }

        /// <summary>
        /// Gets a value indicating whether this was playlist item was created or not.
        /// </summary>
        /// <value><c>true</c> if created; otherwise, <c>false</c>.</value>
        public bool WasCreated { get; set; }

        /// <summary>
        /// Gets or sets the playlist item.
        /// </summary>
        /// <value>The playlist item.</value>
        public PlaylistItem PlaylistItem { get; set; }

        /// <summary>
        /// Gets or sets the playlist id.
        /// </summary>
        /// <value>The playlist id.</value>
        public long PlaylistId { get; set; }

        /// <summary>
        /// Gets or sets the new playlist item template id.
        /// </summary>
        /// <value>The new playlist item template id.</value>
        public ID PlaylistItemTemplateId { get; set; }

        /// <summary>
        /// Gets or sets the playlist library item.
        /// </summary>
        /// <value>The playlist library item.</value>
        public PlaylistLibraryItem PlaylistLibraryItem { get; set; }

        #endregion
    }
}
