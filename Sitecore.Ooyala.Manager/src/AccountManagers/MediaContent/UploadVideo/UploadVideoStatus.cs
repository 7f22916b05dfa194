using System;

namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent.UploadVideo
{
    /// <summary>
    /// Defines the upload video status class
    /// </summary>
    public sealed class UploadVideoStatus
    {
        /// <summary>
        /// Gets or sets the embed
        /// </summary>
        /// <value>
        /// The embed.
        /// </value>
        public string Embed { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is canceled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is canceled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is failed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is failed; otherwise, <c>false</c>.
        /// </value>
        public bool IsFailed { get; set; }
    }
}
