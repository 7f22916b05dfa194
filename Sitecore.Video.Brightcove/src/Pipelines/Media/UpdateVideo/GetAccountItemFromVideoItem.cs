/*
 * Resolves the account that owns the video item, copies the account's API write token into the
 * update parameters, and stores the account on args for later steps. If the account or its API
 * settings is missing, the step logs an error and stops the pipeline before it touches any request
 * parameters.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetAccountItemFromVideoItem
  {
    public virtual void Process(UpdateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");

      var accountItem = VideoEntityManager.GetAccountItem(args.VideoItem.InnerItem);

      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromVideoItem - Unable to locate account item for video item {0}.", args.VideoItem.ID));
        // Like the other steps, this abort sets WasError.
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      var parameters = args.Parameters;

      if (parameters == null)
      {
        parameters = new UpdateVideoParameters();
        args.Parameters = parameters;
      }

      // The write token goes into Parameters so that it travels with the update_video request.
      parameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      args.AccountItem = accountItem;
    }
  }
}
