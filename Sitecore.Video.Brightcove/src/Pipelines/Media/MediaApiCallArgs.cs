#region Using

using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media
{
    /// <summary>
	/// Base args for Brightcove media api calls.
	/// </summary>
	public abstract class MediaApiCallArgs : PipelineArgs
    {
        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaApiCallArgs"/> class.
        /// </summary>
        protected MediaApiCallArgs()
        {
            // Every call gets its own RequestHelper by default; it can be replaced before the
            // pipeline runs.
            RequestHelper = new RequestHelper();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the request helper.
        /// </summary>
        /// <value>The request helper.</value>
        public RequestHelper RequestHelper { get; set; }

        /// <summary>
        /// Gets or sets the account item for this call.
        /// </summary>
        /// <value>The account item for this call.</value>
        public AccountItem AccountItem { get; set; }

        #endregion
    }
}
