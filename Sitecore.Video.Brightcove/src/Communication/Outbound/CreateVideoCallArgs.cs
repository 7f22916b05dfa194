/*
 * Carries the inputs for an outbound video-creation call: the creation parameters, the target
 * video library item, and the file's name, bytes and content type.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
    public class CreateVideoCallArgs : OutboundCallArgsBase
    {
        public CreateVideoCallArgs()
        {
            // Defaults the content type to generic binary; callers may overwrite it after
            // construction.
            FileContentType = "application/octet-stream";
        }

        public CreateVideoParameters Parameters { get; set; }
        public VideoLibraryItem VideoLibraryItem { get; set; }
        public string FileName { get; set; }
        public byte[] FileBytes { get; set; }
        public string FileContentType { get; set; }
    }
}
