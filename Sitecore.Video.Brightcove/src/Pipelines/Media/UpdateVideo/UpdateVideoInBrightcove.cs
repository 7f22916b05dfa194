/*
 * Sends the accumulated update parameters to Brightcove as an update_video RPC call and records
 * the outcome on args. It expects RequestHelper and an account with API settings to be present, as
 * GetAccountItemFromVideoItem sets them. It reports failure through WasError and
 * BrightcoveErrorCode and does not abort the pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Communication.Outbound.Output;

  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class UpdateVideoInBrightcove
  {
    public virtual void Process(UpdateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      this.UpdateVideo(args);
    }

    protected virtual void UpdateVideo(UpdateVideoArgs args)
    {
      var rpcPostData = new RpcPostData();
      rpcPostData.Method = "update_video";
      rpcPostData.Parameters = args.Parameters;

      RequestHelper httpHelper = args.RequestHelper;
      // At this point Parameters holds the write token and the VideoData filled in by the earlier
      // steps, and the request goes to the account's write URL.
      RpcPostResponse response = httpHelper.DoPost(args.AccountItem.ApiAccountSettings.WriteUrl, rpcPostData);

      // An error is recognised by a non-null message; a missing error code is recorded as 0
      // through GetValueOrDefault.
      if (response.Error.Message != null)
      {
        var message = string.Format(" (Pipeline) - UpdateVideoInBrightcove - error code: {0}, error name: {1}, error message: {2}",
          response.Error.Code, response.Error.Name, response.Error.Message);
        Log.Error(message);
        args.WasError = true;
        args.BrightcoveErrorCode = response.Error.Code.GetValueOrDefault();
        return;
      }
      else
      {
        // The updated id comes from the local video item, not from the response.
        args.UpdatedVideoId = args.VideoItem.BrightcoveId;
        var message = string.Format(" (Pipeline) - UpdateVideoInBrightcove - video {0} was updated in Brightcove", args.UpdatedVideoId);
        Log.Info(message);
      }
    }
  }
}
