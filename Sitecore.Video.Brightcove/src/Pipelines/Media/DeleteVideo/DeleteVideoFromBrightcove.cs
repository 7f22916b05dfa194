/*
 * Removes a video from Brightcove for the delete-video pipeline in one of two ways, chosen by the
 * account's SyncInactiveVideos setting. When the setting is off, a delete_video RPC post is sent
 * with the prepared parameters. When it is on, the video is looked up by id with the read token,
 * marked INACTIVE and sent back as an update, so it stays in Brightcove. Both paths report failure
 * through WasError, but only the delete path records a Brightcove error code and the deleted id.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeleteVideo
{
  using System;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class DeleteVideoFromBrightcove
  {
    public virtual void Process(DeleteVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
      Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
      Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");

      // With SyncInactiveVideos on, the video is kept in Brightcove and only marked inactive.
      if (args.AccountItem.ApiAccountSettings.SyncInactiveVideos)
      {
        DeactivateVideo(args);
      }
      else
      {
        this.DeleteVideo(args);
      }
    }

    protected virtual void DeleteVideo(DeleteVideoArgs args)
    {
      string message;

      // Assemble the rpc post data 
      RpcPostData rpcData = new RpcPostData
                            {
                              Method = "delete_video",
                              Parameters = args.Parameters
                            };

      var helper = args.RequestHelper;

      var rpcResponse = helper.DoPost(args.AccountItem.ApiAccountSettings.WriteUrl, rpcData);

      // A non-null Message means the reply carried an error, because the helper rewrites a null
      // error into an object whose fields are null.
      if (rpcResponse.Error.Message != null)
      {
        message = string.Format("(Pipeline) - DeleteVideoFromBrightcove - error code: {0}, error name: {1}, error message: {2}", rpcResponse.Error.Code, rpcResponse.Error.Name, rpcResponse.Error.Message);
        Log.Error(message);
        args.WasError = true;
        // A missing error code becomes 0.
        args.BrightcoveErrorCode = rpcResponse.Error.Code ?? 0;
        return;
      }

      // Store the id in the args object
      args.DeletedVideoId = args.Parameters.VideoId;

      // The logged id comes from the request parameters, so a delete by reference id alone reports
      // 0.
      message = string.Format("(Pipeline) - DeleteVideoFromBrightcove - video {0} was deleted from Brightcove", args.DeletedVideoId);
      Log.Info(message);
    }

    /// <summary>
    /// Fetches the current video data, sets its state to INACTIVE and writes it back. If either the
    /// lookup or the update fails, WasError is set without an error code.
    /// </summary>
    protected virtual void DeactivateVideo(DeleteVideoArgs args)
    {
      string message;

      AccountItem accountItem = args.AccountItem;

      // The lookup uses the account's read token. The update that follows goes through
      // UpdateVideoCallArgs with the video item.
      var findVideoParameters = new Sitecore.Video.Brightcove.Communication.Outbound.Input.FindVideoParameters()
                                {
                                  VideoId = args.Parameters.VideoId,
                                  ReadToken = accountItem.ApiAccountSettings.ReadToken
                                };

      var findVideoCallArgs = new Sitecore.Video.Brightcove.Communication.Outbound.FindVideoCallArgs();

      // The video library is found from the account item rather than from the video item.
      VideoLibraryItem videoLibraryItem = VideoEntityManager.GetVideoLibraryItem(accountItem);

      findVideoCallArgs.VideoLibraryItem = videoLibraryItem;
      findVideoCallArgs.Parameters = findVideoParameters;

      // Locate video on Brightcove by id
      var videoData = Sitecore.Video.Brightcove.Communication.VideoOutboundManager.FindVideoById(findVideoCallArgs);

      // A null result is treated as not found, and nothing is updated.
      if (videoData == null)
      {
        message = string.Format("(Pipeline) - DeactivateVideo - the video {0} was not located in Brightcove", findVideoParameters.VideoId);
        Log.Error(message);
        args.WasError = true;
        return;
      }

      // Update state
      videoData.ItemState = Sitecore.Video.Brightcove.Communication.ItemStateOptions.INACTIVE;

      // Assemble update video parameters
      var updateParameters = new Sitecore.Video.Brightcove.Communication.Outbound.Input.UpdateVideoParameters { VideoData = videoData };
      
      // Assemble update video call args 
      var updateVideoCallArgs = new Sitecore.Video.Brightcove.Communication.Outbound.UpdateVideoCallArgs()
                                                            {
                                                              Parameters = updateParameters,
                                                              VideoItem = args.VideoItem
                                                            };

      // Update video
      Boolean updated = Sitecore.Video.Brightcove.Communication.VideoOutboundManager.UpdateVideo(updateVideoCallArgs);

      // The boolean result of UpdateVideo decides between an info log and an error log with
      // WasError set.
      if (updated)
      {
        message = string.Format("(Pipeline) - DeactivateVideo - the video {0} was deactivated in Brightcove", findVideoParameters.VideoId);
        Log.Info(message);
      }
      else
      {
        message = string.Format("(Pipeline) - DeactivateVideo - the video {0} was not deactivated in Brightcove", findVideoParameters.VideoId);
        Log.Error(message);
        args.WasError = true;
      }
    }
  }
}
