/*
 * Stops a media write pipeline when its item is a template's __Standard Values item, so that later
 * steps do not run for it.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media
{
  using Sitecore.Diagnostics;

  public class IgnoreStandardValuesItem
  {
    public virtual void Process(MediaApiCallWriteArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // A null Item does not stop the pipeline, which continues.
      if (args.Item != null && args.Item.Name == "__Standard Values")
      {
        args.AbortPipeline();
      }
    }
  }
}
