using Sitecore.Data;

namespace Sitecore.Ooyala.Common
{
    /// <summary>
    /// The query of an upload request to the Ooyala HTTP handler.
    /// </summary>
    public class UploadRequestProperties
    {
        public ID VideoID { get; set; }

        public ID AccountID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsReupload { get; set; }
    }
}
