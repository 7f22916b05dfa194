/*
 * Finds the account item for the video being deleted and writes its write token into the delete
 * parameters, creating them if none were supplied. The account is stored on args for the step that
 * talks to Brightcove. A missing account or missing API settings logs an error and aborts the
 * pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeleteVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetAccountItemFromVideoItem
  {
    public virtual void Process(DeleteVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");

      var accountItem = VideoEntityManager.GetAccountItem(args.VideoItem.InnerItem);

      // Aborting here stops later steps from running without a write URL or token.
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromVideoItem - Unable to locate account item for video item {0}.", args.VideoItem.ID));
        args.AbortPipeline();
        return;
      }

      var deleteParameters = args.Parameters ?? (args.Parameters = new Sitecore.Video.Brightcove.Communication.Outbound.Input.DeleteVideoParameters());
      deleteParameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      args.AccountItem = accountItem;
    }
  }
}
