/*
 * Deleting-pipeline step for playlist items. Other templates pass through untouched, while a
 * playlist is deleted at Brightcove by its id and then locally, but only if the remote call
 * succeeded.
 */
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.ItemDeleting
{
  public class HandlePlaylistItem
  {
    public virtual void Process(BrightcoveItemDeletingArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.Item, "args.Item");

      // The template ID must match exactly, so items of templates derived from Playlist are not
      // handled.
      if(args.Item.TemplateID != BrightcoveTemplates.Playlist.ID)
      {
        return;
      }

      var playlistItem = (PlaylistItem)args.Item;
      if (playlistItem == null)
      {
        global::Sitecore.Video.Brightcove.Diagnostics.Log.Error(string.Format("(Pipeline) - HandlePlaylistItem - unable to convert item {0} to PlaylistItem.", args.Item.ID));
        args.AbortPipeline();
        return;
      }

      var parameter = new DeletePlaylistParameters { PlaylistId = playlistItem.BrightcoveId };
      var result = VideoOutboundManager.DeletePlaylist(new DeletePlaylistCallArgs { PlaylistItem = playlistItem, Parameters = parameter });
      // A failed remote delete aborts the pipeline, so the Sitecore item is kept and later
      // processors do not run.
      if (!result)
      {
        args.AbortPipeline();
        return;
      }

      args.Item.Delete();
    }
  }
}
