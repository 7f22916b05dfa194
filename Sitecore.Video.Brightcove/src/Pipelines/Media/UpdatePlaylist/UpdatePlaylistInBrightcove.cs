/*
 * Sends the prepared playlist update to the account's write URL and records the outcome in the
 * args. It depends on earlier steps for AccountItem, for Parameters with its write token and
 * playlist data, and for PlaylistItem.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  /// <summary>
  /// Remote call to Brightcove
  /// </summary>
  public class UpdatePlaylistInBrightcove
  {
    public virtual void Process(UpdatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      this.UpdatePlaylist(args);
    }

    protected virtual void UpdatePlaylist(UpdatePlaylistArgs args)
    {
      var postData = new RpcPostData();
      postData.Method = "update_playlist";
      postData.Parameters = args.Parameters;

      // The non-generic DoPost is used here: no result value is read, only the error.
      var response = args.RequestHelper.DoPost(args.AccountItem.ApiAccountSettings.WriteUrl, postData);
      if (response.Error.Message != null)
      {
        var message = string.Format("(Pipeline) - UpdatePlaylistInBrightcove - error code: {0}, error name: {1}, error message: {2}", response.Error.Code, response.Error.Name, response.Error.Message);
        Log.Error(message);

        // Unlike the create-video step, the pipeline is not aborted here. WasError and
        // BrightcoveErrorCode carry the failure to whatever runs next.
        args.WasError = true;
        args.BrightcoveErrorCode = response.Error.Code.GetValueOrDefault();
        return;
      }
      else
      {
        // The updated id comes from the playlist item, not from the response, so PlaylistItem must
        // be set on this path.
        args.UpdatedPlaylistId = args.PlaylistItem.BrightcoveId;
        var message = string.Format("(Pipeline) - UpdatePlaylistInBrightcove - playlist {0} was updated in Brightcove", args.UpdatedPlaylistId);
        Log.Info(message);
      }
    }
  }
}
