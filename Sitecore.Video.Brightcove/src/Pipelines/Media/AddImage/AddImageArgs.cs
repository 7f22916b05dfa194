#region Using

using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media.AddImage
{
    /// <summary>
    /// Args for adding an image to a video in Brightcove and updating the Sitecore data with the new data
    /// </summary>
    public class AddImageArgs : MediaApiCallWriteArgs
    {
        #region Fields

        /// <summary>
        /// Cached lazily from VideoItem on first read.
        /// </summary>
        private Item _Item;

        #endregion

        #region Initialization

        public AddImageArgs()
        {
            // Default type for the uploaded file; set another type before the post to override it.
            FileContentType = "application/octet-stream";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance was error.
        /// </summary>
        /// <value><c>true</c> if this instance was error; otherwise, <c>false</c>.</value>
        public bool WasError { get; set; }

        /// <summary>
        /// Gets the brightcove error code.
        /// </summary>
        /// <value>The brightcove error code.</value>
        public int BrightcoveErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the new image id.
        /// </summary>
        /// <value>The new image id.</value>
        public long NewImageId { get; set; }

        /// <summary>
        /// Gets or sets the publisher id.
        /// </summary>
        /// <value>The publisher id.</value>
        public long PublisherId { get; set; }

        /// <summary>
        /// Gets or sets the new image method parameters.
        /// </summary>
        /// <value>The new image method parameters.</value>
        public AddImageParameters Parameters { get; set; }

        /// <summary>
        /// Gets or sets the video item.
        /// </summary>
        /// <value>The video item.</value>
        public VideoItem VideoItem { get; set; }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file bytes.
        /// </summary>
        /// <value>The file bytes.</value>
        public byte[] FileBytes { get; set; }

        /// <summary>
        /// Gets or sets the file content type.
        /// </summary>
        /// <value>The file content type.</value>
        public string FileContentType { get; set; }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <value>The item.</value>
        public override Item Item
        {
            // Once the getter has cached a non-null item, later changes to VideoItem are not
            // picked up.
            get
            {
                if (_Item == null && VideoItem != null)
                {
                    _Item = VideoItem.InnerItem;
                }

                return _Item;
            }
        }

        #endregion
    }
}
