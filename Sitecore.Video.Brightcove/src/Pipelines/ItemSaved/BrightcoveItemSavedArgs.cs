using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Pipelines.Items;

namespace Sitecore.Video.Brightcove.Pipelines.ItemSaved
{
  /// <summary>
  /// Arguments for the Brightcove item-saved pipeline: the saved item and its changes.
  /// </summary>
  public class BrightcoveItemSavedArgs : BrightcoveItemEventArgs
  {
    public BrightcoveItemSavedArgs(ItemChanges itemChanges) : base(itemChanges.Item)
    {
      ItemChanges = itemChanges;
    }

    public ItemChanges ItemChanges
    {
      get;
      private set;
    }
  }
}
