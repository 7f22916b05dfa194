/*
 * Copies args.NewVideoId into the parameters' video data, so NewVideoId must be set before this
 * step runs; each assert throws on a null argument.
 */
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  public class UpdateVideoData
  {
    public virtual void Process(CreateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
      Assert.ArgumentNotNull(args.Parameters.VideoData, "args.Parameters.VideoData");

      var videoData = args.Parameters.VideoData;

      // set the video id
      videoData.VideoId = args.NewVideoId;
    }
  }
}
