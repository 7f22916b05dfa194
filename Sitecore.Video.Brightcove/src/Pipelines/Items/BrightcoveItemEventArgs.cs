/*
 * Abstract pipeline arguments carrying one Sitecore item, which only the protected constructors
 * set.
 */
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Pipelines;

namespace Sitecore.Video.Brightcove.Pipelines.Items
{
  public abstract class BrightcoveItemEventArgs : PipelineArgs
  {
    /// <summary>
    /// Leaves Item null for subclasses that need no item.
    /// </summary>
    protected BrightcoveItemEventArgs()
    {

    }

    protected BrightcoveItemEventArgs(Item item)
    {
      Assert.ArgumentNotNull(item, "item");
      Item = item;
    }

    public Item Item
    {
      get;
      private set;
    }
  }
}
