using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist
{
  /// <summary>
  /// Adds a new playlist item to Sitecore.
  /// </summary>
  public class AddPlaylistItemToSitecore
  {
    public virtual void Process(CreatePlaylistArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // Stops here after an earlier error, so no local item is made for a playlist the service did
      // not create.
      if (args.WasError)
      {
        return;
      }

      // create a new playlist item in Sitecore
      PlaylistItem newPlaylistItem = this.CreateNewPlaylistItem(args);

      // put the new item onto the args
      args.NewPlaylistItem = newPlaylistItem;
    }



    protected virtual void SetPlaylistDataValuesOnItem(PlaylistItem item, PlaylistData data)
    {
      item.BrightcoveName = data.PlaylistName;
      item.ShortDescription = data.ShortDescription;
      item.FilterTags = data.FilterTags;
      item.ReferenceId = data.ReferenceId;
      // A missing playlist type is stored as the enum's default value, and a missing account id as
      // 0.
      item.PlaylistType = data.PlaylistType ?? default(PlaylistTypeOptions);
      item.VideoIds = data.VideoIds;
      item.AccountId = data.AccountId ?? default(long);
    }

    protected virtual PlaylistItem CreateNewPlaylistItem(CreatePlaylistArgs args)
    {
      // get objects needed to create a new item
      var playlistLibraryItem = args.PlaylistLibraryItem;
      Item playlistLibraryItemInnerItem = playlistLibraryItem.InnerItem;
      Database db = playlistLibraryItemInnerItem.Database;
      TemplateItem templateItem = db.GetTemplate(BrightcoveTemplates.Playlist.ID);

      // The item name comes from the playlist id the service returned, so AddPlaylistToBrightcove
      // must run first.
      string proposedItemName = ItemUtil.ProposeValidItemName(args.NewPlaylistId.ToString());

      PlaylistItem newPlaylistItem = playlistLibraryItemInnerItem.Add(proposedItemName, templateItem);

      using (new SecurityDisabler())
      {
        newPlaylistItem.InnerItem.Editing.BeginEdit();

        // set display name
        newPlaylistItem.InnerItem.Appearance.DisplayName = args.Parameters.PlaylistData.PlaylistName;

        // set id
        newPlaylistItem.BrightcoveId = args.NewPlaylistId;

        // set values
        SetPlaylistDataValuesOnItem(newPlaylistItem, args.Parameters.PlaylistData);

        newPlaylistItem.InnerItem.Editing.EndEdit();
        newPlaylistItem.InnerItem.Editing.AcceptChanges();
      }

      return newPlaylistItem;
    }
  }
}
