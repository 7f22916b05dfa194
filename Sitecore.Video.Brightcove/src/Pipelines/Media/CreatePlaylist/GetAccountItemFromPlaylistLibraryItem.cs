/*
 * Finds the account item for the playlist library item, copies its write token into the
 * create-playlist parameters and stores the account on the args for later steps.
 */
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist
{
  public class GetAccountItemFromPlaylistLibraryItem
  {
    public virtual void Process(CreatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.PlaylistLibraryItem, "args.PlaylistLibraryItem ");

      // get account item from the playlist library item
      AccountItem accountItem = VideoEntityManager.GetAccountItem(args.PlaylistLibraryItem.InnerItem);
      // A missing account item or missing API settings both abort the pipeline, so no later step
      // runs without a write token.
      if (accountItem == null || accountItem.ApiAccountSettings == null)
      {
        Log.Error(string.Format("(Pipeline) - GetAccountItemFromPlaylistLibraryItem - Unable to locate account item for item {0}.", args.PlaylistLibraryItem.InnerItem.ID));
        args.AbortPipeline();
        return;
      }

      // add the write token to the parameters
      CreatePlaylistParameters parameters = args.Parameters;
      // Parameters may not have been supplied, so a new instance is created to hold the token; its
      // PlaylistData stays null until something else sets it.
      if (parameters == null)
      {
        parameters = new CreatePlaylistParameters();
        args.Parameters = parameters;
      }

      parameters.WriteToken = accountItem.ApiAccountSettings.WriteToken;

      // add the account item onto the args
      args.AccountItem = accountItem;
    }
  }
}
