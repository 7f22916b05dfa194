/*
 * Creates a video on the remote service as one step of the create-video pipeline. Process checks
 * the arguments, builds an RPC body with GetRpcData, and posts it with the file name and bytes to
 * the account's write URL. On success it stores the returned id in args.NewVideoId. A failed call
 * is logged, recorded in the args and aborts the pipeline, so later steps do not run.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class AddVideoToBrightcove
  {
    public virtual void Process(CreateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
      Assert.ArgumentNotNull(args.VideoLibraryItem, "args.LibraryItem");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      // set up rpc call to Brightcove and send off request
      RpcPostData postData = this.GetRpcData(args);
      // The type argument long? is the shape of the result, which is the new video's id.
      var response = args.RequestHelper.DoPost<long?>(args.AccountItem.ApiAccountSettings.WriteUrl, postData, args.FileName, args.FileBytes);

      // if call fails, pipeline is aborted
      if (response.Error.Message != null)
      {
        var message = string.Format("(Pipeline) - AddVideoToBrightcove - error code: {0}, error name: {1}, error message: {2}", response.Error.Code, response.Error.Name, response.Error.Message);
        Log.Error(message);
        args.AddMessage(message);
        args.WasError = true;
        // Error.Code is nullable, so a missing code is stored as 0.
        args.BrightcoveErrorCode = response.Error.Code.GetValueOrDefault();
        args.AbortPipeline();
        return;
      }

      // A response with no result gives an id of 0 here.
      var mediaId = response.Result.GetValueOrDefault();
      var resultMessage = string.Format("(Pipeline) - AddVideoToBrightcove - video {0} was added to Brightcove", mediaId);
      Log.Info(resultMessage);
      args.NewVideoId = mediaId;
    }

    protected virtual RpcPostData GetRpcData(CreateVideoArgs args)
    {
      // This method is overridable. It passes args.Parameters unchanged as the create_video
      // parameters.
      return new RpcPostData { Method = "create_video", Parameters = args.Parameters };
    }
  }
}
