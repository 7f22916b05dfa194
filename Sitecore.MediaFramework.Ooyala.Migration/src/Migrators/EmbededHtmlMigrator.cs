/*
 * Rewrites old Ooyala player iframes inside rich text fields into current Media Framework player
 * markup. MigrateField parses the field, MigrateDocument collects the matching iframes and hands
 * each one to the base MigrateNode, and the changed HTML is written back.
 */
using HtmlAgilityPack;

using Sitecore.Data.Fields;

namespace Sitecore.MediaFramework.Ooyala.Migration.Migrators
{
  using System;
  using System.Collections.Generic;
  using System.Web;

  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;

  using LogHelper = Sitecore.MediaFramework.Diagnostics.LogHelper;

  public class EmbededHtmlMigrator : RteMigrator
  {
    protected override bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes)
    {
      // Only iframes whose src begins with the old Ooyala player page qualify; the prefix match is
      // case-sensitive.
      if (node.Name.Equals("iframe", StringComparison.OrdinalIgnoreCase)
          && node.Attributes["src"] != null
          && node.Attributes["src"].Value.StartsWith("/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx"))
      {
        nodes.Add(node);
      }

      // Always true; the tree walk ignores the return value.
      return true;
    }

    protected override void MigrateDocument(HtmlDocument fieldHtml)
    {
      var nodes = new List<HtmlNode>();
      GenerateNodesList(fieldHtml.DocumentNode, nodes, GetObjectNodes);

      foreach (var node in nodes)
      {
        // Each node has its own try block, so one bad iframe does not stop the rest.
        try
        {
          MigrateNode(node, MarkupType.Default, fieldHtml);
        }
        catch (System.Exception exp)
        {
          LogHelper.Error("Migration process failed.", this, exp);
        }
      }
    }

    public override void MigrateField(Field field)
    {
      var document = new HtmlDocument();

      // Other field types are left alone; for rich text the value is written back even when no
      // iframe matched.
      if (field.Type.Equals("rich text", StringComparison.OrdinalIgnoreCase))
      {
        field.Item.Editing.BeginEdit();
        document.LoadHtml(field.Value);
        MigrateDocument(document);
        field.SetValue(document.DocumentNode.InnerHtml, true);
        field.Item.Editing.EndEdit();
      }
    }
  }
}
