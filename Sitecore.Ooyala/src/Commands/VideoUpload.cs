using Sitecore.Shell.Framework.Commands;
using Sitecore.Text;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Ooyala.Commands
{
    /// <summary>
    /// Handles the ooyala:videoUpload message that VideoUploadProvider.RunCreateVideoForm sends for a
    /// new video item: opens the upload form (UploadVideo.aspx) with the message's account, video
    /// item, name, largest file size and type (1 from the page editor).
    /// </summary>
    public class VideoUpload : Command
    {
        public const string FormPath = "/sitecore modules/shell/Ooyala/UploadVideo.aspx";

        public override void Execute(CommandContext context)
        {
            var url = new UrlString(FormPath);
            foreach (string name in new[] { "accId", "videoId", "name", "maxFileSize", "type" })
            {
                url.Append(name, context.Parameters[name] ?? string.Empty);
            }

            SheerResponse.ShowModalDialog(url.ToString());
        }
    }
}
