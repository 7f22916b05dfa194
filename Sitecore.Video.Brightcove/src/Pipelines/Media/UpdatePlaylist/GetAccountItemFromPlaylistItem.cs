/*
 * Finds the account item for the playlist being updated. It copies the account's write token into
 * the update parameters and stores the account in args.AccountItem for the later call step.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class GetAccountItemFromPlaylistItem
  {
    public virtual void Process(UpdatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.PlaylistItem, "args.PlaylistItem");

      // This step needs args.PlaylistItem already set. The account is looked up from the
      // playlist's inner Sitecore item.
      AccountItem accountItem = VideoEntityManager.GetAccountItem(args.PlaylistItem.InnerItem);
      // Without account settings there is no token or URL, so the pipeline stops here with WasError
      // set.
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromPlaylistItem - Unable to locate account item for playlist item {0}.", args.PlaylistItem.ID));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // Parameters is created here if absent. Only WriteToken is set, so any PlaylistData set by
      // another step is kept.
      var parameters = args.Parameters;
      if (parameters == null)
      {
        parameters = new UpdatePlaylistParameters();
        args.Parameters = parameters;
      }
      parameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;
      args.AccountItem = accountItem;
    }
  }
}
