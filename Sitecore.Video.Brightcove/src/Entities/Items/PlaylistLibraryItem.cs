using System.Linq;

namespace Sitecore.Video.Brightcove.Entities.Items
{
  using System;
  using System.Collections.Generic;

  using Sitecore.Data.Items;

  /// <summary>
  /// Represents a Playlist Library Item in the Sitecore Content Tree
  /// </summary>
  public class PlaylistLibraryItem : CustomItem
  {
    #region Constructors
    public PlaylistLibraryItem(Item innerItem) : base(innerItem){}
    #endregion
    #region Static Methods
    public static implicit operator PlaylistLibraryItem(Item item)
    {
      return new PlaylistLibraryItem(item);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Library Last Updated value
    /// </summary>
    public virtual DateTime LastUpdated
    {
      get
      {
          // Stored as an ISO date string; an empty field gives the parser's default date.
          return DateUtil.IsoDateToDateTime(InnerItem["Last Updated"]);
      }
      // Written as an ISO date string.
      set { this.InnerItem["Last Updated"] = DateUtil.ToIsoDate(value, true); }
    }

    /// <summary>
    /// Playlists contained within this library
    /// </summary>
    public List<PlaylistItem> Playlists
    {
        get
        {
          // Searches all descendants, not only children, so playlists in subfolders are included.
          // No validity check is made on each item.
          return
            VideoEntityManager
              .GetDescendantsByTemplateId(this.InnerItem, BrightcoveTemplates.Playlist.ID)
              .Select(i => new PlaylistItem(i)).ToList();
        }
    }
    #endregion
  }
}
