using System.IO;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Ooyala.Common
{
    /// <summary>
    /// A video file to upload to the account of AccountItem, for the video item VideoId; Embed is
    /// set to the new video's embed code, or to an empty string when nothing was uploaded.
    /// </summary>
    public class VideoProperties
    {
        public string ApiKey { get; set; }

        public string ApiSecret { get; set; }

        public Item AccountItem { get; set; }

        public ID VideoId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string FileName { get; set; }

        public Stream Stream { get; set; }

        public string Embed { get; set; }
    }
}
