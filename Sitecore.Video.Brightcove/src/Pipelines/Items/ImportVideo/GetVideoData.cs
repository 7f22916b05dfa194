using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
  /// <summary>
  /// Retrieves the full Brightcove data for a video.
  /// </summary>
  public class GetVideoData
  {
    public virtual void Process(ImportVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // don't run this if the call was initiated from a playback event--the data will already be loaded, and calling this will override and remove the PlayerImportArgs
      if (args.VideoData != null)
      {
        return;
      }

      // The library item is only asserted after the early return, because preloaded data does not
      // need it.
      Assert.ArgumentNotNull(args.VideoLibraryItem, "args.VideoLibraryItem");

      var videoLibraryItem = args.VideoLibraryItem.InnerItem;

      // get account item from the video library item
      AccountItem accountItem = VideoEntityManager.GetAccountItem(videoLibraryItem);
      // A missing ApiAccountSettings is treated like a missing account, since the read token below
      // comes from it.
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetVideoData - Unable to locate account item for item {0}.", videoLibraryItem.ID));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // get the video
      // first set up parameters to pass in
      var parameters = new FindVideoParameters
      {
        VideoId = args.VideoId,
        ReadToken = accountItem.ApiAccountSettings.ReadToken,
      };
      // set input arguments to make the call
      var videoCallArgs = new FindVideoCallArgs
      {
        VideoLibraryItem = args.VideoLibraryItem,
        Parameters = parameters
      };
      // make the call
      var videoData = VideoOutboundManager.FindVideoById(videoCallArgs);

      // if no video returned, either not available or something is wrong
      if (videoData == null)
      {
        Log.Error(string.Format("(Pipeline) - GetVideoData - Unable to locate video {0}.", args.VideoId));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // good to go, put the found data onto the args
      Log.Info(string.Format("(Pipeline) - GetVideoData - Video data loaded for video {0}.", args.VideoId));
      // VideoData is only set on success, so later processors that assert it non-null never see a
      // failed lookup.
      args.VideoData = videoData;
    }
  }
}
