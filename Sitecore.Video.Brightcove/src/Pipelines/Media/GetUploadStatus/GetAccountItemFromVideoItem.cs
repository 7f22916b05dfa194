/*
 * Finds the account item that owns the video item and prepares the upload-status request. When no
 * account or no API settings are found, the pipeline is aborted with only a log entry. Otherwise
 * the account's write token is copied into the parameters and the account is put on the args for
 * the steps that follow.
 */
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Media.GetUploadStatus
{
  public class GetAccountItemFromVideoItem
  {
    public virtual void Process(GetUploadStatusArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");

      // get account item from the video item
      AccountItem accountItem = VideoEntityManager.GetAccountItem(args.VideoItem.InnerItem);
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromVideoItem - Unable to locate account item for item {0}.", args.VideoItem.InnerItem.ID));
        args.AbortPipeline();
        return;
      }

      // add the write token to the parameters
      GetUploadStatusParameters parameters = args.Parameters;
      // Parameters may arrive unset; a new object is attached to the args so that the token set
      // below reaches later steps.
      if (parameters == null)
      {
        parameters = new GetUploadStatusParameters();
        args.Parameters = parameters;
      }

      parameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      // add the account item onto the args
      args.AccountItem = accountItem;
    }
  }
}
