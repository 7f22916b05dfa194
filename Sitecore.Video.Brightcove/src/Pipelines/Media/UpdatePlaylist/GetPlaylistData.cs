/*
 * Builds the PlaylistData sent in a playlist update and stores it in args.Parameters. Data
 * supplied by the caller is used as is. Otherwise UseAllPlaylistItemFields chooses between a full
 * snapshot of the playlist item's fields and a sparse object holding only the fields listed in
 * args.ItemChanges. A missing input or a null conversion result sets WasError and aborts the
 * pipeline.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist
{
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Data.Templates;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Communication;
  using Log = Sitecore.Video.Brightcove.Diagnostics.Log;
  using Sitecore.Video.Brightcove.Entities.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;

  public class GetPlaylistData
  {
    public virtual void Process(UpdatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // Caller-supplied data wins, so nothing is rebuilt or overwritten.
      if (args.Parameters != null && args.Parameters.PlaylistData != null)
      {
        return;
      }

      PlaylistData data = null;
      if (args.UseAllPlaylistItemFields)
      {
        if (args.PlaylistItem == null)
        {
          Log.Error("(Pipeline) - GetPlaylistData - PlaylistItem cannot be null if UseAllPlaylistItemFields flag is true.");
          args.WasError = true;
          args.AbortPipeline();
          return;
        }

        data = this.ConvertPlaylistItemToPlaylistData(args.PlaylistItem);
        // The conversion shown here always returns a new object. This check matters when an
        // override returns null.
        if (data == null)
        {
          Log.Error(string.Format("(Pipeline) - GetPlaylistData - Unable to convert PlaylistItem {0} into PlaylistData object.", args.PlaylistItem.ID));
          args.WasError = true;
          args.AbortPipeline();
          return;
        }
      }
      else
      {
        if (args.ItemChanges == null)
        {
          Log.Error("(Pipeline) - GetPlaylistData - ItemChanges must be specified if args.Parameters.PlaylistData is null.");
          args.WasError = true;
          args.AbortPipeline();
          return;
        }

        // This reads args.PlaylistItem.BrightcoveId for the id, so this branch also needs
        // PlaylistItem set, for example by GetPlaylistItemFromItemChanges.
        data = this.ConvertItemChangesToPlaylistData(args.PlaylistItem.BrightcoveId, args.ItemChanges);
        if (data == null)
        {
          Log.Error(string.Format("(Pipeline) - GetPlaylistData - Unable to convert ItemChanges for item {0} into PlaylistData object.", args.ItemChanges.Item.ID));
          args.WasError = true;
          args.AbortPipeline();
          return;
        }
      }

      // Creates the parameters object if no earlier step did, keeping any WriteToken already set
      // on it.
      var parameters = args.Parameters;
      if (parameters == null)
      {
        parameters = new Communication.Outbound.Input.UpdatePlaylistParameters();
        args.Parameters = parameters;
      }
      parameters.PlaylistData = data;
    }

    protected virtual PlaylistData ConvertPlaylistItemToPlaylistData(PlaylistItem playlistItem)
    {
      // Filter Tags are sent as the names of the items the multilist field points to, not as their
      // IDs.
      return new PlaylistData
      {
        AccountId = playlistItem.AccountId,
        FilterTags = ((MultilistField)playlistItem.InnerItem.Fields["Filter Tags"]).GetItems().Select(i => i.Name).ToList(),
        PlaylistId = playlistItem.BrightcoveId,
        PlaylistName = playlistItem.BrightcoveName,
        PlaylistType = playlistItem.PlaylistType,
        ReferenceId = playlistItem.ReferenceId,
        ShortDescription = playlistItem.ShortDescription
      };
    }

    /// <summary>
    /// Only PlaylistId and the fields touched by the changes are set. For example, a change to
    /// Short Description alone yields an object with PlaylistId and ShortDescription, with every
    /// other property left null.
    /// </summary>
    protected virtual PlaylistData ConvertItemChangesToPlaylistData(long playlistId, ItemChanges changes)
    {
      Item item = changes.Item;
      PlaylistData data = new PlaylistData();
      data.PlaylistId = playlistId;

      foreach (FieldChange change in changes.FieldChanges)
      {
        this.HandleChange(item, change, data);
      }
      return data;
    }

    /// <summary>
    /// Fields are matched by template field name. Changes to any field not named here are ignored.
    /// </summary>
    protected virtual void HandleChange(Item item, FieldChange fieldChange, PlaylistData data)
    {
      TemplateField templateField = fieldChange.Definition;
      if (templateField.Name == "Name")
      {
        data.PlaylistName = fieldChange.Value;
      }
      else if (templateField.Name == "Short Description")
      {
        data.ShortDescription = fieldChange.Value;
      }
      else if (templateField.Name == "Reference Id")
      {
        data.ReferenceId = fieldChange.Value;
      }
      else if (templateField.Name == "Filter Tags")
      {
        // Tags are read from the item's current field value rather than from fieldChange.Value,
        // and turned into item names. If the field is not found, FilterTags stays unset.
        MultilistField field = (MultilistField)item.Fields[fieldChange.FieldID];
        if (field != null)
        {
          List<string> tags = field.GetItems().Select(i => i.Name).ToList();
          data.FilterTags = tags;
        }
      }
    }
  }
}
