/*
 * Resolves the account item for the playlist being deleted and puts its write token into the
 * delete parameters, creating them if needed. The account is stored on args for the step that
 * posts the delete. If no account or API settings are found, the step logs an error and aborts the
 * pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeletePlaylist
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetAccountItemFromPlaylistItem
  {
    public virtual void Process(DeletePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.PlaylistItem, "args.PlaylistItem");

      var accountItem = VideoEntityManager.GetAccountItem(args.PlaylistItem.InnerItem);

      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromPlaylistItem - Unable to locate account item for playlist item {0}.", args.PlaylistItem.ID));
        args.AbortPipeline();
        return;
      }

      // Ids and flags set by the caller are kept; only the token is filled in.
      var deleteParameters = args.Parameters ?? (args.Parameters = new Sitecore.Video.Brightcove.Communication.Outbound.Input.DeletePlaylistParameters());
      deleteParameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      args.AccountItem = accountItem;
    }
  }
}
