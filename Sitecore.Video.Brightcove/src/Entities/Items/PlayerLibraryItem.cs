/*
 * Wraps a player library item, exposing its Player-template children and the two preview players
 * chosen through lookup fields. Players builds a new list on every read. Both preview properties
 * share GetPlayerItem, which returns null when the field or its target item is missing.
 */
using System.Collections.Generic;
using Sitecore.Data.Fields;

namespace Sitecore.Video.Brightcove.Entities.Items
{
  using Sitecore.Data.Items;

  /// <summary>
  /// Represents a Player Library Item in the Sitecore Content Tree
  /// </summary>
  public class PlayerLibraryItem : CustomItem
  {
    #region Constructors
    public PlayerLibraryItem(Item innerItem) : base(innerItem){}
    #endregion

    #region Static Methods
    public static implicit operator PlayerLibraryItem(Item item)
    {
      return new PlayerLibraryItem(item);
    }
    #endregion

    public List<PlayerItem> Players
    {
      get
      {
        var items = VideoEntityManager.GetChildrenByTemplateId(this.InnerItem, BrightcoveTemplates.Player.ID);
        var players = new List<PlayerItem>();
        foreach (var item in items)
        {
            // PlayerItem's implicit conversion wraps any item without checking it, so each child
            // returned by the template-ID search is kept.
            var player = (PlayerItem)item;
            players.Add(player);
        }

        return players;
      }
    }

    public PlayerItem VideoPlayerForPreview
    {
      get { return GetPlayerItem("Default Video Player for Preview"); }
    }

    public PlayerItem PlaylistPlayerForPreview
    {
      get { return GetPlayerItem("Default Playlist Player for Preview"); }
    }

    private PlayerItem GetPlayerItem(string fieldName)
    {
        var lookupField = (LookupField)InnerItem.Fields[fieldName];
        if (lookupField != null)
        {
            var item = lookupField.TargetItem;
            if (item != null)
            {
                // The Item is converted through PlayerItem's implicit operator, which wraps the
                // target item whatever its template is.
                return item;
            }
        }
            return null;
    }
  }
}
