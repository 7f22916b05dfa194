using System.Collections.Generic;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist
{
  /// <summary>
  /// Create Brightcove tags as Sitecore tag items, if needed.
  /// </summary>
  public class CreateTagItemsIfNeeded
  {
    public virtual void Process(CreatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
      Assert.ArgumentNotNull(args.Parameters.PlaylistData, "args.Parameters.PlaylistData");

      PlaylistData data = args.Parameters.PlaylistData;
      List<string> filterTags = data.FilterTags;

      // if there are no tags there's nothing to do
      if (filterTags == null || filterTags.Count == 0)
      {
        return;
      }

      // get the account item
      AccountItem accountItem = VideoEntityManager.GetAccountItem(args.PlaylistLibraryItem.InnerItem);

      // get the account item's tag folder item
      TagFolderItem tagFolderItem = VideoEntityManager.GetTagFolderItem(accountItem);

      // if the tag folder item is null, exit pipeline
      if (tagFolderItem == null)
      {
        Log.Error(string.Format("(Pipeline) - CreateTagItemsIfNeeded - No tags folder item was found for account item {0}.", accountItem.ID));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // check if any new tags are needed
      var playlistData = args.Parameters.PlaylistData;
      // The tags are read from the playlist data being sent, not from a video.
      List<Sitecore.Data.Items.Item> newTagItems = VideoInboundManager.ImportTagsToSitecore(playlistData, args.PlaylistLibraryItem);
      int newTagItemCount = newTagItems != null ? newTagItems.Count : 0;

      // log the results
      Log.Info(string.Format("(Pipeline) - CreateTagItemsIfNeeded - {0} new tags were created for the playlist {1}.", newTagItemCount, args.NewPlaylistId));
    }
  }
}
