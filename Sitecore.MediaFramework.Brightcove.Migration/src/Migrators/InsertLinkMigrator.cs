namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System;
  using System.Collections.Generic;

  using HtmlAgilityPack;

  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;

  /// <summary>
  /// Rewrites the links to the old player page (inserted video links) into links to the new player;
  /// the link keeps its text.
  /// </summary>
  public class InsertLinkMigrator : RteMigrator
  {
    protected override MarkupType MarkupType
    {
      get
      {
        return MarkupType.Link;
      }
    }

    protected override bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes)
    {
      var href = node.Attributes["href"];
      if (node.Name.Equals("a", StringComparison.OrdinalIgnoreCase)
          && href != null
          && href.Value.StartsWith(OldPlayerPage, StringComparison.OrdinalIgnoreCase))
      {
        nodes.Add(node);
      }

      return true;
    }
  }
}
