/*
 * Creates a playlist on the video service as one step of the playlist-creation pipeline and puts
 * the new playlist's id on the args. Process first checks its inputs. It then builds the
 * create_playlist RPC body from args.Parameters, filling a blank short description with the
 * playlist name along the way. It posts the body to the account's write URL through the args'
 * RequestHelper. A service error is logged and recorded on the args; otherwise NewPlaylistId is
 * set.
 */
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Communication.Outbound.Output;
using Sitecore.Video.Brightcove.Diagnostics;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist
{
  public class AddPlaylistToBrightcove
  {
    /// <summary>
    /// Requires PlaylistData on the parameters. A null or empty short description takes the
    /// playlist name, so a playlist named "Highlights" with no description is sent with
    /// "Highlights" as both.
    /// </summary>
    protected virtual void SetRequiredValues(CreatePlaylistArgs args)
    {
      PlaylistData playlistData = args.Parameters.PlaylistData;

      // if ShortDescription is a required field, populate it with the name if it's not filled in
      if (string.IsNullOrEmpty(playlistData.ShortDescription))
      {
        playlistData.ShortDescription = playlistData.PlaylistName;
      }
    }

    /// <summary>
    /// The body names the create_playlist method and carries args.Parameters. SetRequiredValues
    /// runs after Parameters is assigned here, and it edits args.Parameters.PlaylistData.
    /// </summary>
    protected virtual RpcPostData GetRpcData(CreatePlaylistArgs args)
    {
      RpcPostData data = new RpcPostData();
      data.Method = "create_playlist";
      data.Parameters = args.Parameters;

      // set required values
      SetRequiredValues(args);

      return data;
    }

    public virtual void Process(CreatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
      Assert.ArgumentNotNull(args.PlaylistLibraryItem, "args.PlaylistLibraryItem");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      // get the RPC request
      RpcPostData data = GetRpcData(args);

      // get the request helper out of the args
      RequestHelper requestHelper = args.RequestHelper;

      // The result is read as a nullable long, which holds the id of the created playlist.
      RpcPostResponse<long?> responseObject = requestHelper.DoPost<long?>(args.AccountItem.ApiAccountSettings.WriteUrl, data);
      // A non-null error message is the only failure test, so every response is expected to carry
      // an Error object.
      if (responseObject.Error.Message != null)
      {
        // a Brightcove error was returned
        string logMessage = string.Format("(Pipeline) - AddPlaylistToBrightcove - error code: {0}, error name: {1}, error message: {2}", responseObject.Error.Code, responseObject.Error.Name, responseObject.Error.Message);

        Log.Error(logMessage);

        args.AddMessage(logMessage);
        args.WasError = true;
        // A missing error code is stored as 0.
        args.BrightcoveErrorCode = responseObject.Error.Code ?? default(int);
        // Leaves NewPlaylistId untouched on failure, so WasError is what tells later steps the
        // call failed.
        return;
      }

      // A null result becomes 0, and 0 is then logged and stored as the new id.
      long playlistId = responseObject.Result ?? default(long);

      // log the result
      string resultMessage = string.Format("(Pipeline) - AddPlaylistToBrightcove - playlist {0} was added to Brightcove", playlistId);
      Log.Info(resultMessage);

      // put the new playlist id onto the args
      args.NewPlaylistId = playlistId;
    }
  }
}
