/*
 * Builds the VideoData payload for a Brightcove video update and stores it on args.Parameters,
 * creating the parameters object when needed. VideoData supplied by the caller is kept as it is.
 * Otherwise the payload comes from every mapped field of the video item or only from the fields
 * listed in ItemChanges, depending on UseAllVideoItemFields. If no data can be produced, the step
 * logs an error, sets WasError and aborts the pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo
{
  using System;
  using System.Linq;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;
  using Sitecore.Video.Brightcove.Entities.Items;

  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

  public class GetVideoData
  {
    public virtual void Process(UpdateVideoArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // Caller-supplied VideoData wins, so neither the item nor ItemChanges is read.
      if (args.Parameters != null && args.Parameters.VideoData != null)
      {
        return;
      }

      VideoData videoData = null;

      // Full mode sends every mapped field; partial mode sends only the changed fields and leaves
      // the rest of VideoData at its defaults.
      if (args.UseAllVideoItemFields)
      {
        if (args.VideoItem == null)
        {
          Log.Error("(Pipeline) - GetVideoData - VideoItem cannot be null if UseAllVideoItemFields flag is true.");
          args.WasError = true;
          args.AbortPipeline();
          return;
        }

        videoData = this.ConvertVideoItemToVideoData(args.VideoItem);

        if (videoData == null)
        {
          Log.Error(string.Format("(Pipeline) - GetVideoData - Unable to convert VideoItem {0} into VideoData object.", args.VideoItem.ID));
          args.WasError = true;
          args.AbortPipeline();
          return;
        }
      }
      else
      {
        if (args.ItemChanges == null)
        {
          Log.Error("(Pipeline) - GetVideoData - ItemChanges must be specified if args.Parameters.VideoData is null.");
          args.WasError = true;
          args.AbortPipeline();
          return;
        }

        // The video id comes from VideoItem, so this branch expects VideoItem to be set
        // beforehand, for example by GetVideoItemFromItemChanges.
        videoData = this.ConvertItemChangesToVideoData(args.VideoItem.BrightcoveId, args.ItemChanges);

        if (videoData == null)
        {
          Log.Error(string.Format("(Pipeline) - GetVideoData - Unable to convert ItemChanges for item {0} into VideoData object.", args.ItemChanges.Item.ID));
          args.WasError = true;
          args.AbortPipeline();
          return;
        }
      }

      var parameters = args.Parameters;

      if (parameters == null)
      {
        parameters = new Communication.Outbound.Input.UpdateVideoParameters();
        args.Parameters = parameters;
      }

      parameters.VideoData = videoData;
    }

    /// <summary>
    /// Copies each mapped property of the item; tags become the names of the items selected in the
    /// item's Tags multilist.
    /// </summary>
    protected virtual VideoData ConvertVideoItemToVideoData(VideoItem videoItem)
    {
      return new VideoData
      {
        VideoId = videoItem.BrightcoveId,
        VideoName = videoItem.BrightcoveName,
        Economics = videoItem.Economics,
        LinkText = videoItem.LinkText,
        LinkUrl = videoItem.LinkUrl,
        LongDescription = videoItem.LongDescription,
        ReferenceId = videoItem.ReferenceId,
        ShortDescription = videoItem.ShortDescription,
        Tags = ((MultilistField)videoItem.InnerItem.Fields["Tags"]).GetItems().Select(i => i.Name).ToList(),
      };
    }

    /// <summary>
    /// Starts from only the video id and lets HandleChange fill one property per changed field.
    /// Fields it does not recognise leave the data untouched, so an empty change list yields data
    /// that carries just the id.
    /// </summary>
    protected virtual VideoData ConvertItemChangesToVideoData(long videoId, ItemChanges changes)
    {
      var item = changes.Item;
      var data = new VideoData()
                   {
                     VideoId = videoId
                   };

      foreach (FieldChange fieldChange in changes.FieldChanges)
      {
        this.HandleChange(item, fieldChange, data);
      }

      return data;
    }

    protected virtual void HandleChange(Item item, FieldChange fieldChange, VideoData data)
    {
      // Matching is by the field's template name and stops at the first hit; for example, a change
      // to Short Description sets only ShortDescription.
      var fieldTemplate = fieldChange.Definition;

      if (fieldTemplate.Name == "Name")
      {
        data.VideoName = fieldChange.Value;
        return;
      }

      if (fieldTemplate.Name == "Short Description")
      {
        data.ShortDescription = fieldChange.Value;
        return;
      }

      if (fieldTemplate.Name == "Long Description")
      {
        data.LongDescription = fieldChange.Value;
        return;
      }

      if (fieldTemplate.Name == "Reference Id")
      {
        data.ReferenceId = fieldChange.Value;
        return;
      }

      if (fieldTemplate.Name == "Economics")
      {
        // Parsing ignores case; a value that names no EconomicsOptions member makes Enum.Parse
        // throw.
        data.Economics = (EconomicsOptions)Enum.Parse(typeof(EconomicsOptions), fieldChange.Value, true);
        return;
      }

      if (fieldTemplate.Name == "Tags")
      {
        // Tags are read from the item's current field rather than from fieldChange.Value, and they
        // are sent as the names of the selected items.
        var multiList = (MultilistField)item.Fields[fieldChange.FieldID];

        if (multiList != null)
        {
          var tags = multiList.GetItems().Select(i => i.Name).ToList();
          data.Tags = tags;
          return;
        }
      }
      else if (fieldTemplate.Name == "Item State")
      {
        data.ItemState = (ItemStateOptions)Enum.Parse(typeof(ItemStateOptions), fieldChange.Value, true);
      }
    }
  }
}
