namespace Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup
{
  using Sitecore.Pipelines;

  /// <summary>
  /// Runs the mediaGenerateMarkup pipeline, whose processors write args.Result.Html.
  /// </summary>
  public static class MediaGenerateMarkupPipeline
  {
    public static void Run(MediaGenerateMarkupArgs args)
    {
      CorePipeline.Run("mediaGenerateMarkup", args);
    }
  }
}
