/*
 * Sends a delete_playlist RPC post to the account's write URL, using the parameters prepared by
 * earlier steps, and records the outcome on args. It needs AccountItem and the write token to have
 * been set beforehand. An error reported in the reply sets WasError and the error code, while
 * success stores the deleted playlist id.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeletePlaylist
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class DeletePlaylistFromBrightcove
  {
    public virtual void Process(DeletePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      this.DeletePlaylist(args);
    }

    protected virtual void DeletePlaylist(DeletePlaylistArgs args)
    {
      string message;

      // Assemble the rpc post data 
      RpcPostData rpcData = new RpcPostData
                            {
                              Method = "delete_playlist",
                              Parameters = args.Parameters
                            };


      var helper = args.RequestHelper;

      var rpcResponse = helper.DoPost(args.AccountItem.ApiAccountSettings.WriteUrl, rpcData);

      // The request helper turns a null error into an object whose Message is null, so a non-null
      // Message signals failure.
      if (rpcResponse.Error.Message != null)
      {
        message = string.Format("(Pipeline) - DeletePlaylistFromBrightcove - error code: {0}, error name: {1}, error message: {2}", rpcResponse.Error.Code, rpcResponse.Error.Name, rpcResponse.Error.Message);
        Log.Error(message);
        args.WasError = true;
        // A missing error code is recorded as 0.
        args.BrightcoveErrorCode = rpcResponse.Error.Code ?? 0;
        return;
      }

      // Store the id in the args object
      args.DeletedPlaylistId = args.Parameters.PlaylistId;

      // The logged id comes from the request parameters, not from the reply, so a delete by
      // reference id alone reports 0.
      message = string.Format("(Pipeline) - DeletePlaylistFromBrightcove - playlist {0} was deleted from Brightcove", args.DeletedPlaylistId);
      Log.Info(message);
    }
  }
}
