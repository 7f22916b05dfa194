using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
  /// <summary>
  /// Retrives the video item if it exists, otherwise creates it if needed.
  /// </summary>
  public class CreateVideoItemIfNeeded
  {
    /// <summary>
    /// Looks the video up by its service id in the library's database; a match is reused, otherwise
    /// a new item is created under the library item.
    /// </summary>
    public virtual void Process(ImportVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoData, "args.VideoData");
      Assert.ArgumentNotNull(args.VideoLibraryItem, "args.VideoLibraryItem");
      Assert.ArgumentNotNull(args.VideoItemTemplateId, "args.VideoItemTemplateId");

      // see if video item exists
      Item videoItem = VideoEntityManager.GetVideoItem(args.VideoId, args.VideoLibraryItem.InnerItem.Database);

      // if it's not there, create it

      if (videoItem == null)
      {
        this.CreateVideoItem(args);
      }
      else
      {
        this.HandleExistingVideoItem(videoItem, args);
      }
    }

    protected virtual void CreateVideoItem(ImportVideoArgs args)
    {
      // get objects needed to create a new item
      var videoLibraryItem = args.VideoLibraryItem;
      Item mediaLibraryItemInnerItem = videoLibraryItem.InnerItem;
      Database db = mediaLibraryItemInnerItem.Database;
      TemplateItem templateItem = db.GetTemplate(args.VideoItemTemplateId);
      VideoData data = args.VideoData;

      // The item name comes from the service video id, cleaned to a valid item name; a null id
      // gives an empty name.
      string proposedItemName = ItemUtil.ProposeValidItemName(data.VideoId.ToString());

      // The new item is added before security is disabled, so the current user needs create rights
      // on the library item.
      VideoItem newVideoItem = mediaLibraryItemInnerItem.Add(proposedItemName, templateItem);

      using (new SecurityDisabler())
      {
        newVideoItem.InnerItem.Editing.BeginEdit();

        // set display name
        newVideoItem.InnerItem.Appearance.DisplayName = data.VideoName;

        // set Brightcove Id
        newVideoItem.BrightcoveId = data.VideoId ?? default(long);

        newVideoItem.InnerItem.Editing.EndEdit();
        newVideoItem.InnerItem.Editing.AcceptChanges();
      }

      // set video item back onto args
      args.VideoItem = newVideoItem;
      // WasCreated lets later steps tell a new item from an existing one.
      args.WasCreated = true;
    }

    protected virtual void HandleExistingVideoItem(Item item, ImportVideoArgs args)
    {
      // Use this method if needing to do something special when the item exists

      // put the sitecore item onto the pipeline args
      VideoItem videoItem = item;
      // When the item is not a valid video item, the pipeline is aborted without setting WasError.
      if (videoItem != null)
      {
        args.VideoItem = videoItem;
        return;
      }

      // For some reason, the item doesn't match the template.  Log the error and exit pipeline
      Log.Error(string.Format("(Pipeline) - CreateVideoItemIfNeeded - Sitecore item {0} matches the Brightcove video {1}, but the Sitecore item is not a valid Video Item.", item.ID, args.VideoData.VideoId));

      args.AbortPipeline();
    }
  }
}
