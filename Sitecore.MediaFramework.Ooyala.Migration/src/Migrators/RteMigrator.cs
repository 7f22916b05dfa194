/*
 * Contract for rich text migrators: GetObjectNodes filters nodes during the walk, and
 * MigrateDocument rewrites the parsed document.
 */
using System.Collections.Generic;
using HtmlAgilityPack;

namespace Sitecore.MediaFramework.Ooyala.Migration.Migrators
{
  public abstract class RteMigrator : Migrator
  {
    protected abstract void MigrateDocument(HtmlDocument fieldHtml);
    protected abstract bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes);

  }
}
