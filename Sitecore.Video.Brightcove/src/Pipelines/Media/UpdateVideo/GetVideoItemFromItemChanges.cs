/*
 * Derives args.VideoItem from the item in ItemChanges when the caller supplied neither a video
 * item nor ready VideoData. If ItemChanges is absent, or the item does not convert to a VideoItem,
 * the step logs an error, sets WasError and aborts the pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo
{
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;

  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetVideoItemFromItemChanges
  {
    public virtual void Process(UpdateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      if (args.VideoItem != null)
      {
        return;
      }

      // Ready VideoData means no item is needed to build the payload.
      if (args.Parameters != null)
      {
        if (args.Parameters.VideoData != null)
        {
          return;
        }
      }

      if (args.ItemChanges == null)
      {
        Log.Error("(Pipeline) - GetVideoItemFromItemChanges - ItemChanges must be specified if args.Parameters.VideoData is null");
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      var item = args.ItemChanges.Item;
      var videoItem = (VideoItem)item;

      // The conversion result is checked here before it is stored for later steps.
      if (videoItem == null)
      {
        Log.Error(string.Format("(Pipeline) - GetVideoItemFromItemChanges - Item {0} could not be converted into a PlaylistItem object", args.ItemChanges.Item.ID));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // Later steps read the Brightcove id and the inner item through this property.
      args.VideoItem = videoItem;
    }
  }
}
