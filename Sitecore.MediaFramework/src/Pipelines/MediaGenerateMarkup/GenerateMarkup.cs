namespace Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup
{
  using System.Web;

  /// <summary>
  /// Writes the player markup: an iframe of the player page (PlayerPage, set in the configuration)
  /// with the player properties as its query string and their size, or, for MarkupType.Link, a link to
  /// that page.
  /// </summary>
  public class GenerateMarkup
  {
    public string PlayerPage { get; set; }

    public void Process(MediaGenerateMarkupArgs args)
    {
      string url = HttpUtility.HtmlAttributeEncode(this.PlayerPage + "?" + args.Properties);

      args.Result.Html = args.MarkupType == MarkupType.Link
        ? string.Format("<a href=\"{0}\"></a>", url)
        : string.Format(
          "<iframe src=\"{0}\" width=\"{1}\" height=\"{2}\" frameborder=\"0\" scrolling=\"no\"></iframe>",
          url,
          args.Properties.Width,
          args.Properties.Height);
    }
  }
}
