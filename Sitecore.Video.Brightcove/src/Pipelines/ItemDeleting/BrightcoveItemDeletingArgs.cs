/*
 * Pipeline arguments for an item deletion; the base constructor rejects a null item.
 */
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Pipelines.Items;

namespace Sitecore.Video.Brightcove.Pipelines.ItemDeleting
{
  public class BrightcoveItemDeletingArgs : BrightcoveItemEventArgs
  {
    public BrightcoveItemDeletingArgs(Item item) : base(item)
    {
    }
  }
}
