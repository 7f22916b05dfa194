namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  using System.IO;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;

  public class SetRequiredDataValuesIfMissing
  {
    /// <summary>
    /// Fills in the video name and short description when they are empty, so the import does not
    /// lack them.
    /// </summary>
    public virtual void Process(CreateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.CreateVideoParameters");
      Assert.ArgumentNotNull(args.Parameters.VideoData, "args.CreateVideoParameters.VideoData");

      // If we are missing any of the required values for import, then add them
      var videoData = args.Parameters.VideoData;

      if (string.IsNullOrEmpty(videoData.VideoName))
      {
        // Remove the file extension from the file name
        videoData.VideoName = Path.GetFileNameWithoutExtension(args.FileName);
      }

      if (string.IsNullOrEmpty(videoData.ShortDescription))
      {
        // This falls back to the name set just above, so it runs after the name step.
        videoData.ShortDescription = videoData.VideoName;
      }
    }
  }
}
