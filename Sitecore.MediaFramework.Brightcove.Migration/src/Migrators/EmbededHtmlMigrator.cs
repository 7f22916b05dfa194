namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System;
  using System.Collections.Generic;

  using HtmlAgilityPack;

  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;

  /// <summary>
  /// Rewrites the old player's iframes (src on the old player page) into the new player markup.
  /// </summary>
  public class EmbededHtmlMigrator : RteMigrator
  {
    protected override MarkupType MarkupType
    {
      get
      {
        return MarkupType.Default;
      }
    }

    protected override bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes)
    {
      var src = node.Attributes[Constants.StringValues.Video.Src];
      if (node.Name.Equals(Constants.StringValues.Video.IFrame, StringComparison.OrdinalIgnoreCase)
          && src != null
          && src.Value.StartsWith(OldPlayerPage, StringComparison.OrdinalIgnoreCase))
      {
        nodes.Add(node);
      }

      return true;
    }
  }
}
