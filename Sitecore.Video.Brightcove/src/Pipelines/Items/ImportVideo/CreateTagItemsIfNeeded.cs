using System.Collections.Generic;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
  /// <summary>
  /// Create Brightcove tags as Sitecore tag items, if needed.
  /// </summary>
  public class CreateTagItemsIfNeeded
  {
    public virtual void Process(ImportVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      // VideoData and VideoLibraryItem are both needed, because tags are read from the data and
      // the account is found from the library item.
      Assert.ArgumentNotNull(args.VideoData, "args.VideoData");
      Assert.ArgumentNotNull(args.VideoLibraryItem, "args.VideoLibraryItem");

      // get the account item
      AccountItem accountItem = VideoEntityManager.GetAccountItem(args.VideoLibraryItem.InnerItem);

      // get the account item's tag folder item
      TagFolderItem tagFolderItem = VideoEntityManager.GetTagFolderItem(accountItem);

      // if the tag folder item is null, exit pipeline
      if (tagFolderItem == null)
      {
        Log.Error(string.Format("(Pipeline) - CreateTagItemsIfNeeded - No tags folder item was found for account item {0}.", accountItem.ID));
        // Both flags are set: WasError lets later processors or the caller see the failure, and
        // AbortPipeline stops further processors from running.
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // check if any new tags are needed
      List<Sitecore.Data.Items.Item> newTagItems = VideoInboundManager.ImportTagsToSitecore(args.VideoData, args.VideoLibraryItem);
      // A null result from the import is counted as zero new tags, so the log line never throws.
      int newTagItemCount = newTagItems != null ? newTagItems.Count : 0;

      // log the results
      Log.Info(string.Format("(Pipeline) - CreateTagItemsIfNeeded - {0} new tags were created for the video {1}.", newTagItemCount, args.VideoId));
    }
  }
}
