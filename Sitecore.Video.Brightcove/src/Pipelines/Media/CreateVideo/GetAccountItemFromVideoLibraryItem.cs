/*
 * Finds the account item above a video library item and copies its write token into the
 * create-video parameters, creating the parameters if none exist. The account item is stored on
 * args so that later steps can post to that account.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetAccountItemFromVideoLibraryItem
  {
    public virtual void Process(CreateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoLibraryItem, "args.VideoLibraryItem");

      // Locate the video library's account item
      var context = args.VideoLibraryItem.InnerItem;
      var accountItem = VideoEntityManager.GetAccountItem(context);

      // Without an account item or API settings there is no token or URL to use, so the pipeline
      // is aborted instead of continuing.
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromVideoLibraryItem - Unable to locate account item for item {0}.", context.ID));
        args.AbortPipeline();
        return;
      }

      // Add in the write token for the account
      var createVideoParameters = args.Parameters ?? (args.Parameters = new Sitecore.Video.Brightcove.Communication.Outbound.Input.CreateVideoParameters());
      // Parameters supplied by the caller are kept, and only their token is overwritten.
      createVideoParameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      // Store the account item in args
      args.AccountItem = accountItem;
    }
  }
}
