using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
  /// <summary>
  /// Sets item fields on the destination video item.
  /// </summary>
  public class SetVideoItemFields
  {
    public virtual void Process(ImportVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");
      Assert.ArgumentNotNull(args.VideoData, "args.VideoData");

      var item = args.VideoItem.InnerItem;

      // push the Brightcove data onto the item and save it
      using (new SecurityDisabler())
      {
        // start editing
        item.Editing.BeginEdit();

        // set simple field values
        this.SetVideoDataValuesOnItem(args.VideoItem, args.VideoData);

        // set dates
        this.SetBrightcoveDatesOnItem(args.VideoItem, args.VideoData);

        // push item to database
        item.Editing.EndEdit();
        // AcceptChanges follows EndEdit so the item's edited state is committed after the save.
        item.Editing.AcceptChanges();
      }

      // log results
      Log.Info(string.Format("(Pipeline) - SetVideoItemFields - Field values were set on item for video {0}.", args.VideoId));
    }

    /// <summary>
    /// Sets Brightcove dates on the item.
    /// </summary>
    protected virtual void SetBrightcoveDatesOnItem(VideoItem item, VideoData data)
    {
      // date fields are not nullable within VideoItem since they're required fields
      item.CreationDate = data.CreationDate ?? default(System.DateTime);
      item.LastModifiedDate = data.LastModifiedDate ?? default(System.DateTime);
      item.PublishedDate = data.PublishedDate ?? default(System.DateTime);
    }

    /// <summary>
    /// Sets basic values such as description fields on the item.
    /// </summary>
    protected virtual void SetVideoDataValuesOnItem(VideoItem item, VideoData data)
    {
      item.BrightcoveName = data.VideoName;
      item.ShortDescription = data.ShortDescription;
      item.LongDescription = data.LongDescription;
      item.Tags = data.Tags;
      item.ReferenceId = data.ReferenceId;
      item.Economics = data.Economics;
      item.ItemState = data.ItemState;

      // Missing numeric values become 0, so an absent length or play count is stored as zero.
      item.Length = data.Length ?? default(long);
      item.PlaysTotal = data.PlaysTotal ?? default(long);
      item.PlaysTrailingWeek = data.PlaysTrailingWeek ?? default(long);
    }
  }
}
