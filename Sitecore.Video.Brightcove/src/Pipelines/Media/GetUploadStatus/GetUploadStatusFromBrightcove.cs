/*
 * Asks Brightcove for the processing status of an upload by posting a get_upload_status call to
 * the account's write URL, then stores the result on args. GetRpcData builds the call from
 * args.Parameters and can be overridden. Errors reported in the reply are logged, added to the
 * args messages and flagged through WasError and BrightcoveErrorCode, which leaves UploadStatus
 * unset.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.GetUploadStatus
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication;
  using Sitecore.Video.Brightcove.Communication.Outbound;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Communication.Outbound.Output;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetUploadStatusFromBrightcove
  {
    /// <summary>
    /// Overridable hook that pairs the method name with the caller's parameters.
    /// </summary>
    protected virtual RpcPostData GetRpcData(GetUploadStatusArgs args)
    {
      return new RpcPostData
                    {
                      Method = "get_upload_status",
                      Parameters = args.Parameters
                    };
    }

    public virtual void Process(GetUploadStatusArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
      Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      string message;

      RpcPostData rpcData = GetRpcData(args);

      RequestHelper helper = args.RequestHelper;
      string writeUrl = args.AccountItem.ApiAccountSettings.WriteUrl;
      // The result is read as a nullable enum, so a null result deserializes to null instead of
      // making Json.NET throw.
      RpcPostResponse<UploadStatusOptions?> rpcResponse = helper.DoPost<UploadStatusOptions?>(writeUrl, rpcData);

      if (rpcResponse.Error.Message != null)
      {
        message = string.Format("(Pipeline) - GetUploadStatusFromBrightcove - error code: {0}, error name: {1}, error message: {2}", rpcResponse.Error.Code, rpcResponse.Error.Name, rpcResponse.Error.Message);
        Log.Error(message);
        // Unlike the delete steps, this step also adds the error text to the args messages.
        args.AddMessage(message);
        args.WasError = true;
        args.BrightcoveErrorCode = rpcResponse.Error.Code ?? 0;
        return;
      }

      // A null result becomes default(UploadStatusOptions), which is the value 0.
      UploadStatusOptions status = rpcResponse.Result.GetValueOrDefault();

      Log.Info(string.Format("(Pipeline) - GetUploadStatusFromBrightcove - response result: {0}", status));
      args.UploadStatus = status;
    }
  }
}
