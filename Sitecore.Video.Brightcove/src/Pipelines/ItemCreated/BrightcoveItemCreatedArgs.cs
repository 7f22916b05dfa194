using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Pipelines.Items;

namespace Sitecore.Video.Brightcove.Pipelines.ItemCreated
{
  /// <summary>
  /// Arguments for the Brightcove item-created pipeline.
  /// </summary>
  public class BrightcoveItemCreatedArgs : BrightcoveItemEventArgs
  {
    public BrightcoveItemCreatedArgs(Item item) : base(item)
    {
    }
  }
}
