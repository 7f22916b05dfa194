namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;
  using Sitecore.Video.Brightcove.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Sitecore.Video.Brightcove.Entities.Items.Container;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class AddVideoItemToSitecore
  {
    /// <summary>
    /// Imports the newly uploaded video into the video library as a Sitecore item. It does nothing
    /// if an earlier step already failed.
    /// </summary>
    public virtual void Process(CreateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Parameters, "args.Parameters");

      if (args.WasError)
      {
        return; 
      }

      // The old ID value can differ from the actual if the video was uploaded with an existing id
      VideoData vidMetaData = args.Parameters.VideoData;
      vidMetaData.VideoId = args.NewVideoId;

      // The brightcove library item must be the same brightcove account item that is a parent of the video library item
      UpdateInsertPair<VideoItem> videoItemPair = VideoInboundManager.ImportToSitecore(vidMetaData, args.VideoLibraryItem, UpdateType.NEW);

      // Exactly one new item is preferred. Otherwise exactly one updated item is accepted. Any
      // other count, or a null pair, counts as a failure.
      if (videoItemPair != null)
      {
        if (videoItemPair.NewItems.Count == 1)
        {
          args.NewVideoItem = videoItemPair.NewItems[0];
          return; 
        }

        if (videoItemPair.UpdatedItems.Count == 1)
        {
          args.NewVideoItem = videoItemPair.UpdatedItems[0];
          return; 
        }
      }

      Log.Error(string.Format("(Pipeline) - AddVideoItemToSitecore - Unable to add video {0} to Sitecore", args.NewVideoId));

      // Both the flag and the abort are set, so later processors are skipped and callers still see
      // the failure.
      args.WasError = true;
      args.AbortPipeline();
    }
  }
}
