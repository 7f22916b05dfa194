/*
 * Fills args.PlaylistItem from the changed item when the update starts from an item change. It
 * does nothing if a playlist item is already set or the caller supplied PlaylistData. Otherwise it
 * requires ItemChanges, and it aborts the pipeline with WasError when that or the converted item
 * is missing.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist
{
  using Sitecore.Diagnostics;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class GetPlaylistItemFromItemChanges
  {
    public virtual void Process(UpdatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      if (args.PlaylistItem != null)
      {
        return;
      }

      if (args.Parameters != null && args.Parameters.PlaylistData != null)
      {
        return;
      }

      if (args.ItemChanges == null)
      {
        Log.Error("(Pipeline) - GetPlaylistItemFromItemChanges - ItemChanges must be specified if args.Parameters.PlaylistData is null");
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // The assignment relies on a conversion from Item that can yield null; that null result is treated
      // as an error.
      PlaylistItem playlistItem = args.ItemChanges.Item;
      if (playlistItem == null)
      {
        Log.Error(string.Format("(Pipeline) - GetPlaylistItemFromItemChanges - Item {0} could not be converted into a PlaylistItem object", args.ItemChanges.Item.ID));
        args.WasError = true;
        args.AbortPipeline();
        return;
      }

      // Later steps read the account and the Brightcove id from this item.
      args.PlaylistItem = playlistItem;
    }
  }
}
